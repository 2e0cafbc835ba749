/*
 * Reacts when an entity enters the data pool's Player group, and treats the first such entity as
 * the player. The stored hash is checked first; on a mismatch, critical stats are reset, the
 * change is broadcast and saved, and no levelling happens. Otherwise the XP is compared with the
 * per-level costs in game data, and each level crossed grants its gem and gold rewards and shows
 * its own popup. The XP and level are then updated, the hash is recomputed and the data saved
 * before OnLevelUp listeners hear the new level.
 */
using System;
using System.Collections.Generic;
using Entitas;
using Dralerio.Component.Currency;
using Dralerio.Component.GameData;
using Dralerio.Component.PlayerData;
using Dralerio.LevelDesign;
using Dralerio.System.Wave;
using Dralerio.Ui.Controllers;
using Dralerio.Utilities;
using GameAnalyticsSDK;
using RTLTMPro;
using DoozyUI;
using UnityEngine;

namespace Dralerio.System.LevelUp
{
    public class LevelUpSystem : ISetPool, IReactiveSystem
    {
        /// <summary>
        /// Static hook invoked with the new level after the player data has been saved. It is
        /// called only when at least one level was gained.
        /// </summary>
        public static Action<int> OnLevelUp;
        
        private Pool _pool;

        public TriggerOnEvent trigger { get; private set; }

        public void SetPool(Pool pool)
        {
            _pool = pool;
            trigger = DataMatcher.Player.OnEntityAdded();
        }
        
        public void Execute(List<Entity> entities)
        {
            // Only the first triggering entity is handled, on the assumption that one player
            // entity exists.
            var playerEntity = entities[0];
            var player = playerEntity.player;
            var hashMatch = PlayerController.Instance.CheckHash(player);
            if (!hashMatch)
            {
                PlayerController.Instance.ResetCriticalStats(player);
                playerEntity.TriggerComponentReplacement(DataComponentIds.Player);
                DataSerialization.SavePlayerData(player);
                return;
            }
            
            var game = _pool.game;

            var newLevel = player.Level;
            var totalXpNeededForNewLevel = 0;
            
            // Each level's Xp is the cost of reaching it, counted from the current level up. The
            // loop adds costs until the player can't afford one, then takes that cost back out, so
            // the total covers only the levels reached. An XP total equal to the sum still reaches
            // the level. With level 1, Xp 250 and costs 100, 120 and 200 for levels 2 to 4, the
            // result is level 3 with total 220. The player keeps 30. The level can't pass
            // PlayerLevels.Count - 1.
            for (var level = player.Level + 1; level < game.PlayerLevels.Count; level++)
            {
                totalXpNeededForNewLevel += game.PlayerLevels[level].Xp;
                if (player.Xp < totalXpNeededForNewLevel)
                {
                    totalXpNeededForNewLevel -= game.PlayerLevels[level].Xp;
                    break;
                }

                newLevel++;
            }

            // With no level gained, the method returns without touching the hash or saving.
            if (newLevel == player.Level)
                return;
            
            // Runs once per gained level, so a jump of two levels grants two sets of rewards and
            // shows two popups.
            for (var level = player.Level+1; level <= newLevel; level++)
            {
                var levelInfo = game.PlayerLevels[level];
                var gemReward = levelInfo.Gem;
                var goldReward = levelInfo.Gold;
                
                if (gemReward > 0)
                {
                    // Creates a request entity with the currency type, amount, source and the
                    // level as text. Zero rewards create nothing.
                    _pool.CreateEntity().AddAddCurrency(
                        CurrencyType.Gem, gemReward, CurrencySource.LevelUpReward, level.ToString());
                }

                if (goldReward > 0)
                {
                    _pool.CreateEntity().AddAddCurrency(
                        CurrencyType.Gold, goldReward, CurrencySource.LevelUpReward, level.ToString());
                }
                
                // The title and message are fixed Persian text. The message shows level + 1, so
                // index 2 is displayed as 3.
                var popup = UIManager.ShowNotification(
                    PrefabRepository.Instance.LevelUpPopup,
                    -1.0f,
                    false,
                    "ارتقای سطح",
                    $"شما به سطح {level+1} رسیدید!",
                    PrefabRepository.Instance.LevelUpIcon);

                // The first special element shows the gem reward and the second the gold reward.
                // Any further elements are left as they are.
                for (var j = 0; j < popup.specialElements.Length; j++)
                {
                    var element = popup.specialElements[j];
                    var text = element.GetComponentInChildren<RTLTextMeshPro>();

                    if (j == 0)
                    {
                        text.text = gemReward.ToString();
                    }
                    else if (j == 1)
                    {
                        text.text = goldReward.ToString();
                    }
                }
            }
            
            // Only the cost of the gained levels is removed, so the leftover XP counts toward the
            // next level.
            player.Xp -= totalXpNeededForNewLevel;
            player.Level = newLevel;
            
            // The hash must be recomputed after both Xp and Level change, or the next CheckHash
            // would fail and reset the player's stats.
            player.Hash = PlayerController.Instance.ComputeHash(player);
            
            playerEntity.TriggerComponentReplacement(DataComponentIds.Player);
            DataSerialization.SavePlayerData(player);
            
            AnalyticsManager.Log(false);
            
            if(OnLevelUp==null)
                return;
            
            OnLevelUp.Invoke(newLevel);
        }
    }
}
