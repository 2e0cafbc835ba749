/*
 * Ends a level once the gameplay Level component is re-added with Ended set and no LevelResult
 * exists yet. If any PickableGold entities remain, it queues one PickGoldEvent per gold entity and
 * re-raises the Level trigger, so the result is only worked out on a later run in which that group
 * is empty. Initialize logs the progression start and stores the starting burnt-dish total, which
 * Execute later subtracts. At the end, Execute builds a LevelResultComponent, credits currency
 * through AddCurrency entities in the data pool, updates saved stars and per-level stats on
 * success, and sends analytics. Its last step adds the LevelResult entity that blocks any repeat
 * run.
 */
using System.Collections.Generic;
using System.Linq;
using Entitas;
using Dralerio.Component.Currency;
using Dralerio.Component.PlayerData;
using Dralerio.Component.Wave;
using Dralerio.Ui.Controllers;
using Dralerio.Utilities;
using UnityEngine;
using GameAnalyticsSDK;

namespace Dralerio.System.Wave
{
    public class LevelEndSystem : ISetPools, IInitializeSystem, IReactiveSystem
    {
        Pool _dataPool;
        Pool _gamePool;
        /// <summary>
        /// Lifetime burnt-dish total read in Initialize; Execute subtracts it from the current
        /// total to get this level's count, e.g. 10 at start and 13 at end gives 3.
        /// </summary>
        int _startingBurntDishes;

        /// <summary>
        /// Set in SetPools, so SetPools must run before the system is registered as reactive.
        /// </summary>
        public TriggerOnEvent trigger { get; private set;  }

        public void SetPools(Pools pools)
        {
            _dataPool = pools.data;
            _gamePool = pools.gameplay;

            trigger = GameplayMatcher.Level.OnEntityAdded();
        }

        /// <summary>
        /// Reads _dataPool, so it depends on SetPools having run first.
        /// </summary>
        public void Initialize()
        {
            var stageData = StatHelper.GetPlayerStageData();
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start,Pools.sharedInstance.data.levelSetting.StageId,Pools.sharedInstance.data.levelSetting.LevelId,stageData.LevelsProgress);

            Fabric.Answers.Answers.LogLevelStart(string.Format("{0}.{1}", Pools.sharedInstance.data.levelSetting.StageId, Pools.sharedInstance.data.levelSetting.LevelId));
            _startingBurntDishes = _dataPool.player.Stats.TotalBurntDishes;
        }

