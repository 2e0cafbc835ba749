/*
 * Keeps a streak of levels won without losing a customer.
 */
using Entitas;
using Dralerio.Component.PlayerData;

namespace Dralerio.System.TaskStatsGeneration.StatGenerators {
  public class LevelResult : ITaskStatGenerator {
    public IMatcher Matcher => GameplayMatcher.LevelResult;

    public bool OnMatchedEntityChanged(Entity entity, ref TaskStats stats) {
      var res = entity.levelResult;
      // Any lost customer resets the streak, even on a successful level. A failed level with no
      // losses leaves the streak unchanged.
      if (res.CustomersLost > 0) {
        stats.LevelsSinceLastLostCustomer = 0;
      }
      else if (res.Success) {
        stats.LevelsSinceLastLostCustomer++;
      }
      return true;
    }
  }
}
