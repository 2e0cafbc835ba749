/*
 * Gives Entity typed access to CompleteCakeEvent in the GameplayComponentIds slot, which links a
 * cake entity with a material entity.
 */
using Entitas;
using Dralerio.Event.Material;
using Dralerio.Component.Material;

namespace Entitas {
    public partial class Entity {
        public CompleteCakeEvent completeCakeEvent { get { return (CompleteCakeEvent)GetComponent(GameplayComponentIds.CompleteCakeEvent); } }
        public bool hasCompleteCakeEvent { get { return HasComponent(GameplayComponentIds.CompleteCakeEvent); } }

        /// <summary>
        /// Both entities are stored as plain references in the order given; swapping the arguments
        /// cannot be caught, because both parameters have the same type.
        /// </summary>
        public Entity AddCompleteCakeEvent(Entity newCakeEntity, Entity newMaterialEntity) {
            var Comp = this.CreateComponent<CompleteCakeEvent>(GameplayComponentIds.CompleteCakeEvent);
            Comp.CakeEntity = newCakeEntity;
            Comp.MaterialEntity = newMaterialEntity;
            return AddComponent(GameplayComponentIds.CompleteCakeEvent, Comp);
        }

        /// <summary>
        /// Fills or overwrites the slot with a new instance holding both references, so a second
        /// completion on the same entity does not throw.
        /// </summary>
        public Entity ReplaceCompleteCakeEvent(Entity newCakeEntity, Entity newMaterialEntity) {
            var Comp = this.CreateComponent<CompleteCakeEvent>(GameplayComponentIds.CompleteCakeEvent);
            Comp.CakeEntity = newCakeEntity;
            Comp.MaterialEntity = newMaterialEntity;
            ReplaceComponent(GameplayComponentIds.CompleteCakeEvent, Comp);
            return this;
        }

        /// <summary>
        /// Throws when the slot is empty.
        /// </summary>
        public Entity RemoveCompleteCakeEvent() {
            return RemoveComponent(GameplayComponentIds.CompleteCakeEvent);
        }
    }
}
