/*
 * Places a fresh, empty cake on each free Cake spot that enters the Spot and Occupable group. The
 * cake starts with no base, no type, no dressing and no fruit. CakePreparationSystem requires
 * exactly this state before it accepts the first steps. The cake is draggable from the table,
 * starts in the Distant drop state, and is linked to its spot.
 */
using System.Collections.Generic;
using Entitas;
using Dralerio.Component.Material;
using Dralerio.LevelDesign;
using Dralerio.Utilities;

namespace Dralerio.System.Material
{
    public class CakeSpawnSystem : ISetPool, IReactiveSystem
    {
        private Pool _pool;

        public TriggerOnEvent trigger { get; private set; }

        public void SetPool(Pool pool)
        {
            _pool = pool;
            trigger = Matcher.AllOf(
                    GameplayMatcher.Spot,
                    GameplayMatcher.Occupable)
                .OnEntityAdded();
        }

        public void Execute(List<Entity> entities)
        {
            foreach (var entity in entities)
            {
                if (entity.spot.Type != Dralerio.Component.Placement.SpotType.Cake)
                    continue;
                
                if(entity.occupable.IsOccupied)
                    continue;

                var cake = _pool.CreateEntity();
                cake.AddInstantiable(PrefabRepository.Instance.CakeView);
                // Both flags start false, and type and dressing start as None. Each cake gets its
                // own new fruit set, so fruits are never shared between cakes.
                cake.AddCake(false, false, CakeType.None, DressingType.None, new HashSet<FruitType>());
                cake.AddDraggable(Dralerio.Component.Touch.DropType.Cake, Dralerio.Component.Touch.DragState.OnTable, default);
                // Starts Distant, with no drop type and no target.
                cake.AddDroppable(Dralerio.Component.Touch.DropState.Distant, Dralerio.Component.Touch.DropType.None, null);
                cake.AddView(null);
                cake.AddPlaceable(entity);
            }
        }
    }
}
