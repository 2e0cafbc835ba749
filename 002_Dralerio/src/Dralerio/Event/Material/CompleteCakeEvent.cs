/*
 * Gameplay event carrying the cake entity and the material entity for a cake completion.
 */
using Entitas;
using Entitas.CodeGenerator;

namespace Dralerio.Event.Material
{
    [Pool("Gameplay")]
    public class CompleteCakeEvent : IComponent
    {
        public Entity CakeEntity;
        public Entity MaterialEntity;
    }
}
