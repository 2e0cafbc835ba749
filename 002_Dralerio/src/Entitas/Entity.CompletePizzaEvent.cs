/*
 * Gives Entity typed access to CompletePizzaEvent in the GameplayComponentIds slot, which pairs a
 * pizza entity with a material entity.
 */
using Entitas;
using Dralerio.Event.Material;
using Dralerio.Component.Material;

namespace Entitas {
    public partial class Entity {
        public CompletePizzaEvent completePizzaEvent { get { return (CompletePizzaEvent)GetComponent(GameplayComponentIds.CompletePizzaEvent); } }
        public bool hasCompletePizzaEvent { get { return HasComponent(GameplayComponentIds.CompletePizzaEvent); } }

        /// <summary>
        /// The first argument goes to PizzaEntity and the second to MaterialEntity; both have the
        /// same type, so a swap cannot be caught, and neither is checked for null.
        /// </summary>
        public Entity AddCompletePizzaEvent(Entity newPizzaEntity, Entity newMaterialEntity) {
            var Comp = this.CreateComponent<CompletePizzaEvent>(GameplayComponentIds.CompletePizzaEvent);
            Comp.PizzaEntity = newPizzaEntity;
            Comp.MaterialEntity = newMaterialEntity;
            return AddComponent(GameplayComponentIds.CompletePizzaEvent, Comp);
        }

        /// <summary>
        /// Fills or overwrites the slot with a new instance, so a second completion on one entity
        /// does not throw as Add would.
        /// </summary>
        public Entity ReplaceCompletePizzaEvent(Entity newPizzaEntity, Entity newMaterialEntity) {
            var Comp = this.CreateComponent<CompletePizzaEvent>(GameplayComponentIds.CompletePizzaEvent);
            Comp.PizzaEntity = newPizzaEntity;
            Comp.MaterialEntity = newMaterialEntity;
            ReplaceComponent(GameplayComponentIds.CompletePizzaEvent, Comp);
            return this;
        }

        /// <summary>
        /// Throws when no CompletePizzaEvent is present.
        /// </summary>
        public Entity RemoveCompletePizzaEvent() {
            return RemoveComponent(GameplayComponentIds.CompletePizzaEvent);
        }
    }
}
