/*
 * Reads and writes per-stage game definitions and player progress held on the shared data pool. It
 * covers upgrade levels for food, equipment and interior items, consumable counts and the stat for
 * an item's current level, plus tutorial, achievement, task, hint and message lookups. Each method
 * with a stageId parameter has an overload without it that takes the stage from the level setting
 * and forwards to it. Game data and player data use separate Stage types looked up by the same id.
 * The level, upgrade and consumable setters change the player's stage objects in place and then
 * call TriggerComponentReplacement for the Player component on the player entity.
 */
using System;
using System.Collections.Generic;
using Entitas;
using Dralerio.Component.GameData;
using Dralerio.Component.PlayerData;
using Dralerio.System.Wave;
using UnityEngine;

namespace Dralerio.Utilities
{
    public static class StatHelper
    {
        public static Component.GameData.Stage GetStage(string stageId)
        {
            // Indexes the game component's Stages directly, with no check that the id is present.
            var data = Pools.sharedInstance.data;
            var gameComponent = data.game;
            return gameComponent.Stages[stageId];
        }

        public static Component.GameData.Stage GetStage()
        {
            var data = Pools.sharedInstance.data;
            var stageId = data.levelSetting.StageId;
            return GetStage(stageId);
        }

        public static Component.PlayerData.Stage GetPlayerStageData(string stageId)
        {
            // Player-side counterpart of GetStage: the same stage id indexes the player
            // component's Stages, which hold progress rather than definitions.
            var data = Pools.sharedInstance.data;
            var playerComponent = data.player;
            return playerComponent.Stages[stageId];
        }

        public static Component.PlayerData.Stage GetPlayerStageData()
        {
            var data = Pools.sharedInstance.data;
            var stageId = data.levelSetting.StageId;
            return GetPlayerStageData(stageId);
        }

        public static int GetFoodLevel(string stageId, string id)
        {
            var stage = GetStage(stageId);
            var playerStage = GetPlayerStageData(stageId);
            // An item the player has never upgraded has no entry and reads as level 0; the stat
            // getters treat 0 as having no stat.
            return !playerStage.FoodUpgradables.ContainsKey(id) ? 0 : playerStage.FoodUpgradables[id].Progress;
        }

        public static int GetFoodLevel(string id)
        {
            var data = Pools.sharedInstance.data;
            var stageId = data.levelSetting.StageId;
            return GetFoodLevel(stageId, id);
        }

        public static int GetEquipmentLevel(string stageId, string id)
        {
            var stage = GetStage(stageId);
            var playerStage = GetPlayerStageData(stageId);
            // Same rule as GetFoodLevel: a missing equipment entry means level 0.
            return !playerStage.EquipmentUpgradables.ContainsKey(id) ? 0 : playerStage.EquipmentUpgradables[id].Progress;
        }

        public static int GetEquipmentLevel(string id)
        {
            var data = Pools.sharedInstance.data;
            var stageId = data.levelSetting.StageId;
            return GetEquipmentLevel(stageId, id);
        }

        public static int GetInteriorLevel(string stageId, string id)
        {
            var stage = GetStage(stageId);
            var playerStage = GetPlayerStageData(stageId);
            // A missing interior entry means level 0, and the level is Progress alone, whether or
            // not a timed upgrade is in progress.
            return !playerStage.InteriorUpgradables.ContainsKey(id) ? 0 : playerStage.InteriorUpgradables[id].Progress;
        }

        public static int GetInteriorLevel(string id)
        {
            var data = Pools.sharedInstance.data;
            var stageId = data.levelSetting.StageId;
            return GetInteriorLevel(stageId, id);
        }

        public static void SetFoodLevel(string stageId, string id, int level)
        {
            var stage = GetStage(stageId);
            var playerStage = GetPlayerStageData(stageId);
            // Updates the existing Upgradable in place, or adds a new one carrying the id, so
            // later GetFoodLevel calls return the new level.
            if (playerStage.FoodUpgradables.TryGetValue(id, out var item))
                item.Progress = level;
            else
                playerStage.FoodUpgradables.Add(id, new Component.PlayerData.Upgradable { Id = id, Progress = level });
            // Called after either branch, so it follows an in-place field change as well as an
            // added entry.
            Pools.sharedInstance.data.playerEntity.TriggerComponentReplacement(DataComponentIds.Player);
        }

        public static void SetFoodLevel(string id, int level)
        {
            var data = Pools.sharedInstance.data;
            var stageId = data.levelSetting.StageId;
            SetFoodLevel(stageId, id, level);
        }

