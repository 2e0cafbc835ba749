/*
 * Advances and unlocks achievements from the player's stats whenever the player entity enters its
 * trigger. Each block reads one stat and hands it to CheckUnlockIncremental for every achievement
 * id in that series, which clamps it into the stored progress, unlocks and notifies on reaching
 * Steps, and reports whether anything changed. Any change saves the player and raises a Player
 * replacement, which brings the entity through this trigger again; that second pass finds progress
 * unchanged and stops.
 */
using System.Collections.Generic;
using DoozyUI;
using Entitas;
using Dralerio.LevelDesign;
using Dralerio.System.Wave;
using Dralerio.Utilities;
using UnityEngine;

namespace Dralerio.System.Achievements
{
    public class AchievementUnlockSystem : ISetPool, IReactiveSystem
    {
        public TriggerOnEvent trigger { get; private set; }

        public void SetPool(Pool pool)
        {
            trigger = DataMatcher.Player.OnEntityAdded();
        }

        public void Execute(List<Entity> entities)
        {
            // Only the first entity is read; the player data is expected to live on that single
            // entity.
            Entity playerEntity = entities[0];
            Component.PlayerData.Player playerData = playerEntity.player;
            bool hasChanged = false;
            var stats = playerData.Stats;

            // total served customers
            {
                int value = stats.TotalServedCustomers;
                // Ids in a series share one stat and differ only in the Steps of each game
                // achievement, so one value can finish an early tier and still be partway through
                // a later one.
                hasChanged |= CheckUnlockIncremental("achievment_1_1", value);
                hasChanged |= CheckUnlockIncremental("achievment_1_2", value);
                hasChanged |= CheckUnlockIncremental("achievment_1_3", value);
                hasChanged |= CheckUnlockIncremental("achievment_1_4", value);
            }

            // consecutive levels without lost customer
            {
                int value = stats.LevelsSinceLastLostCustomer;
                hasChanged |= CheckUnlockIncremental("achievment_2_1", value);
                hasChanged |= CheckUnlockIncremental("achievment_2_2", value);
                hasChanged |= CheckUnlockIncremental("achievment_2_3", value);
            }

            // served rebels and disliked customers in level > 5
            {
                // A customer type missing from the dictionary leaves value at 0.
                stats.ServedCustomersPerType.TryGetValue("fat_boy", out var value);
                hasChanged |= CheckUnlockIncremental("achievment_3_1", value);
            }
            {
                stats.ServedCustomersPerType.TryGetValue("sibil", out var value);
                hasChanged |= CheckUnlockIncremental("achievment_3_2", value);
            }
            {
                stats.ServedCustomersPerType.TryGetValue("duff", out var duff);
                stats.ServedCustomersPerType.TryGetValue("old_woman", out var oldWoman);
                // Two customer types are summed for one achievement, e.g. 3 served of one and 4 of
                // the other give progress 7.
                hasChanged |= CheckUnlockIncremental("achievment_3_3", duff + oldWoman);
            }
            // Declared at method scope, so it needs a name other than the nested block's oldWoman,
            // which C# would reject here.
            stats.ServedCustomersPerType.TryGetValue("bald_man", out var baldMan);
            stats.ServedCustomersPerType.TryGetValue("old_woman", out var oldWoman1);
            hasChanged |= CheckUnlockIncremental("achievment_3_4", baldMan + oldWoman1);
            
            
            // total lost customers
            {
                int value = stats.TotalLostCustomers;
                hasChanged |= CheckUnlockIncremental("achievment_4_1", value);
                hasChanged |= CheckUnlockIncremental("achievment_4_2", value);
                hasChanged |= CheckUnlockIncremental("achievment_4_3", value);
            }

            // levels completed
            {
                int value = stats.CurrentLevel;
                hasChanged |= CheckUnlockIncremental("achievment_5_1", value);
                hasChanged |= CheckUnlockIncremental("achievment_5_2", value);
                hasChanged |= CheckUnlockIncremental("achievment_5_3", value);
                hasChanged |= CheckUnlockIncremental("achievment_5_4", value);
                hasChanged |= CheckUnlockIncremental("achievment_5_5", value);
                hasChanged |= CheckUnlockIncremental("achievment_5_6", value);
                hasChanged |= CheckUnlockIncremental("achievment_5_7", value);
                hasChanged |= CheckUnlockIncremental("achievment_5_8", value);
                hasChanged |= CheckUnlockIncremental("achievment_5_9", value);
            }
            
            // consecutive levels without a burnt dish
            {
                int value = stats.LevelsSinceLastBurntDish;
                hasChanged |= CheckUnlockIncremental("achievment_6_1", value);
                hasChanged |= CheckUnlockIncremental("achievment_6_2", value);
                hasChanged |= CheckUnlockIncremental("achievment_6_3", value);
            }

            // perfect levels
            {
                int value = stats.TotalPerfectLevels;
                hasChanged |= CheckUnlockIncremental("achievment_7_1", value);
                hasChanged |= CheckUnlockIncremental("achievment_7_2", value);
                hasChanged |= CheckUnlockIncremental("achievment_7_3", value);
                hasChanged |= CheckUnlockIncremental("achievment_7_4", value);
            }

            // longest continouse lose streak
            {
                int value = stats.LongestLossStreak;
                hasChanged |= CheckUnlockIncremental("achievment_8_1", value);
            }
            
            // total gold earned
            {
                int value = stats.TotalGoldEarned;
                hasChanged |= CheckUnlockIncremental("achievment_9_1", value);
                hasChanged |= CheckUnlockIncremental("achievment_9_2", value);
                hasChanged |= CheckUnlockIncremental("achievment_9_3", value);
            }
            
            // total tips earned
            {
                int value = stats.TipGoldEarned;
                hasChanged |= CheckUnlockIncremental("achievment_10_1", value);
                hasChanged |= CheckUnlockIncremental("achievment_10_2", value);
                hasChanged |= CheckUnlockIncremental("achievment_10_3", value);
            }
            
            // total sold drinks
            {
                int value = stats.TotalSoldDrinks;
                hasChanged |= CheckUnlockIncremental("achievment_11_1", value);
                hasChanged |= CheckUnlockIncremental("achievment_11_2", value);
                hasChanged |= CheckUnlockIncremental("achievment_11_3", value);
            }

            // Skipping the save when nothing moved is what ends the re-trigger cycle.
            if (hasChanged)
            {
                DataSerialization.SavePlayerData(playerData);
                playerEntity.TriggerComponentReplacement(DataComponentIds.Player);
            }
        }
        
