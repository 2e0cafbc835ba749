/*
 * Gives Entity typed access to CompleteFriesEvent in the GameplayComponentIds slot, which pairs a
 * fries entity with a material entity.
 */
using Entitas;
using Dralerio.Event.Material;
using Dralerio.Component.Material;

namespace Entitas {
    public partial class Entity {
        public CompleteFriesEvent completeFriesEvent { get { return (CompleteFriesEvent)GetComponent(GameplayComponentIds.CompleteFriesEvent); } }
        public bool hasCompleteFriesEvent { get { return HasComponent(GameplayComponentIds.CompleteFriesEvent); } }

        /// <summary>
        /// The first argument goes to FriesEntity and the second to MaterialEntity; both have the
        /// same type, so a swap cannot be caught, and null is accepted.
        /// </summary>
        public Entity AddCompleteFriesEvent(Entity newFriesEntity, Entity newMaterialEntity) {
            var Comp = this.CreateComponent<CompleteFriesEvent>(GameplayComponentIds.CompleteFriesEvent);
            Comp.FriesEntity = newFriesEntity;
            Comp.MaterialEntity = newMaterialEntity;
            return AddComponent(GameplayComponentIds.CompleteFriesEvent, Comp);
        }

        /// <summary>
        /// Fills or overwrites the slot with a new instance, so repeated completions on one entity
        /// do not throw as Add would.
        /// </summary>
        public Entity ReplaceCompleteFriesEvent(Entity newFriesEntity, Entity newMaterialEntity) {
            var Comp = this.CreateComponent<CompleteFriesEvent>(GameplayComponentIds.CompleteFriesEvent);
            Comp.FriesEntity = newFriesEntity;
            Comp.MaterialEntity = newMaterialEntity;
            ReplaceComponent(GameplayComponentIds.CompleteFriesEvent, Comp);
            return this;
        }

        /// <summary>
        /// Throws when no CompleteFriesEvent is present.
        /// </summary>
        public Entity RemoveCompleteFriesEvent() {
            return RemoveComponent(GameplayComponentIds.CompleteFriesEvent);
        }
    }
}