        public static void SetEquipmentLevel(string stageId, string id, int level)
        {
            var stage = GetStage(stageId);
            var playerStage = GetPlayerStageData(stageId);
            // Same update-or-add pattern as SetFoodLevel, over the equipment dictionary.
            if (playerStage.EquipmentUpgradables.TryGetValue(id, out var item))
                item.Progress = level;
            else
                playerStage.EquipmentUpgradables.Add(id, new Component.PlayerData.Upgradable { Id = id, Progress = level });
            Pools.sharedInstance.data.playerEntity.TriggerComponentReplacement(DataComponentIds.Player);
        }

        public static void SetEquipmentLevel(string id, int level)
        {
            var data = Pools.sharedInstance.data;
            var stageId = data.levelSetting.StageId;
            SetEquipmentLevel(stageId, id, level);
        }

        public static void SetInteriorLevel(string stageId, string id, int level)
        {
            var stage = GetStage(stageId);
            var playerStage = GetPlayerStageData(stageId);
            if (playerStage.InteriorUpgradables.TryGetValue(id, out var item))
            {
                // Setting a level directly ends any timed upgrade: the in-progress flag and start
                // time are cleared before the new level is stored.
                item.InProgress = false;
                item.StartedTime = 0;
                item.Progress = level;
            }
            else
                playerStage.InteriorUpgradables.Add(id, new Component.PlayerData.Upgradable { Id = id, Progress = level });
            Pools.sharedInstance.data.playerEntity.TriggerComponentReplacement(DataComponentIds.Player);
        }

        public static void SetInteriorLevel(string id, int level)
        {
            var data = Pools.sharedInstance.data;
            var stageId = data.levelSetting.StageId;
            SetInteriorLevel(stageId, id, level);
        }

        public static void StartInteriorLazyUpgrade(string stageId, string id)
        {
            var stage = GetStage(stageId);
            var playerStage = GetPlayerStageData(stageId);
            if (playerStage.InteriorUpgradables.TryGetValue(id, out var item))
            {
                // Marks a timed upgrade as started now; Progress is not changed, so the level
                // stays the same until SetInteriorLevel stores a new one.
                item.InProgress = true;
                // ToBinary stores the UTC time as a long that DateTime.FromBinary turns back into
                // the same instant.
                item.StartedTime = DateTime.UtcNow.ToBinary();
            }
            else
                playerStage.InteriorUpgradables.Add(id, new Component.PlayerData.Upgradable { Id = id, InProgress = true, StartedTime = DateTime.UtcNow.ToBinary() });
            Pools.sharedInstance.data.playerEntity.TriggerComponentReplacement(DataComponentIds.Player);
        }

        public static void StartInteriorLazyUpgrade(string id)
        {
            var data = Pools.sharedInstance.data;
            var stageId = data.levelSetting.StageId;
            StartInteriorLazyUpgrade(stageId, id);
        }

        public static int GetConsumableCount(string stageId, string id)
        {
            var playerStage = GetPlayerStageData(stageId);
            // Consumables may be null for a stage; that reads as 0, and SetConsumableCount creates
            // the dictionary on first write.
            if (playerStage.Consumables == null)
                return 0;
            // A missing id leaves count at the int default, so the result is 0.
            playerStage.Consumables.TryGetValue(id, out var count);
            return count;
        }

        public static int GetConsumableCount(string id)
        {
            var data = Pools.sharedInstance.data;
            var stageId = data.levelSetting.StageId;
            return GetConsumableCount(stageId, id);
        }

        public static void SetConsumableCount(string stageId, string id, int count)
        {
            var playerStage = GetPlayerStageData(stageId);

            if (playerStage.Consumables == null)
            {
                // Created on first write so a stage with no consumables yet can still be written
                // to.
                playerStage.Consumables = new Dictionary<string, int>();
            }

            // The indexer adds a new id or overwrites the old count; the count is stored as given,
            // with no range check.
            playerStage.Consumables[id] = count;
            Pools.sharedInstance.data.playerEntity.TriggerComponentReplacement(DataComponentIds.Player);
        }

        public static void SetConsumableCount(string id, int count)
        {
            var data = Pools.sharedInstance.data;
            var stageId = data.levelSetting.StageId;
            SetConsumableCount(stageId, id, count);
        }

        public static FoodStat GetFoodStat(string stageId, string id)
        {
            var stage = GetStage(stageId);
            var level = GetFoodLevel(stageId, id);
            // Level 0 means no upgrade, so there is no stat and null is returned instead of
            // indexing Upgrades.
            if (level == 0) return null;
            // Upgrades is zero-based while levels start at 1, so level 3 reads Upgrades[2]. The as
            // cast yields null if that upgrade's Value is not a FoodStat.
            return stage.FoodUpgradables[id].Upgrades[level - 1].Value as FoodStat;
        }

