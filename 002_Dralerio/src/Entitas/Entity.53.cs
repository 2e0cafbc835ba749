using Entitas;
using Dralerio.Event.Material;

namespace Entitas {
    public partial class Entity {
        /// <summary>
        /// Slot 41 holds the event; the getter throws when it is absent.
        /// </summary>
        public SatisfyOrderEvent satisfyOrderEvent { get { return (SatisfyOrderEvent)GetComponent(41); } }
        public bool hasSatisfyOrderEvent { get { return HasComponent(41); } }

        /// <summary>
        /// Order and item entities are stored as given, with no check that they match.
        /// </summary>
        public Entity AddSatisfyOrderEvent(Entity newOrderEntity, Entity newItemEntity) {
            var Comp = this.CreateComponent<SatisfyOrderEvent>(41);
            Comp.OrderEntity = newOrderEntity;
            Comp.ItemEntity = newItemEntity;
            return AddComponent(41, Comp);
        }

        /// <summary>
        /// A new instance is built and the old one pooled.
        /// </summary>
        public Entity ReplaceSatisfyOrderEvent(Entity newOrderEntity, Entity newItemEntity) {
            var Comp = this.CreateComponent<SatisfyOrderEvent>(41);
            Comp.OrderEntity = newOrderEntity;
            Comp.ItemEntity = newItemEntity;
            ReplaceComponent(41, Comp);
            return this;
        }

        public Entity RemoveSatisfyOrderEvent() {
            return RemoveComponent(41);
        }
    }
}
