/*
 * Gameplay-pool event component that carries the clicked entity.
 */
using Entitas;
using Entitas.CodeGenerator;

namespace Dralerio.Event.Touch {
    [Pool("Gameplay")]
    public struct ClickEvent : IComponent {
        public Entity Entity;
    }
}