        /// <summary>
        /// Returns true only when stored progress changes. Progress is current clamped to 0..Steps
        /// and is written even when lower than before; an unlocked achievement is left alone.
        /// Example with Steps 50: current 20 sets progress 20; current 80 clamps to 50, equals
        /// Steps, unlocks and shows the notification; any later call returns false at the unlocked
        /// check.
        /// </summary>
        private bool CheckUnlockIncremental(string id, int current)
        {
            Component.PlayerData.Achievement playerAchievement = StatHelper.GetPlayerAchievement(id);
            Component.GameData.Achievement gameAchievement = StatHelper.GetGameAchievement(id);

            if (playerAchievement.Unlocked)
            {
                return false;
            }

            int newProgress = Mathf.Min(gameAchievement.Steps, Mathf.Max(0, current));
            // A value equal to the stored one means no save, e.g. a negative stat while progress
            // is already 0.
            if (newProgress == playerAchievement.Progress)
            {
                return false;
            }

            playerAchievement.Progress = newProgress;
            if (playerAchievement.Progress == gameAchievement.Steps)
            {
                playerAchievement.Unlocked = true;
                UIManager.ShowNotification(
                    PrefabRepository.Instance.Notification, 
                    4, 
                    true, 
                    gameAchievement.Name, 
                    gameAchievement.Description, 
                    PrefabRepository.Instance.AchievementIcon
                    );
            }

            return true;
        }
    }
}
