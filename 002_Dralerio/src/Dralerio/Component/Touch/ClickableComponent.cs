using Entitas;
using Entitas.CodeGenerator;

namespace Dralerio.Component.Touch {
    /// <summary>
    /// Flag: the entity's view answers taps (TouchLinkSync gives it a ClickableRelay).
    /// </summary>
    [Pool("Gameplay")]
    public class ClickableComponent : IComponent {
    }
}
