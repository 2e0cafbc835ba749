/*
 * Fills free Fries, Soup and FriedMushroom spots that enter the Spot and Occupable group with the
 * matching food entity. A food is spawned only when StatHelper reports a level above zero for it.
 * Fries get drag and drop state as well. Soup and fried mushroom get only a view, their component
 * and a spot link. Spots of other types and occupied spots are left alone.
 */
using System.Collections.Generic;
using Entitas;
using Dralerio.Component.Material;
using Dralerio.Component.Placement;
using Dralerio.Component.Touch;
using Dralerio.LevelDesign;
using Dralerio.Utilities;

namespace Dralerio.System.Material
{
    public class CompletableSpawnSystem : ISetPool, IInitializeSystem, IReactiveSystem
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

        /// <summary>
        /// Left empty; all spawning happens in Execute.
        /// </summary>
        public void Initialize()
        {
        }
        
        public void Execute(List<Entity> entities)
        {
            foreach (var entity in entities)
            {
                // The occupied check comes before the type checks, so it covers all three foods.
                if(entity.occupable.IsOccupied)
                    continue;

                if (entity.spot.Type == SpotType.Fries)
                {
                    var friesLevel = StatHelper.GetFoodLevel(Constants.Food.Fries);
                    
                    // A food level of 0 leaves the spot empty.
                    if(friesLevel == 0)
                        continue;

                    var fries = _pool.CreateEntity();
                    fries.AddInstantiable(PrefabRepository.Instance.FriesView);
                    // The fries start with their flag false and an empty sauce set.
                    // FriesPreparationSystem adds a sauce only once HasPotato is true.
                    fries.AddFries(false, new HashSet<SauceType>());
                    fries.AddDraggable(DropType.Fries, DragState.OnTable, default);
                    fries.AddDroppable(DropState.Distant, DropType.None, null);
                    fries.AddView(null);
                    fries.AddPlaceable(entity);
                }
                else if (entity.spot.Type == SpotType.Soup)
                {
                    var soupLevel = StatHelper.GetFoodLevel(Constants.Food.Soup);
                    
                    if(soupLevel == 0)
                        continue;
                    
                    var soup = _pool.CreateEntity();
                    soup.AddInstantiable(PrefabRepository.Instance.SoupView);
                    // Unlike fries, soup gets no Draggable or Droppable here.
                    soup.AddSoup(false);
                    soup.AddView(null);
                    soup.AddPlaceable(entity);
                }
                else if (entity.spot.Type == SpotType.FriedMushroom)
                {
                    var friedMushroomLevel = StatHelper.GetFoodLevel(Constants.Food.FriedMushroom);
                    if(friedMushroomLevel == 0)
                        continue;
                    
                    var friedMushroom = _pool.CreateEntity();
                    friedMushroom.AddInstantiable(PrefabRepository.Instance.FriedMushroomView);
                    // Same pattern as soup: a view, the FriedMushrom component and a spot link,
                    // but no drag state.
                    friedMushroom.AddFriedMushrom(false);
                    friedMushroom.AddView(null);
                    friedMushroom.AddPlaceable(entity);
                }
            }
        }
    }
}
