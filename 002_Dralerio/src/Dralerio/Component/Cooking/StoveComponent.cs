/*
 * Gameplay-pool stove state: its type, an on/off flag, and prep and burn times.
 */
using Entitas;
using Entitas.CodeGenerator;

namespace Dralerio.Component.Cooking
{
    [Pool("Gameplay")]
    public class StoveComponent : IComponent
    {
        public StoveType Type;

        public bool IsOn;

        public float PrepTime;

        public float BurnTime;
    }
}
