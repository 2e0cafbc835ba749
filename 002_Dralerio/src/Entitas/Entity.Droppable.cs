/*
 * Marks an entity as a drop target holding a DropState plus the type and entity of what was
 * dropped on it, in a DroppableComponent at the gameplay Droppable index. Add and Replace set all
 * three fields on a fresh component; Replace returns this entity and Remove clears the slot.
 */
using Entitas;
using Dralerio.Component.Touch;

namespace Entitas {
    public partial class Entity {
        public DroppableComponent droppable { get { return (DroppableComponent)GetComponent(GameplayComponentIds.Droppable); } }
        public bool hasDroppable { get { return HasComponent(GameplayComponentIds.Droppable); } }

        public Entity AddDroppable(DropState newState, DropType newDroppedType, Entity newDroppedEntity) {
            var Comp = this.CreateComponent<DroppableComponent>(GameplayComponentIds.Droppable);
            Comp.State = newState;
            Comp.DroppedType = newDroppedType;
            Comp.DroppedEntity = newDroppedEntity;
            return AddComponent(GameplayComponentIds.Droppable, Comp);
        }

        /// <summary>
        /// Each call replaces all three fields, so pass the current DroppedType and DroppedEntity
        /// when only the state changes.
        /// </summary>
        public Entity ReplaceDroppable(DropState newState, DropType newDroppedType, Entity newDroppedEntity) {
            var Comp = this.CreateComponent<DroppableComponent>(GameplayComponentIds.Droppable);
            Comp.State = newState;
            Comp.DroppedType = newDroppedType;
            Comp.DroppedEntity = newDroppedEntity;
            ReplaceComponent(GameplayComponentIds.Droppable, Comp);
            return this;
        }

        public Entity RemoveDroppable() {
            return RemoveComponent(GameplayComponentIds.Droppable);
        }
    }
}
