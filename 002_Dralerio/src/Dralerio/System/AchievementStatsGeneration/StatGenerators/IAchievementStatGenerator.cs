/*
 * Contract that pairs an Entitas matcher with a callback, which updates AchievementStats by
 * reference for a matched entity and returns a bool.
 */
using Entitas;
using Dralerio.Component.PlayerData;

namespace Dralerio.System.AchievementStatsGeneration.StatGenerators {
    public interface IAchievementStatGenerator {
        IMatcher Matcher { get; }
        bool OnMatchedEntityChanged(Entity entity,ref AchievementStats stats);
    }
}
