/*
 * Gameplay-pool event that pairs an entity with its DragState, OnTable or OnAir.
 */
using Entitas;
using Entitas.CodeGenerator;
using Dralerio.Component.Touch;

namespace Dralerio.Event.Touch {
    [Pool("Gameplay")]
    public struct DragEvent : IComponent {
        public Entity Entity;
        public DragState State;
    }
}
