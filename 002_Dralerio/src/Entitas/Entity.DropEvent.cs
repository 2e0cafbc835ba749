/*
 * Lets an entity hold a drop event that links the receiving entity, the DropState, and the dropped
 * entity with its DropType, all at the gameplay DropEvent index. Add and Replace write those four
 * values into a fresh event; Replace returns this entity and Remove clears the slot.
 */
using Entitas;
using Dralerio.Event.Touch;
using Dralerio.Component.Touch;

namespace Entitas {
    public partial class Entity {
        public DropEvent dropEvent { get { return (DropEvent)GetComponent(GameplayComponentIds.DropEvent); } }
        public bool hasDropEvent { get { return HasComponent(GameplayComponentIds.DropEvent); } }

        public Entity AddDropEvent(Entity newEntity, DropState newEventType, Entity newDroppedEntity, DropType newDroppedType) {
            var Comp = this.CreateComponent<DropEvent>(GameplayComponentIds.DropEvent);
            Comp.Entity = newEntity;
            Comp.EventType = newEventType;
            // Entity and DroppedEntity are stored as separate references, so the event names both
            // sides of the drop.
            Comp.DroppedEntity = newDroppedEntity;
            Comp.DroppedType = newDroppedType;
            return AddComponent(GameplayComponentIds.DropEvent, Comp);
        }

        public Entity ReplaceDropEvent(Entity newEntity, DropState newEventType, Entity newDroppedEntity, DropType newDroppedType) {
            var Comp = this.CreateComponent<DropEvent>(GameplayComponentIds.DropEvent);
            Comp.Entity = newEntity;
            Comp.EventType = newEventType;
            Comp.DroppedEntity = newDroppedEntity;
            Comp.DroppedType = newDroppedType;
            ReplaceComponent(GameplayComponentIds.DropEvent, Comp);
            return this;
        }

        public Entity RemoveDropEvent() {
            return RemoveComponent(GameplayComponentIds.DropEvent);
        }
    }
}
