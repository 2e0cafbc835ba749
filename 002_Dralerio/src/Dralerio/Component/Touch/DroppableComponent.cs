/*
 * Defines drop states and drop types, plus a Gameplay-pool component that records a drop target's
 * state and the type and entity dropped on it. DropType None is 0, so it is the default.
 */
using Entitas;
using Entitas.CodeGenerator;

namespace Dralerio.Component.Touch {
    public enum DropState {
        Distant,
        Hover,
        Drop,
    }
    
    public enum DropType {
        None, Pot, Meal, Potato, Drink, Sandwich, Fries, Cholo,Cake,Pizza
    }

    [Pool("Gameplay")]
    public struct DroppableComponent : IComponent {
        public DropState State;
        public DropType DroppedType;
        public Entity DroppedEntity;
    }
}
