/*
 * Gameplay-pool component tracking an item's cooked time and cooking stage, which starts at Raw.
 */
using Entitas;
using Entitas.CodeGenerator;
using Dralerio.Component.Cooking;

namespace Dralerio.Component.Cooking
{
    [Pool("Gameplay")]
    public sealed class CookableComponent : IComponent
    {
        public float CookedTime;

        public CookingStage Stage = CookingStage.Raw;
    }
}
