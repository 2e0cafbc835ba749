/*
 * Places a fresh, empty pizza on each free Pizza spot that enters the Spot and Occupable group.
 * The pizza is draggable from the table, starts in the Distant drop state, and is linked to its
 * spot. Occupied spots and other spot types are skipped.
 */
using System.Collections.Generic;
using Entitas;
using Dralerio.Component.Material;
using Dralerio.LevelDesign;
using Dralerio.Utilities;

namespace Dralerio.System.Material
{
    public class PizzaSpawnSystem : ISetPool, IReactiveSystem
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
                if (entity.spot.Type != Dralerio.Component.Placement.SpotType.Pizza)
                    continue;
                
                if(entity.occupable.IsOccupied)
                    continue;

                var pizza = _pool.CreateEntity();
                pizza.AddInstantiable(PrefabRepository.Instance.PizzaView);
                // Uncooked, with type None and its own new extras set. PizzaPreparationSystem
                // accepts a cooked pizza material only while the type is None, and raw extras only
                // after a type is set.
                pizza.AddPizza(false, PizzaType.None, new HashSet<ExtrasType>());
                pizza.AddDraggable(Dralerio.Component.Touch.DropType.Pizza, Dralerio.Component.Touch.DragState.OnTable,
                    default);
                pizza.AddDroppable(Dralerio.Component.Touch.DropState.Distant, Dralerio.Component.Touch.DropType.None, null);
                pizza.AddView(null);
                pizza.AddPlaceable(entity);
            }
        }
    }
}
