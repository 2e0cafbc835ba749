/*
 * Data-pool component that carries the string Id of an achievement claim.
 */
using Entitas;
using Entitas.CodeGenerator;

namespace Dralerio.Event.Achievement {
    [Pool("Data")]
    public struct AchievementClaim : IComponent {
        public string Id;
    }
}
