/*
 * Gameplay event carrying the fries entity and the material entity for a fries completion.
 */
using Entitas;
using Entitas.CodeGenerator;

namespace Dralerio.Event.Material
{
    [Pool("Gameplay")]
    public class CompleteFriesEvent : IComponent
    {
        public Entity FriesEntity;
        public Entity MaterialEntity;
    }
}
