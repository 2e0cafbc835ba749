/*
 * Contract that pairs an Entitas matcher with a callback, which updates TaskStats by reference and
 * returns a bool.
 */
using Entitas;
using Dralerio.Component.PlayerData;

namespace Dralerio.System.TaskStatsGeneration.StatGenerators {
    public interface ITaskStatGenerator {
        IMatcher Matcher { get; }
        bool OnMatchedEntityChanged(Entity entity,ref TaskStats stats);
    }
}
