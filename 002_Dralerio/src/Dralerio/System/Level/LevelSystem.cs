/*
 * Builds the gameplay pool's level entity from the data pool: it reads the chosen stage and level
 * ids, looks up that level and its linked extra level in game data, and creates one entity
 * carrying a LevelComponent with all counters reset. The player's aggregate interior stat
 * ExtraClientsIncrease decides how much of the extra level becomes playable and how much extra
 * time is granted. SetPools must run before Initialize, because Initialize reads both cached
 * pools. InitLevelDesignNodes is a separate static helper that initialises scene nodes and does
 * not touch the pools.
 */
using System.Linq;
using Entitas;
using Dralerio.Component.GameData;
using Dralerio.Component.PlayerData;
using Dralerio.Component.Wave;
using Dralerio.LevelDesign;
using UnityEngine;

namespace Dralerio.System.Level
{
    /// <summary>
    /// This system fetches the level info from the data pool
    /// and put it inside the gameplay pool
    /// </summary>
    public class LevelSystem : ISetPools, IInitializeSystem
    {
        private Pool _gameplayPool;
        private Pool _dataPool;

        public void SetPools(Pools pools)
        {
            _gameplayPool = pools.gameplay;
            _dataPool = pools.data;
        }

        public void Initialize()
        {
            var stageId = _dataPool.levelSetting.StageId;
            var levelId = _dataPool.levelSetting.LevelId;

            var gameData = _dataPool.game;
            var stage = gameData.Stages[stageId];
            var level = stage.Levels[levelId];
            var extraLevel = stage.Levels[level.ExtraLevelId];

            var playerData = _dataPool.player;
            var stageData = playerData.Stages[stageId];

            // Walks the extra level's orders until ExtraClientsIncrease customer orders have been
            // passed, so the limit also covers any non-customer orders between them. With orders
            // [Customer, Other, Customer] and an increase of 2, the index goes to 1, 2, then 3,
            // giving a limit of 3. An increase of 0 or less leaves the limit at 0.
            var extraIdxLimit = 0;
            var counter = 0;
            while (counter < stageData.AggregateInteriorStat.ExtraClientsIncrease)
            {
                if (extraLevel.Orders[extraIdxLimit].Type == OrderType.Customer)
                    counter++;

                extraIdxLimit++;
            }
            
            var levelEntity = _gameplayPool.CreateEntity();
            var levelComponent = levelEntity.CreateComponent<LevelComponent>(GameplayComponentIds.Level);
            levelComponent.Data = level;
            levelComponent.ExtraData = extraLevel;
            levelComponent.ExtraIdxLimit = extraIdxLimit;
            var extraClients = stageData.AggregateInteriorStat.ExtraClientsIncrease;
            // The extra level's time is split evenly over its customer orders only, and each extra
            // client earns one share. With Time 60, 4 customer orders and 2 extra clients, each
            // client is worth 15 and ExtraTime becomes 30.
            var orderCount = extraLevel.Orders.Count(order => order.Type == OrderType.Customer);
            var extraPossibleTimePerClient = extraLevel.Time / orderCount;
            levelComponent.ExtraTime = extraClients * extraPossibleTimePerClient;
            levelComponent.Ended = false;
            levelComponent.OrderIdx = 0;
            levelComponent.TimeElapsed = 0f;
            levelComponent.XpGained = 0;
            levelComponent.GoldGained = 0;
            levelComponent.TipGoldGained = 0f;
            levelComponent.CustomersServed = 0;
            levelComponent.CustomersLost = 0;
            levelEntity.AddComponent(GameplayComponentIds.Level, levelComponent);
        }

        public static void InitLevelDesignNodes()
        {
            var nodes = GameObject.FindObjectsOfType<LevelDesignNode>();

            // With no LevelDesignNode in the scene there is nothing to initialise.
            if (nodes == null || nodes.Length == 0)
            {
                return;
            }

            // The outer loop is the mod index, so every node receives Init(0) before any node
            // receives Init(1), up to Init(9). Null entries are skipped.
            for (var modIdx = 0; modIdx < 10; modIdx++)
            {
                for (var nodeIdx = 0; nodeIdx < nodes.Length; nodeIdx++)
                {
                    if(nodes[nodeIdx] == null)
                        continue;
                    nodes[nodeIdx].Init(modIdx);
                }
            }
        }
    }
}
