/*
 * Routes entity additions to achievement stat generators and saves the player when any of them
 * changes the stats. The constructor copies the generator array, SetPool builds one group that
 * matches any generator's matcher, and Initialize and TearDown add and remove the group listener,
 * so SetPool must run before Initialize. Each added entity is offered to every generator whose own
 * matcher accepts it.
 */
using System;
using System.Linq;
using Entitas;
using Dralerio.Component.PlayerData;
using Dralerio.System.AchievementStatsGeneration.StatGenerators;
using Dralerio.System.Wave;
using Dralerio.Utilities;
using UnityEngine;

namespace Dralerio.System.AchievementStatsGeneration
{
    public class AchievementStatsGenerator : ISetPool, IInitializeSystem, ITearDownSystem
    {
        private Pool _pool;
        private Group _aggregatedGroup;
        private IAchievementStatGenerator[] _statGenerators;

        public AchievementStatsGenerator(IAchievementStatGenerator[] statGenerators)
        {
            // Copied so later changes to the caller's array do not alter the generator set.
            _statGenerators = new IAchievementStatGenerator[statGenerators.Length];
            Array.Copy(statGenerators, _statGenerators, statGenerators.Length);
        }

        public void SetPool(Pool pool)
        {
            _pool = pool;
            _aggregatedGroup = _pool.GetGroup(Matcher.AnyOf(_statGenerators
                .Select(generator => generator.Matcher).ToArray()));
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
            Component.PlayerData.Player player = playerEntity.player;
            var hasChanged = false;

            foreach (IAchievementStatGenerator generator in _statGenerators)
            {
                if (generator.Matcher.Matches(entity))
                {
                    // Stats is passed by ref, so a generator may change it in place or replace it
                    // on the player.
                    bool hasChangedStat = generator.OnMatchedEntityChanged(entity, ref player.Stats);
                    // The non-short-circuit |= lets every matching generator run even after one
                    // has reported a change.
                    hasChanged |= hasChangedStat;
                }
            }

            if (hasChanged)
            {
                // One save and one Player replacement per added entity, however many generators
                // changed the stats.
                DataSerialization.SavePlayerData(player);
                playerEntity.TriggerComponentReplacement(DataComponentIds.Player);
            }
        }
    }
}
