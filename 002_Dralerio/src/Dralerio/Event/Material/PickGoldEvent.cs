/*
 * Gameplay event carrying the single entity whose gold is picked.
 */
using Entitas;
using Entitas.CodeGenerator;

namespace Dralerio.Event.Material
{
    [Pool("Gameplay")]
    public class PickGoldEvent : IComponent
    {
        public Entity Entity;
    }
}
