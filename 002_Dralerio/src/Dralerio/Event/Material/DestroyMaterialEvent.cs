/*
 * Gameplay event carrying the single entity whose material is to be destroyed.
 */
using Entitas;
using Entitas.CodeGenerator;

namespace Dralerio.Event.Material
{
    [Pool("Gameplay")]
    public class DestroyMaterialEvent : IComponent
    {
        public Entity Entity;
    }
}