        public static FoodStat GetFoodStat(string id)
        {
            var data = Pools.sharedInstance.data;
            var stageId = data.levelSetting.StageId;
            return GetFoodStat(stageId, id);
        }

        public static EquipmentStat GetEquipmentStat(string stageId, string id)
        {
            var stage = GetStage(stageId);
            var level = GetEquipmentLevel(stageId, id);
            if (level == 0) return null;
            // Same level-to-index mapping as GetFoodStat, read from the equipment definitions and
            // cast to EquipmentStat.
            return stage.EquipmentUpgradables[id].Upgrades[level - 1].Value as EquipmentStat;
        }

        public static EquipmentStat GetEquipmentStat(string id)
        {
            var data = Pools.sharedInstance.data;
            var stageId = data.levelSetting.StageId;
            return GetEquipmentStat(stageId, id);
        }

        public static InteriorStat GetInteriorStat(string stageId, string id)
        {
            var stage = GetStage(stageId);
            var level = GetInteriorLevel(stageId, id);
            if (level == 0) return null;
            // Uses the stored interior level, so an item whose timed upgrade is still running
            // returns the stat of its current Progress.
            return stage.InteriorUpgradables[id].Upgrades[level - 1].Value as InteriorStat;
        }

        public static InteriorStat GetInteriorStat(string id)
        {
            var data = Pools.sharedInstance.data;
            var stageId = data.levelSetting.StageId;
            return GetInteriorStat(stageId, id);
        }

        public static bool GetTutorialProgress(string id)
        {
            var data = Pools.sharedInstance.data;
            var playerComponent = data.player;
            // A tutorial id with no entry reads as not done, so the result is false.
            playerComponent.TutorialProgress.TryGetValue(id, out var isDone);
            return isDone;
        }

        public static void SetTutorialDone(string id)
        {
            var data = Pools.sharedInstance.data;
            var playerComponent = data.player;
            // Writes the flag directly; unlike the level and consumable setters, no
            // TriggerComponentReplacement call follows.
            playerComponent.TutorialProgress[id] = true;
        }

        public static string GetTutorialText(string id)
        {
            var data = Pools.sharedInstance.data;
            var gameComponent = data.game;
            // Tutorial texts, achievements, tasks and bazaar messages in this class are all read
            // by direct indexing, with no presence check.
            return gameComponent.TutorialTexts[id];
        }

        public static Component.PlayerData.Achievement GetPlayerAchievement(string id)
        {
            var data = Pools.sharedInstance.data;
            var playerComponent = data.player;
            return playerComponent.Achievements[id];
        }

        public static Component.GameData.Achievement GetGameAchievement(string id)
        {
            var data = Pools.sharedInstance.data;
            var gameComponent = data.game;
            return gameComponent.Achievements[id];
        }

        public static Component.PlayerData.Task GetPlayerTask(string stageId, string id)
        {
            var data = Pools.sharedInstance.data;
            var playerComponent = data.player;
            // Player tasks are kept per stage, so the stage is resolved first from the player
            // component and the task is taken from it.
            var stage = playerComponent.Stages[stageId];
            return stage.Tasks[id];
        }

        public static Component.PlayerData.Task GetPlayerTask(string id)
        {
            var data = Pools.sharedInstance.data;
            var stageId = data.levelSetting.StageId;
            return GetPlayerTask(stageId, id);
        }

        public static Component.GameData.Task GetGameTask(string stageId, string id)
        {
            var data = Pools.sharedInstance.data;
            var gameComponent = data.game;
            // Game task definitions are found the same way, through the game component's stage
            // with the same id.
            var stage = gameComponent.Stages[stageId];
            return stage.Tasks[id];
        }

        public static Component.GameData.Task GetGameTask(string id)
        {
            var data = Pools.sharedInstance.data;
            var stageId = data.levelSetting.StageId;
            return GetGameTask(stageId, id);
        }

        public static string GetRandomHint()
        {
            var data = Pools.sharedInstance.data;
            var gameComponent = data.game;
            // Picks one hint through the GetRandomElement extension, so repeated calls can return
            // the same hint.
            return gameComponent.Hints.GetRandomElement();
        }

        public static string GetBazaarMessage(int code)
        {
            var componenet = Pools.sharedInstance.data.game;
            // BazaarMessages is indexed by the integer code, and only the Message text is
            // returned.
            return componenet.BazaarMessages[code].Message;
        }
    }
}
