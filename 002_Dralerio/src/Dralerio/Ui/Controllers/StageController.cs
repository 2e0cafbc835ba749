/*
 * Builds and refreshes the player's per-stage progress records from the shared game data.
 * InitStage runs three steps in order: ComputeLevelsProgress finds the furthest starred level,
 * UnlockLevelBasedItems uses that progress to grant food and equipment upgradables, and
 * AddStageTasks copies the stage's task ids. InitPlayerStages builds the stage map for a new
 * player from stages that cost nothing. UnlockStage adds a single stage and triggers a player
 * component replacement so listeners see the change. The interior methods sum the stats of each
 * owned interior upgradable into a per-stage aggregate.
 */
using Entitas;
using Dralerio.Component.GameData;
using Dralerio.Component.PlayerData;
using Dralerio.System.Wave;
using Dralerio.Utilities;
using System.Linq;
using UnityEngine;
using Task = System.Threading.Tasks.Task;
using Stage = Dralerio.Component.GameData.Stage;
using PlayerData = Dralerio.Component.PlayerData;

namespace Dralerio.Ui.Controllers
{
    public class StageController
    {
		/// <summary>
		/// Set by Init. PlayerController.InitializePlayer reaches stage setup through this
		/// property.
		/// </summary>
		public static StageController Instance { get; private set; }

		public void Init()
		{
			StageController.Instance = this;
		}

        public void ComputeAggregateInteriorStats(PlayerData.Stage stage)
        {
            if (stage.AggregateInteriorStat == null)
            {
                stage.AggregateInteriorStat = new InteriorStat();
            }
            // Resets the totals first so that calling this again recomputes rather than
            // accumulates.
            stage.AggregateInteriorStat.ExtraClientsIncrease = 0;
            stage.AggregateInteriorStat.CustomerWaitingTimeIncrease = 0;
            stage.AggregateInteriorStat.TipAmountIncrease = 0;
            stage.AggregateInteriorStat.TipTimeIncrease = 0;
            foreach (var idUpgradableKeyValuePair in stage.InteriorUpgradables)
            {
                // Looks up stats by stage id and upgradable key. Keys without stats add nothing.
                InteriorStat interiorStat = StatHelper.GetInteriorStat(stage.Id, idUpgradableKeyValuePair.Key);
                if (interiorStat == null)
                {
                    continue;
                }
                stage.AggregateInteriorStat.ExtraClientsIncrease += interiorStat.ExtraClientsIncrease;
                stage.AggregateInteriorStat.CustomerWaitingTimeIncrease += interiorStat.CustomerWaitingTimeIncrease;
                stage.AggregateInteriorStat.TipAmountIncrease += interiorStat.TipAmountIncrease;
                stage.AggregateInteriorStat.TipTimeIncrease += interiorStat.TipTimeIncrease;
            }
            Debug.LogFormat("Interior stat [{0}] for stage [{1}] : {2}", "ExtraClients", stage.Id, stage.AggregateInteriorStat.ExtraClientsIncrease);
            Debug.LogFormat("Interior stat [{0}] for stage [{1}] : {2}", "CustomerWaitingTime", stage.Id, stage.AggregateInteriorStat.CustomerWaitingTimeIncrease);
            Debug.LogFormat("Interior stat [{0}] for stage [{1}] : {2}", "TipAmount", stage.Id, stage.AggregateInteriorStat.TipAmountIncrease);
            Debug.LogFormat("Interior stat [{0}] for stage [{1}] : {2}", "TipTime", stage.Id, stage.AggregateInteriorStat.TipTimeIncrease);
        }

        /// <summary>
        /// Refreshes the aggregate of every stage in the player's map.
        /// </summary>
        public void ComputeAggregateInteriorStats()
        {
            Entitas.Pool poolEntities = Pools.sharedInstance.data;
            Player playerData = poolEntities.player;

            foreach (var s in playerData.Stages)
            {
                ComputeAggregateInteriorStats(s.Value);
            }
        }

        public void ComputeLevelsProgress(PlayerData.Stage stage)
        {
            Stage stageData = StatHelper.GetStage(stage.Id);

            // A value of -1 means no level in the stage has stars yet.
            int levelsProgress = -1;
            if (stage.LevelStars.Any(pair => pair.Value > 0))
            {
                // Takes the last starred entry in the dictionary's enumeration order, then maps
                // its id to the level's Index. For example, stars {l1:3, l2:2, l3:0} pick l2.
                string maxUnlockedId = stage.LevelStars.Last(pair => pair.Value > 0).Key;
                // Throws if a starred id is not among the stage's levels.
                levelsProgress = stageData.Levels[maxUnlockedId].Index;
            }
                
            stage.LevelsProgress = levelsProgress;
        }

