/*
 * Gives Entity typed access to CompleteCholoEvent in the GameplayComponentIds slot, which pairs a
 * cholo entity with a material entity.
 */
using Entitas;
using Dralerio.Event.Material;
using Dralerio.Component.Material;

namespace Entitas {
    public partial class Entity {
        public CompleteCholoEvent completeCholoEvent { get { return (CompleteCholoEvent)GetComponent(GameplayComponentIds.CompleteCholoEvent); } }
        public bool hasCompleteCholoEvent { get { return HasComponent(GameplayComponentIds.CompleteCholoEvent); } }

        /// <summary>
        /// Argument order matters: the first entity goes to CholoEntity and the second to
        /// MaterialEntity, with no type check between them and no null check.
        /// </summary>
        public Entity AddCompleteCholoEvent(Entity newCholoEntity, Entity newMaterialEntity) {
            var Comp = this.CreateComponent<CompleteCholoEvent>(GameplayComponentIds.CompleteCholoEvent);
            Comp.CholoEntity = newCholoEntity;
            Comp.MaterialEntity = newMaterialEntity;
            return AddComponent(GameplayComponentIds.CompleteCholoEvent, Comp);
        }

        /// <summary>
        /// Use this instead of Add when the event may already be present, since Add throws on a
        /// filled slot.
        /// </summary>
        public Entity ReplaceCompleteCholoEvent(Entity newCholoEntity, Entity newMaterialEntity) {
            var Comp = this.CreateComponent<CompleteCholoEvent>(GameplayComponentIds.CompleteCholoEvent);
            Comp.CholoEntity = newCholoEntity;
            Comp.MaterialEntity = newMaterialEntity;
            ReplaceComponent(GameplayComponentIds.CompleteCholoEvent, Comp);
            return this;
        }

        /// <summary>
        /// Throws when no CompleteCholoEvent is present.
        /// </summary>
        public Entity RemoveCompleteCholoEvent() {
            return RemoveComponent(GameplayComponentIds.CompleteCholoEvent);
        }
    }
}
