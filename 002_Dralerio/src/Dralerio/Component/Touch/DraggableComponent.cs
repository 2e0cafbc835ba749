/*
 * Gameplay-pool Entitas component that holds a draggable entity's drop type, its table-or-air
 * state and its location.
 */
using Entitas;
using Entitas.CodeGenerator;
using Dralerio.Component.Placement;

namespace Dralerio.Component.Touch {
    public enum DragState {
        OnTable,
        OnAir,
    }

    [Pool("Gameplay")]
    public struct DraggableComponent : IComponent {
        public DropType DropType;
        public DragState State;
        public Vec2 Location;
    }
}
