/*
 * Represents an order-satisfied event as a component on an entity under
 * GameplayComponentIds.OrderSatisfiedEvent, naming a related entity and a Success flag. Although
 * it acts as an event, it is added, replaced and removed like any other component.
 */
using Entitas;
using Dralerio.Event.Material;

namespace Entitas {
    public partial class Entity {
        public OrderSatisfiedEvent orderSatisfiedEvent { get { return (OrderSatisfiedEvent)GetComponent(GameplayComponentIds.OrderSatisfiedEvent); } }
        public bool hasOrderSatisfiedEvent { get { return HasComponent(GameplayComponentIds.OrderSatisfiedEvent); } }

        /// <summary>
        /// Each index holds one component, so an entity can carry only one pending event of this
        /// kind; Add refuses a second one and Replace overwrites it.
        /// </summary>
        public Entity AddOrderSatisfiedEvent(Entity newEntity, bool newSuccess) {
            var Comp = this.CreateComponent<OrderSatisfiedEvent>(GameplayComponentIds.OrderSatisfiedEvent);
            Comp.Entity = newEntity;
            Comp.Success = newSuccess;
            return AddComponent(GameplayComponentIds.OrderSatisfiedEvent, Comp);
        }

        public Entity ReplaceOrderSatisfiedEvent(Entity newEntity, bool newSuccess) {
            var Comp = this.CreateComponent<OrderSatisfiedEvent>(GameplayComponentIds.OrderSatisfiedEvent);
            Comp.Entity = newEntity;
            Comp.Success = newSuccess;
            ReplaceComponent(GameplayComponentIds.OrderSatisfiedEvent, Comp);
            return this;
        }

        public Entity RemoveOrderSatisfiedEvent() {
            return RemoveComponent(GameplayComponentIds.OrderSatisfiedEvent);
        }
    }
}
