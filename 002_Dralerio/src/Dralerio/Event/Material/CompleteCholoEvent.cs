/*
 * Gameplay event carrying the cholo entity and the material entity for a cholo completion.
 */
using Entitas;
using Entitas.CodeGenerator;

namespace Dralerio.Event.Material
{
    [Pool("Gameplay")]
    public class CompleteCholoEvent : IComponent
    {
        public Entity CholoEntity;
        public Entity MaterialEntity;
    }
}
