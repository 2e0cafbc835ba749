/*
 * Turns task claims into rewards: for each claim entity it marks the player's task as claimed,
 * reads the task's gem, gold and xp values, and creates one add-currency entity per positive
 * amount, tagged with the stage and task ids. After the whole batch it saves player data once,
 * triggers a player component replacement and logs analytics, then destroys the claim entities.
 */
using System.Collections.Generic;
using Entitas;
using Dralerio.Component.Currency;
using Dralerio.Event.Task;
using Dralerio.System.Wave;
using Dralerio.Utilities;

namespace Dralerio.System.Task
{
    public class TaskClaimSystem : ISetPool, IReactiveSystem
    {
        private Entitas.Pool _pool;

        public TriggerOnEvent trigger { get; private set; }

        public TaskClaimSystem()
        {
        }

        public void SetPool(Entitas.Pool pool)
        {
            _pool = pool;
            trigger = DataMatcher.TaskClaim.OnEntityAdded();
        }

        public void Execute(List<Entity> entities)
        {
            foreach (var entity in entities)
            {
                TaskClaim claim = entity.taskClaim;
                Dralerio.Component.PlayerData.Task playerTask = StatHelper.GetPlayerTask(claim.StageId, claim.Id);
                Dralerio.Component.GameData.Task gameTask = StatHelper.GetGameTask(claim.StageId, claim.Id);
                // The claimed flag reaches storage only through the single save after the loop.
                playerTask.Claimed = true;
                int gem = gameTask.Gem;
                int gold = gameTask.Gold;
                int xp = gameTask.Xp;
                // Non-positive amounts create nothing; a task with 5 gem, 0 gold and 20 xp in
                // stage 3, task 7 yields two currency entities, both keyed "3.7".
                if (gem > 0)
                {
                    _pool.CreateEntity().AddAddCurrency(CurrencyType.Gem, gem, CurrencySource.Task, string.Format("{0}.{1}", claim.StageId, claim.Id));
                }
                if (gold > 0)
                {
                    _pool.CreateEntity().AddAddCurrency(CurrencyType.Gold, gold, CurrencySource.Task, string.Format("{0}.{1}", claim.StageId, claim.Id));
                }
                if (xp > 0)
                {
                    _pool.CreateEntity().AddAddCurrency(CurrencyType.Xp, xp, CurrencySource.Task, string.Format("{0}.{1}", claim.StageId, claim.Id));
                }
            }
            DataSerialization.SavePlayerData(_pool.player);
            _pool.playerEntity.TriggerComponentReplacement(DataComponentIds.Player);
            AnalyticsManager.Log(false);
            foreach (var entity in entities)
            {
                _pool.DestroyEntity(entity);
            }
        }
    }
}