        public void ComputeLevelsProgress()
        {
            Entitas.Pool poolEntities = Pools.sharedInstance.data;
            Player playerData = poolEntities.player;

            foreach (var s in playerData.Stages)
            {
                ComputeLevelsProgress(s.Value);
            }
        }

        public void UnlockLevelBasedItems(PlayerData.Stage stage)
        {
            Stage stageData = StatHelper.GetStage(stage.Id);

            foreach (var pair in stageData.FoodUpgradables)
            {
                // Unlocks an item once MinStageLevel ≤ LevelsProgress + 2, or always when all
                // levels are unlocked. With progress -1 that means MinStageLevel up to 1, and with
                // progress 3 up to 5. LevelsProgress must therefore be computed first.
                if (pair.Value.MinStageLevel > stage.LevelsProgress + 2 && !Kernel.Instance.unlockAllLevels)
                    continue;

                var firstLevel = pair.Value.Upgrades[0];
                // Items the player already owns keep their progress. Only new ones are added, at
                // Progress 1.
                if (stage.FoodUpgradables.ContainsKey(pair.Key))
                    continue;

                stage.FoodUpgradables.Add(pair.Key, new PlayerData.Upgradable
                {
                    Id = pair.Key,
                    Progress = 1
                });

                var stat = pair.Value.Upgrades[0].Value;
                // Refillable food also starts with a full consumable count. Add throws if
                // Consumables already holds the key.
                if (stat is RefillableFoodStat)
                    stage.Consumables.Add(pair.Key, RefillableFoodStat.MaxCount);
            }

            foreach (var pair in stageData.EquipmentUpgradables)
            {
                if (pair.Value.MinStageLevel > stage.LevelsProgress + 2 && !Kernel.Instance.unlockAllLevels)
                    continue;

                var firstLevel = pair.Value.Upgrades[0];
                if (stage.EquipmentUpgradables.ContainsKey(pair.Key))
                    continue;

                stage.EquipmentUpgradables.Add(pair.Key, new PlayerData.Upgradable
                {
                    Id = pair.Key,
                    Progress = 1
                });

            }
        }

        private void AddStageTasks(PlayerData.Stage stage)
        {
            GameComponent gameData = Pools.sharedInstance.data.game;

            // The dictionary indexer throws if the stage id is missing from the game data.
            var stageData = gameData.Stages[stage.Id];
            // Replaces any existing task map with fresh tasks that carry only their Id.
            stage.Tasks = stageData.Tasks.ToDictionary(pair => pair.Key, pair =>
            {
                PlayerData.Task task = new PlayerData.Task();
                task.Id = pair.Value.Id;
                return task;
            });
        }

        /// <summary>
        /// Order matters, because item unlocking reads the LevelsProgress computed just before it.
        /// </summary>
        public void InitStage(PlayerData.Stage stage)
        {
            ComputeLevelsProgress(stage);
            UnlockLevelBasedItems(stage);
            AddStageTasks(stage);
        }

        public void UnlockStage(string id)
        {
            Pool poolData = Pools.sharedInstance.data;
            Entity playerEntity = poolData.playerEntity;
            Player player = playerEntity.player;
            GameComponent game = poolData.game;
            // openedAtLvl records the player's level at the moment the stage opens.
            PlayerData.Stage s = new PlayerData.Stage
            {
                Id = id,
                Unlocked = true,
                openedAtLvl = player.Level
            };

            this.InitStage(s);
            // Add throws on a duplicate stage id, after InitStage has already run.
            player.Stages.Add(s.Id, s);
            // The map was changed in place, so the replacement is triggered explicitly to notify
            // player listeners.
            playerEntity.TriggerComponentReplacement(DataComponentIds.Player);
        }

        public void InitPlayerStages(Player player)
        {
            // Replaces any existing stage map.
            player.Stages = new global::System.Collections.Generic.Dictionary<string, PlayerData.Stage>();
            var gameData = Pools.sharedInstance.data.game;
            foreach (var s in gameData.Stages)
            {
                // Keeps only stages with no gem or gold price that require at most player.Level +
                // 1. At level 0 that means MinPlayerLevel 0 or 1.
                if (s.Value.UnlockGem > 0 || s.Value.UnlockGold > 0 || s.Value.MinPlayerLevel > player.Level + 1)
                    continue;

                var stage = new PlayerData.Stage
                {
                    Id = s.Value.Id,
                    Unlocked = true,
                    openedAtLvl = player.Level
                };

                this.InitStage(stage);
                player.Stages.Add(stage.Id, stage);
            }
        }
    }
}
