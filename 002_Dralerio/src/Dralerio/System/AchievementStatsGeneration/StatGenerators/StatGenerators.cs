/*
 * Keeps achievement statistics up to date from game entities. Each generator names, through its
 * Matcher, the component it reacts to, and is then handed a matching entity together with the
 * shared AchievementStats by reference. It changes the counters in place and returns whether
 * anything changed. The burnt-dish and level-result generators share one counter: a burn sets it
 * to -1 and every finished level adds one to it.
 */
using Entitas;

using System.Linq;

using Dralerio.Component.PlayerData;
using Dralerio.Component.Currency;
using Dralerio.Component.Wave;
using Dralerio.Component.Cooking;

namespace Dralerio.System.AchievementStatsGeneration.StatGenerators
{
    public class Cooking : IAchievementStatGenerator
    {
        public IMatcher Matcher { get { return GameplayMatcher.CookEvent; } }

        //=================================OPERATION=============================
        public bool OnMatchedEntityChanged(Entity entity, ref AchievementStats stats) {

            // Only burnt cook events count, and every other stage reports no change.
            if (entity.cookEvent.Stage != CookingStage.Burnt) return false;

            // This is -1 rather than 0 because LevelResult adds one at the end of every level. A
            // level in which a dish burns therefore ends at 0 (-1 → 0), and each later clean level
            // counts up from there.
            stats.LevelsSinceLastBurntDish = -1;
            stats.TotalBurntDishes++;

            return true;
        }
    }

    public class CurrencyGained : IAchievementStatGenerator
    {
        public IMatcher Matcher { get { return DataMatcher.AddCurrency; } }

        //=================================OPERATION=============================
        public bool OnMatchedEntityChanged(Entity entity, ref AchievementStats stats) {

            // Only Gold and Gem amounts are added to the stats. The method returns true for every
            // add-currency event, whatever its type.
            AddCurrencyComponent addCurrency = entity.addCurrency;
            if (addCurrency.Currency == CurrencyType.Gold) stats.TotalGoldEarned += addCurrency.Amount;
            if (addCurrency.Currency == CurrencyType.Gem) stats.TotalGemEarned += addCurrency.Amount;

            return true;
        }
    }
    
    public class CurrencyUsed : IAchievementStatGenerator
    {
        public IMatcher Matcher { get { return DataMatcher.UseCurrency; } }

        //=================================OPERATION=============================
        public bool OnMatchedEntityChanged(Entity entity, ref AchievementStats stats) {
            bool hasChanged = false;

            UseCurrencyComponent useCurrencies = entity.useCurrency;
            // This sums every Gem entry of the spent currencies. For example, entries {Gem: 5,
            // Gold: 20} give 5.
            int gemsConsumed = useCurrencies.Currencies.Where(pair => pair.Key == CurrencyType.Gem)
                                    .Sum(pair => pair.Value);

            // A spend with no gems leaves the stats untouched and reports false.
            if (gemsConsumed > 0)
            {
                stats.TotalSpentGems += gemsConsumed;
                hasChanged = true;
            }

            return hasChanged;
        }
    }

    public class LevelResult : IAchievementStatGenerator
    {
        public IMatcher Matcher { get { return GameplayMatcher.LevelResult; } }

        //=================================OPERATION=============================
        public bool OnMatchedEntityChanged(Entity entity, ref AchievementStats stats) {

            LevelResultComponent levelResult = entity.levelResult;

            if (levelResult.Success) {
                // A perfect level counts only when it is won with three stars and PrevSuccess is
                // false. Winning a level again with three stars after it was already won does not
                // count.
                if (!levelResult.PrevSuccess && levelResult.StarsGained == 3) { stats.TotalPerfectLevels++; }
                // The counter is reset on any success and raised on each failure, so it holds the
                // current run of consecutive losses.
                stats.LongestLossStreak = 0;
            }
            else { stats.LongestLossStreak++; }

            // Any lost customer resets the count. A failed level with no lost customers leaves it
            // unchanged, and only a won level raises it.
            if (levelResult.CustomersLost > 0) { stats.LevelsSinceLastLostCustomer = 0; }
            else if (levelResult.Success) { stats.LevelsSinceLastLostCustomer++; }

            stats.TipGoldEarned += levelResult.TipGoldGained;
            // This is raised for every finished level, won or lost, and works together with the -1
            // set by Cooking.
            stats.LevelsSinceLastBurntDish++;

            return true;
        }
    }

    public class Player : IAchievementStatGenerator
    {
        public IMatcher Matcher { get { return DataMatcher.Player; } }

        //=================================OPERATION=============================
        public bool OnMatchedEntityChanged(Entity entity, ref AchievementStats stats) {
            bool hasChanged = false;

            Dralerio.Component.PlayerData.Player player = entity.player;
            // The stored value is Level + 1, and it is only ever raised. For example, with
            // CurrentLevel 5, Level 4 changes nothing, while Level 5 sets it to 6 and reports a
            // change.
            if (player.Level + 1 > stats.CurrentLevel)
            {
                stats.CurrentLevel = player.Level + 1;
                hasChanged = true;
            }

            return hasChanged;
        }
    }
}
