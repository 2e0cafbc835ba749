/*
 * Entitas accessors that attach a SatisfyOrderEvent to a gameplay entity, pairing two other
 * entities: an order and an item. The getter casts the stored component, and Add, Replace and
 * Remove go through the index GameplayComponentIds.SatisfyOrderEvent.
 */
using Entitas;
using Dralerio.Event.Material;

namespace Entitas {
    public partial class Entity {
        public SatisfyOrderEvent satisfyOrderEvent { get { return (SatisfyOrderEvent)GetComponent(GameplayComponentIds.SatisfyOrderEvent); } }
        public bool hasSatisfyOrderEvent { get { return HasComponent(GameplayComponentIds.SatisfyOrderEvent); } }

        public Entity AddSatisfyOrderEvent(Entity newOrderEntity, Entity newItemEntity) {
            var Comp = this.CreateComponent<SatisfyOrderEvent>(GameplayComponentIds.SatisfyOrderEvent);
            Comp.OrderEntity = newOrderEntity;
            // The event keeps references to both entities, not copies, so a reader sees whatever
            // state those entities hold at the time it reads them.
            Comp.ItemEntity = newItemEntity;
            return AddComponent(GameplayComponentIds.SatisfyOrderEvent, Comp);
        }

        public Entity ReplaceSatisfyOrderEvent(Entity newOrderEntity, Entity newItemEntity) {
            var Comp = this.CreateComponent<SatisfyOrderEvent>(GameplayComponentIds.SatisfyOrderEvent);
            Comp.OrderEntity = newOrderEntity;
            Comp.ItemEntity = newItemEntity;
            ReplaceComponent(GameplayComponentIds.SatisfyOrderEvent, Comp);
            return this;
        }

        public Entity RemoveSatisfyOrderEvent() {
            return RemoveComponent(GameplayComponentIds.SatisfyOrderEvent);
        }
    }
}
