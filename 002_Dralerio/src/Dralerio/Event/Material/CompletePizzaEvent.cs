/*
 * Gameplay event carrying the pizza entity and the material entity for a pizza completion.
 */
using Entitas;
using Entitas.CodeGenerator;

namespace Dralerio.Event.Material
{
    [Pool("Gameplay")]
    public class CompletePizzaEvent : IComponent
    {
        public Entity PizzaEntity;
        public Entity MaterialEntity;
    }
}
