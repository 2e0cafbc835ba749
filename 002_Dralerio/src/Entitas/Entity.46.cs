using Entitas;
using Dralerio.Event.Material;
using Dralerio.Component.Material;

namespace Entitas {
    public partial class Entity {
        /// <summary>
        /// Slot 7 holds the event; check hasCompletePizzaEvent first.
        /// </summary>
        public CompletePizzaEvent completePizzaEvent { get { return (CompletePizzaEvent)GetComponent(7); } }
        public bool hasCompletePizzaEvent { get { return HasComponent(7); } }

        /// <summary>
        /// The pizza and material entities are stored as given, null included.
        /// </summary>
        public Entity AddCompletePizzaEvent(Entity newPizzaEntity, Entity newMaterialEntity) {
            var Comp = this.CreateComponent<CompletePizzaEvent>(7);
            Comp.PizzaEntity = newPizzaEntity;
            Comp.MaterialEntity = newMaterialEntity;
            return AddComponent(7, Comp);
        }

        /// <summary>
        /// The old event is pooled with its references until reused.
        /// </summary>
        public Entity ReplaceCompletePizzaEvent(Entity newPizzaEntity, Entity newMaterialEntity) {
            var Comp = this.CreateComponent<CompletePizzaEvent>(7);
            Comp.PizzaEntity = newPizzaEntity;
            Comp.MaterialEntity = newMaterialEntity;
            ReplaceComponent(7, Comp);
            return this;
        }

        public Entity RemoveCompletePizzaEvent() {
            return RemoveComponent(7);
        }
    }
}
