/*
 * Pays out claimed achievements: for each AchievementClaim event it marks the player's achievement
 * claimed and spawns an AddCurrency entity for each positive gem, gold or XP reward, tagged with
 * the achievement id. After the batch it saves the player once, raises a Player replacement and
 * logs analytics, then destroys the event entities so each is handled only once.
 */
using System.Collections.Generic;
using Entitas;
using Dralerio.Component.Currency;
using Dralerio.System.Wave;
using Dralerio.Utilities;

namespace Dralerio.System.Achievements
{
    public class AchievementClaimSystem : ISetPool, IReactiveSystem
    {
        private Pool _pool;

        public TriggerOnEvent trigger { get; private set; }

        public void SetPool(Pool pool)
        {
            _pool = pool;
            trigger = DataMatcher.AchievementClaim.OnEntityAdded();
        }

        public void Execute(List<Entity> entities)
        {
            foreach (var entity in entities)
            {
                var ev = entity.achievementClaim;
                var achievement = StatHelper.GetPlayerAchievement(ev.Id);
                var gameAchievement = StatHelper.GetGameAchievement(ev.Id);

                achievement.Claimed = true;

                var gems = gameAchievement.Gem;
                var gold = gameAchievement.Gold;
                var xp = gameAchievement.Xp;
                
                // Zero or negative rewards create no currency entity, so an achievement granting
                // only gold yields a single AddCurrency entity.
                if (gems > 0)
                {
                    _pool.CreateEntity().AddAddCurrency(CurrencyType.Gem, gems, CurrencySource.Achievement, ev.Id);
                }
                
                if (gold > 0)
                {
                    _pool.CreateEntity().AddAddCurrency(CurrencyType.Gold, gold, CurrencySource.Achievement, ev.Id);
                }
                
                if (xp > 0)
                {
                    _pool.CreateEntity().AddAddCurrency(CurrencyType.Xp, xp, CurrencySource.Achievement, ev.Id);
                }
            }
            
            // Saved once per batch, after every event in it has been marked claimed.
            DataSerialization.SavePlayerData(_pool.player);
            _pool.playerEntity.TriggerComponentReplacement(DataComponentIds.Player);
            AnalyticsManager.Log();
            
            foreach (Entity entity in entities)
            {
                _pool.DestroyEntity(entity);
            }
        }
    }
}
