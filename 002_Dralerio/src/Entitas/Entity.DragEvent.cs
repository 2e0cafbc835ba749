/*
 * Gives an entity a drag event made of the dragged entity and its DragState, kept at the gameplay
 * DragEvent index. Add and Replace fill a fresh event from both values; Replace returns this
 * entity for chaining and Remove clears the slot.
 */
using Entitas;
using Dralerio.Event.Touch;
using Dralerio.Component.Touch;

namespace Entitas {
    public partial class Entity {
        /// <summary>
        /// Casts to DragEvent, so check hasDragEvent first when the event may be absent.
        /// </summary>
        public DragEvent dragEvent { get { return (DragEvent)GetComponent(GameplayComponentIds.DragEvent); } }
        public bool hasDragEvent { get { return HasComponent(GameplayComponentIds.DragEvent); } }

        public Entity AddDragEvent(Entity newEntity, DragState newState) {
            var Comp = this.CreateComponent<DragEvent>(GameplayComponentIds.DragEvent);
            Comp.Entity = newEntity;
            Comp.State = newState;
            return AddComponent(GameplayComponentIds.DragEvent, Comp);
        }

        public Entity ReplaceDragEvent(Entity newEntity, DragState newState) {
            var Comp = this.CreateComponent<DragEvent>(GameplayComponentIds.DragEvent);
            Comp.Entity = newEntity;
            Comp.State = newState;
            ReplaceComponent(GameplayComponentIds.DragEvent, Comp);
            return this;
        }

        public Entity RemoveDragEvent() {
            return RemoveComponent(GameplayComponentIds.DragEvent);
        }
    }
}
