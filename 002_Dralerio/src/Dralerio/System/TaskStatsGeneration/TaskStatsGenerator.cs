/*
 * Updates the current stage's task statistics from many stat generators through one combined
 * group. SetPool builds an AnyOf group from every generator's matcher, and Initialize and TearDown
 * attach and detach the handler, so SetPool must run first. When an entity enters the group, each
 * generator whose own matcher it satisfies updates TaskStats by reference, and player data is
 * saved and the player component replacement triggered only if one of them reported a change.
 */
using System;
using System.Linq;
using Entitas;
using Dralerio.Component.PlayerData;
using Dralerio.System.TaskStatsGeneration.StatGenerators;
using Dralerio.System.Wave;
using Dralerio.Utilities;

namespace Dralerio.System.TaskStatsGeneration
{
    public class TaskStatsGenerator : ISetPool, IInitializeSystem, ITearDownSystem
    {
        private Entitas.Pool _pool;
        private Group _aggregatedGroup;
        private ITaskStatGenerator[] _statGenerators;

        public TaskStatsGenerator(ITaskStatGenerator[] statGenerators)
        {
            // Copies the array so later edits to the caller's array leave this system's generators
            // unchanged.
            _statGenerators = new ITaskStatGenerator[statGenerators.Length];
            Array.Copy(statGenerators, _statGenerators, statGenerators.Length);
        }

        public void SetPool(Entitas.Pool pool)
        {
            _pool = pool;
            var anyOfMatcher = Matcher.AnyOf(_statGenerators.Select(generator => generator.Matcher).ToArray());
            _aggregatedGroup = _pool.GetGroup(anyOfMatcher);
        }

        public void Initialize()
        {
            _aggregatedGroup.OnEntityAdded += AggregatedGroupOnOnEntityAdded;
        }

        public void TearDown()
        {
            _aggregatedGroup.OnEntityAdded -= AggregatedGroupOnOnEntityAdded;
        }

        private void AggregatedGroupOnOnEntityAdded(Group group, Entity entity, int index, IComponent component)
        {
            var playerEntity = Pools.sharedInstance.data.playerEntity;
            var player = playerEntity.player;
            var playerStage = StatHelper.GetPlayerStageData();
            var dirty = false;
            foreach (var generator in _statGenerators)
            {
                if (!generator.Matcher.Matches(entity))
                {
                    continue;
                }
                // An entity can match several generators; all of them run, and one true result is
                // enough to make dirty true.
                var updated = generator.OnMatchedEntityChanged(entity, ref playerStage.TaskStats);
                dirty |= updated;
            }
            if (dirty)
            {
                DataSerialization.SavePlayerData(player);
                playerEntity.TriggerComponentReplacement(DataComponentIds.Player);
            }
        }
    }
}
