/*
 * Polls timed interior upgrades every frame. For each stage of the player, every upgradable marked
 * InProgress is checked: the UTC time elapsed since it started is compared with its duration in
 * minutes from game data. An unfinished upgrade schedules a finish notification on the first run
 * only. A finished upgrade cancels its notification, raises the interior level through StatHelper,
 * sends an analytics event and shows an in-game notice. Player data is saved once at the end of
 * the frame, and only if anything finished.
 */
using System;
using Entitas;
using Dralerio.Component.GameData;
using Dralerio.Component.PlayerData;
using Dralerio.LevelDesign;
using Dralerio.Utilities;
using GameAnalyticsSDK;
using DoozyUI;
using UnityEngine;

namespace Dralerio.System.Upgrades
{
    public class LazyUpgradeSystem : ISetPool, IExecuteSystem
    {
        private Pool _pool;
        /// <summary>
        /// True only until the end of the first Execute call.
        /// </summary>
        private bool _firtTimeInExecute = true;

        public void SetPool(Pool pool)
        {
            _pool = pool;
        }

        public void Execute()
        {
            var changed = false;
            var player = _pool.player;

            if (_firtTimeInExecute)
            {
                // Notification setup runs on the first call only.
                NotificationUtility.SafeInit();
            }
            
            foreach (var stage in player.Stages.Values)
            {
                var gameStage = StatHelper.GetStage(stage.Id);
                foreach (var upgradable in stage.InteriorUpgradables.Values)
                {
                    if(upgradable.InProgress==false)
                        continue;
                    
                    // Game data is looked up by the same id, and the current upgrade is indexed by
                    // Progress.
                    var gameUpgradable = gameStage.InteriorUpgradables[upgradable.Id];
                    var upgrade = gameUpgradable.Upgrades[upgradable.Progress];
                    // StartedTime is stored as DateTime binary and compared against UtcNow. With a
                    // duration of 5 minutes, requiredDuration is 300 s; 120 s after the start, 180
                    // s remain.
                    var startTime = DateTime.FromBinary(upgradable.StartedTime);
                    var diffInSeconds = (DateTime.UtcNow - startTime).TotalSeconds;
                    // UpgradeDuration is in minutes, so it is multiplied by 60 to compare with
                    // seconds.
                    var requiredDuration = ((LazyUpgrade) upgrade.Key).UpgradeDuration * 60;

                    if (diffInSeconds < requiredDuration)
                    {
                        if (_firtTimeInExecute)
                        {
                            var timeToEnd = TimeSpan.FromSeconds(requiredDuration - diffInSeconds);
                            NotificationUtility.ScheduleUpgradeFinish(gameUpgradable.Name, timeToEnd);
                        }
                        continue;
                    }

                    // A finish notification may have been scheduled earlier, so it is cancelled by
                    // name once the upgrade completes in play.
                    NotificationUtility.SafeCancelNotification(gameUpgradable.Name);
                    
                    // The new level is one above the current progress, so an upgrade at progress 2
                    // moves to level 3; Progress holds the new level from here on.
                    StatHelper.SetInteriorLevel(gameStage.Id, upgradable.Id, upgradable.Progress + 1);

                    // Marks the frame for a single save, however many upgrades finished.
                    changed = true;
                    
                    //analytics
                    GameAnalytics.NewDesignEvent(
                        $"Upgrade:Interior:{upgradable.Id}:Done",
                        upgradable.Progress);
                    
                    //notify
                    UIManager.ShowNotification(
                        PrefabRepository.Instance.Notification,
                        4f,
                        true,
                        "ارتقای مغازه",
                        $"{gameUpgradable.Name} به سطح {upgradable.Progress} ارتقا یافت",
                        PrefabRepository.Instance.LevelUpIcon);
                }
            }

            // Every upgrade in progress has been checked once, so later frames schedule no
            // notifications.
            _firtTimeInExecute = false;

            // Player data is saved only in frames where at least one upgrade finished.
            if (changed)
                DataSerialization.SavePlayerData(player);
        }
    }
}
