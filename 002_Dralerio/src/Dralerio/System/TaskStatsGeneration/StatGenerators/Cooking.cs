/*
 * Counts cook events that end as Cooked or Burnt into per-food-id tallies in the task stats. Each
 * id is built from the material's type and exact type.
 */
using Entitas;
using Dralerio.Component.Cooking;
using Dralerio.Component.Material;
using Dralerio.Component.PlayerData;
using Dralerio.Utilities;

namespace Dralerio.System.TaskStatsGeneration.StatGenerators {
  public class Cooking : ITaskStatGenerator {
    public IMatcher Matcher => GameplayMatcher.CookEvent;

    public bool OnMatchedEntityChanged(Entity entity, ref TaskStats stats) {
      var evt = entity.cookEvent;
      if (evt.Stage == CookingStage.Cooked || evt.Stage == CookingStage.Burnt) {
        var material = evt.Entity;
        if (material.hasMaterial) {
          var foodId = Constants.Food.GetFoodId(material.material.Type, material.material.ExactType);
          // Cooked and Burnt share the same counting code and differ only in the target
          // dictionary.
          var dictionary = evt.Stage == CookingStage.Cooked ? stats.CookedItems : stats.BurntItems;
          var count = 0;
          dictionary.TryGetValue(foodId, out count);
          dictionary[foodId] = count + 1;
          return true;
        }
      }
      // False means no tally changed: either the stage was neither Cooked nor Burnt, or the
      // event's entity has no material.
      return false;
    }
  }
}