        public void Execute(List<Entity> entities)
        {
            // Only the first triggered entity is used, so the code relies on there being a single
            // level entity.
            var levelEntity = entities[0];
            var level = levelEntity.level;

            // Who really cares about the rest

            if (!level.Ended || _gamePool.hasLevelResult) return;

            // Schedule gold pickup events
            var pickableGold = _gamePool.GetGroup(GameplayMatcher.PickableGold);
            // While gold is still on the board, the result waits: every pickable gold entity gets
            // its own event entity.
            if (pickableGold.count > 0)
            {
                foreach (var goldEntity in pickableGold.GetEntities())
                {
                    // Schedule events sequentially so that gold doesn't fly over one another

                    _gamePool.CreateEntity().AddPickGoldEvent(goldEntity);
                }

                // Re-raises the Level trigger so Execute runs again, and returns before any result
                // is computed.
                levelEntity.TriggerComponentReplacement(GameplayComponentIds.Level);
                return;
            }
            
            var stageId = Pools.sharedInstance.data.levelSetting.StageId;
            var levelId = Pools.sharedInstance.data.levelSetting.LevelId;

            // Reads the stored stars before this method updates them, so PrevSuccess reflects the
            // state before this attempt.
            var levelResult = ComputeLevelResult(level);

            Fabric.Answers.Answers.LogLevelEnd(string.Format("{0}.{1}", stageId, levelId), levelResult.StarsGained, levelResult.Success);
            // The completion or failure progression event is sent only while the level had no
            // stars saved before this attempt.
            if(!levelResult.PrevSuccess)
                GameAnalytics.NewProgressionEvent(!levelResult.Success ? GAProgressionStatus.Fail : GAProgressionStatus.Complete,Pools.sharedInstance.data.levelSetting.StageId,Pools.sharedInstance.data.levelSetting.LevelId,levelResult.StarsGained);									  

            // For displaying purposes

            _dataPool.CreateEntity().AddAddCurrency(CurrencyType.Gold, levelResult.TotalGoldGained, CurrencySource.MatchEarnings, $"{stageId}.{levelId}");
            // Gold was credited on the line above with TotalGoldGained, which already includes
            // rounded tips.
            _dataPool.CreateEntity().AddAddCurrency(CurrencyType.Xp, levelResult.XpGained, CurrencySource.MatchEarnings, $"{stageId}.{levelId}");

            var totalBurntDishes = _dataPool.player.Stats.TotalBurntDishes;
            var burntDishes = totalBurntDishes - _startingBurntDishes;

            if(levelResult.Success)
            {
                // RewardGem and RewardGold are non-zero only on a first clear, because
                // ComputeLevelResult fills them only when Success is true and PrevSuccess is
                // false.
                if (levelResult.RewardGem > 0)
                {
                    _dataPool.CreateEntity().AddAddCurrency(CurrencyType.Gem, levelResult.RewardGem, CurrencySource.MatchReward, $"{stageId}.{levelId}");
                }
                if (levelResult.RewardGold > 0)
                {
                    _dataPool.CreateEntity().AddAddCurrency(CurrencyType.Gold, levelResult.RewardGold, CurrencySource.MatchReward, $"{stageId}.{levelId}");
                }
                var stageData = StatHelper.GetPlayerStageData(stageId);
                int currentStar;
                // TryGetValue leaves currentStar at 0 when this level has no saved entry.
                stageData.LevelStars.TryGetValue(levelId, out currentStar);
                // Keeps the best result: saved 2 stars and gained 1 stays at 2; saved 1 and gained
                // 3 becomes 3.
                stageData.LevelStars[levelId] = Mathf.Max(currentStar, levelResult.StarsGained);

                var data = Pools.sharedInstance.data.player;
                int countLevels = 0;
                // Averages saved stars over every level in every stage, e.g. levels with 3, 2 and
                // 1 stars give 6 / 3 = 2.0.
                float totalStars = 0;
                foreach(var info in data.Stages)
                {
                    countLevels += info.Value.LevelStars.Count;
                    totalStars += info.Value.LevelStars.Sum(kvp => kvp.Value);
                }
                // The zero check avoids dividing by zero when no level has saved stars.
                var avgAll = countLevels == 0 ? 0 : totalStars / countLevels;
                var listCount = data.playerLevelStats.Count;

                // playerLevelStats is indexed by player level, so it is padded to Level + 1
                // entries; with Count 2 and Level 4, three entries (indexes 2 to 4) are added, all
                // with the current average.
                if (listCount < data.Level + 1)
                {
                    for (int i = 0; i < data.Level + 1 - listCount; ++i)
                    {
                        data.playerLevelStats.Add(new PlayerLevelStat() { shopVisits = 0, averageStars = avgAll });
                    }
                }
                else
                {
                    // When the list is already long enough, only the entry for the current player
                    // level is overwritten.
                    data.playerLevelStats[data.Level].averageStars = avgAll;
                }
                StageController.Instance.ComputeLevelsProgress(stageData);
                StageController.Instance.UnlockLevelBasedItems(stageData);
                // Saving happens after stars, stats, progress and unlocks have all changed, so
                // they are stored together.
                DataSerialization.SavePlayerData(data);

                AnalyticsManager.Log();

                // Send Success game analytic event
                GameAnalytics.NewDesignEvent($"Level:{level.Data.Id}:Success:Duration", levelResult.Duration);
                GameAnalytics.NewDesignEvent($"Level:{level.Data.Id}:Success:CustomersServed", (float)levelResult.CustomersServed);
                GameAnalytics.NewDesignEvent($"Level:{level.Data.Id}:Success:CustomersLost", (float)levelResult.CustomersLost);
                GameAnalytics.NewDesignEvent($"Level:{level.Data.Id}:Success:BurntDishes", (float)burntDishes);
            }
            else
            {
                // Send Failure game analytic event
                GameAnalytics.NewDesignEvent($"Level:{level.Data.Id}:Failure:Duration", levelResult.Duration);
                GameAnalytics.NewDesignEvent($"Level:{level.Data.Id}:Failure:CustomersServed", (float)levelResult.CustomersServed);
                GameAnalytics.NewDesignEvent($"Level:{level.Data.Id}:Failure:CustomersLost", (float)levelResult.CustomersLost);
                GameAnalytics.NewDesignEvent($"Level:{level.Data.Id}:Failure:BurntDishes", (float)burntDishes);
            }

            // Adding this component sets hasLevelResult, which makes the guard at the top of
            // Execute skip any later Level trigger.
            _gamePool
                .CreateEntity()
                .AddComponent(GameplayComponentIds.LevelResult, levelResult);
        }

        /// <summary>
        /// Pure computation apart from reading saved stage data; it does not change stored stars.
        /// </summary>
        LevelResultComponent ComputeLevelResult(LevelComponent level)
        {
            var levelResult = new LevelResultComponent();
            levelResult.Duration = level.TimeElapsed;
            levelResult.XpGained = level.XpGained;
            // Negative gold is clamped and tips are rounded before the total is formed, e.g.
            // GoldGained -5 and tips 3.6 give tips 4, GoldGained 0 and TotalGoldGained max(0, -1)
            // = 0.
            levelResult.GoldGained = Mathf.Max(0, level.GoldGained);
            levelResult.TipGoldGained = Mathf.RoundToInt(level.TipGoldGained);
            levelResult.TotalGoldGained = Mathf.Max(0, level.GoldGained + levelResult.TipGoldGained);

            // Compute stars gained

            levelResult.StarsGained = 0;

            // Stars are the number of leading targets met, stopping at the first missed one;
            // targets [100, 200, 300] with a total of 250 give 2 stars, and an empty target array
            // gives 0.
            for (var i = 0; i < level.Data.GoldTargets.Length; ++i)
            {
                if (levelResult.TotalGoldGained >= level.Data.GoldTargets[i])
                {
                    levelResult.StarsGained = i + 1;
                }
                else break;
            }

            // Success means at least one star, so an empty GoldTargets array always counts as
            // failure.
            levelResult.Success = levelResult.StarsGained > 0;

            // Compute rewards

            var stageId = Pools.sharedInstance.data.levelSetting.StageId;
            var levelId = Pools.sharedInstance.data.levelSetting.LevelId;
            var stageData = StatHelper.GetPlayerStageData(stageId);
            int currentStar;
            stageData.LevelStars.TryGetValue(levelId, out currentStar);
            // Any saved stars for this level mark it as cleared before.
            levelResult.PrevSuccess = currentStar > 0;

            // Fixed rewards are granted only on the first successful clear.
            if (levelResult.Success && !levelResult.PrevSuccess)
            {
                levelResult.RewardGem = level.Data.GemReward;
                levelResult.RewardGold = level.Data.GoldReward;
            }

            levelResult.CustomersServed = level.CustomersServed;
            levelResult.CustomersLost = level.CustomersLost;

            return levelResult;
        }
    }
}
