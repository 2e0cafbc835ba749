using Entitas;
using Dralerio.Event.Material;

namespace Entitas {
    public partial class Entity {
        /// <summary>
        /// Slot 30 holds the result; the getter throws when it is absent.
        /// </summary>
        public OrderSatisfiedEvent orderSatisfiedEvent { get { return (OrderSatisfiedEvent)GetComponent(30); } }
        public bool hasOrderSatisfiedEvent { get { return HasComponent(30); } }

        /// <summary>
        /// Success is set explicitly, since a pooled instance keeps its previous value.
        /// </summary>
        public Entity AddOrderSatisfiedEvent(Entity newEntity, bool newSuccess) {
            var Comp = this.CreateComponent<OrderSatisfiedEvent>(30);
            Comp.Entity = newEntity;
            Comp.Success = newSuccess;
            return AddComponent(30, Comp);
        }

        /// <summary>
        /// A new instance replaces the old one, which goes to the pool.
        /// </summary>
        public Entity ReplaceOrderSatisfiedEvent(Entity newEntity, bool newSuccess) {
            var Comp = this.CreateComponent<OrderSatisfiedEvent>(30);
            Comp.Entity = newEntity;
            Comp.Success = newSuccess;
            ReplaceComponent(30, Comp);
            return this;
        }

        public Entity RemoveOrderSatisfiedEvent() {
            return RemoveComponent(30);
        }
    }
}
