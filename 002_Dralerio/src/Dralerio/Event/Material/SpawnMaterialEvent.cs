/*
 * Gameplay event describing a material to spawn and the type of spot it belongs to.
 */
using Entitas;
using Entitas.CodeGenerator;
using Dralerio.Component.Material;
using Dralerio.Component.Placement;

namespace Dralerio.Event.Material
{
    [Pool("Gameplay")]
    public class SpawnMaterialEvent : IComponent
    {
        public MaterialComponent Material;
        public SpotType SpotType;
    }
}
