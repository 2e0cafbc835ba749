/*
 * Gameplay-pool events: one pairs an order entity with the item entity offered for it, and the
 * other reports an entity with a success flag.
 */
using Entitas;
using Entitas.CodeGenerator;

namespace Dralerio.Event.Material {
    [Pool("Gameplay")]
    public struct OrderSatisfiedEvent : IComponent {
        public Entity Entity;
        public bool Success;
    }

    [Pool("Gameplay")]
    public struct SatisfyOrderEvent : IComponent {
        public Entity OrderEntity;
        public Entity ItemEntity;
    }
}
