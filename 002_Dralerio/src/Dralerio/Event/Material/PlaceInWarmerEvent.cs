/*
 * Gameplay event carrying a warmer entity and the warmable entity placed into it.
 */
using Entitas;
using Entitas.CodeGenerator;

namespace Dralerio.Event.Material
{
    [Pool("Gameplay")]
    public class PlaceInWarmerEvent : IComponent
    {
        public Entity Warmer;
        public Entity WarmableEntity;
    }
}
