/*
 * Pays out picked-up gold: each pick event points at a pickable-gold entity whose gold, tip and XP
 * are added to the level, after which that entity and then all event entities are destroyed.
 */
using System.Collections.Generic;
using Entitas;
using Dralerio.LevelDesign;

namespace Dralerio.System.Wave
{
	public class GoldPickSystem : ISetPool, IReactiveSystem, IReactiveExecuteSystem
	{
		private Pool _pool;

		public GoldPickSystem()
		{
		}

		public TriggerOnEvent trigger { get; private set; }

		public void SetPool(Pool pool)
		{
			_pool = pool;
			trigger = GameplayMatcher.PickGoldEvent.OnEntityAdded();
		}

		public void Execute(List<Entity> entities)
		{
			foreach (var entity in entities)
			{
				var pickedGold = entity.pickGoldEvent.Entity;
				// A target without pickable gold adds nothing; its event is still destroyed below.
				if (!pickedGold.hasPickableGold)
				{
					continue;
				}

				var level = _pool.level;
				level.GoldGained += pickedGold.pickableGold.Gold;
				level.TipGoldGained += pickedGold.pickableGold.Tip;
				level.XpGained += pickedGold.pickableGold.Xp;

				_pool.levelEntity.TriggerComponentReplacement(GameplayComponentIds.Level);

				_pool.DestroyEntity(pickedGold);
			}

			foreach (var entity in entities)
			{
				_pool.DestroyEntity(entity);
			}
		}
	}
}
