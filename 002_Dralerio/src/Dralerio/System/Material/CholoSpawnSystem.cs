/*
 * Places a fresh, empty cholo on each free Cholo spot that enters the Spot and Occupable group.
 * The cholo starts with no base, no meal and no extras. It is draggable from the table, starts in
 * the Distant drop state, and is linked to its spot. Occupied spots and other spot types are
 * skipped.
 */
using System.Collections.Generic;
using Entitas;
using Dralerio.Component.Material;
using Dralerio.LevelDesign;
using Dralerio.Utilities;

namespace Dralerio.System.Material
{
    public class CholoSpawnSystem : ISetPool, IReactiveSystem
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
                if (entity.spot.Type != Dralerio.Component.Placement.SpotType.Cholo)
                    continue;
                
                if(entity.occupable.IsOccupied)
                    continue;

                var cholo = _pool.CreateEntity();
                cholo.AddInstantiable(PrefabRepository.Instance.CholoView);
                // Base and meal start as None, which CholoPreparationSystem requires before it
                // accepts either one. Each cholo gets its own new extras set.
                cholo.AddCholo(CholoBase.None, MealType.None, new HashSet<ExtrasType>());
                cholo.AddDraggable(Dralerio.Component.Touch.DropType.Cholo,
                    Dralerio.Component.Touch.DragState.OnTable, default);
                cholo.AddDroppable(Dralerio.Component.Touch.DropState.Distant, Dralerio.Component.Touch.DropType.None, null);
                cholo.AddView(null);
                cholo.AddPlaceable(entity);
            }
        }
    }
}
