/*
 * Gameplay event carrying the sandwich entity and the material entity for a sandwich completion.
 */
using Entitas;
using Entitas.CodeGenerator;

namespace Dralerio.Event.Material
{
    [Pool("Gameplay")]
    public class CompleteSandwichEvent : IComponent
    {
        public Entity SandwichEntity;
        public Entity MaterialEntity;
    }
}
