/*
 * Gameplay-pool event naming the target entity, its DropState, and the dropped entity together
 * with its DropType.
 */
using Entitas;
using Entitas.CodeGenerator;
using Dralerio.Component.Touch;

namespace Dralerio.Event.Touch {
    [Pool("Gameplay")]
    public struct DropEvent : IComponent {
        public Entity Entity;
        public DropState EventType;
        public Entity DroppedEntity;
        public DropType DroppedType;
    }
}
