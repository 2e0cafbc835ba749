/*
 * Marks an entity as draggable by storing its drop type, current drag state and a Vec2 location in
 * a DraggableComponent at the gameplay Draggable index. Add and Replace both set all three fields
 * on a fresh component; Replace hands back this entity and Remove clears the slot.
 */
using Entitas;
using Dralerio.Component.Touch;
using Dralerio.Component.Placement;

namespace Entitas {
    public partial class Entity {
        public DraggableComponent draggable { get { return (DraggableComponent)GetComponent(GameplayComponentIds.Draggable); } }
        public bool hasDraggable { get { return HasComponent(GameplayComponentIds.Draggable); } }

        public Entity AddDraggable(DropType newDropType, DragState newState, Vec2 newLocation) {
            var Comp = this.CreateComponent<DraggableComponent>(GameplayComponentIds.Draggable);
            Comp.DropType = newDropType;
            Comp.State = newState;
            Comp.Location = newLocation;
            return AddComponent(GameplayComponentIds.Draggable, Comp);
        }

        /// <summary>
        /// Even to change one field, every call must pass all three values, including the unchanged
        /// ones.
        /// </summary>
        public Entity ReplaceDraggable(DropType newDropType, DragState newState, Vec2 newLocation) {
            var Comp = this.CreateComponent<DraggableComponent>(GameplayComponentIds.Draggable);
            Comp.DropType = newDropType;
            Comp.State = newState;
            Comp.Location = newLocation;
            ReplaceComponent(GameplayComponentIds.Draggable, Comp);
            return this;
        }

        public Entity RemoveDraggable() {
            return RemoveComponent(GameplayComponentIds.Draggable);
        }
    }
}
