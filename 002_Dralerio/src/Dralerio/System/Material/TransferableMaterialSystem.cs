/*
 * Each frame, hands finished completer materials over to their serving entities. A cooked potato
 * fills the lowest-Id fries holder that has no potato yet, and is then consumed. A cholo-base,
 * soup or fried-mushroom pot is drained one portion at a time into bread spots, soup bowls or
 * mushroom dishes. A completer is skipped while it is uncooked, empty or being dragged. Consumed
 * potatoes are held in a list and destroyed in Cleanup, after Execute has finished going through
 * the group.
 */
using Entitas;
using System.Collections.Generic;
using System.Linq;

using Dralerio.Utilities;
using Dralerio.LevelDesign;
using Dralerio.Component.Cooking;
using Dralerio.Component.Material;
using Dralerio.Component.Touch;
using Dralerio.Component.Placement;
using Dralerio.System.Wave;

using UnityEngine;

namespace Dralerio.System.Material
{
    public class TransferableMaterialSystem : ISetPool, IInitializeSystem, IExecuteSystem, ICleanupSystem
    {
        private Pool _pool;

        public void SetPool(Pool pool) {
            _pool = pool;
        }

        private Group _completersGroup;

        private Group _friesGroup;
        private Group _soupGroup;
        private Group _friedMushroomGroup;

        /// <summary>
        /// Holds completers consumed this frame. They are destroyed in Cleanup rather than inside
        /// the loop, and the list starts with room for four.
        /// </summary>
        private List<Entity> _usedEntities;

        public void Initialize() {
            // Completers are Material entities marked as Completer, such as the potatoes
            // SpawnMaterialSystem creates.
            _completersGroup = _pool.GetGroup(Matcher.AllOf(GameplayMatcher.Material, GameplayMatcher.Completer));

            _friesGroup = _pool.GetGroup(GameplayMatcher.Fries);
            _soupGroup  = _pool.GetGroup(GameplayMatcher.Soup);
            _friedMushroomGroup  = _pool.GetGroup(GameplayMatcher.FriedMushrom);

            _usedEntities = new List<Entity>(4);
        }

        public void Execute()
        {
            foreach (Entity completer in _completersGroup.GetEntities())
            {
                // A completer is handled only when it is cooked (or has no Cookable), its pot is
                // not empty (or it has no pot), and it is resting on the table rather than being
                // dragged.
                if (completer.hasCookable && completer.cookable.Stage != CookingStage.Cooked) continue;
                if (completer.hasPot && completer.pot.Remaining == 0) continue;
                if (completer.hasDraggable && completer.draggable.State != DragState.OnTable) continue;
                
                if (completer.material.Type == MaterialType.Potato)
                {
                    // Fries holders are ordered by spot Id, and the first one without a potato is
                    // chosen. With none free, the potato stays for a later frame.
                    Entity friedPotato = _friesGroup.GetEntities()
                                                   .OrderBy(fries => fries.placeable.Spot.spot.Id)
                                                   .FirstOrDefault(fries => !fries.fries.HasPotato);
                    if (friedPotato == null) continue;

                    // The potato is consumed only when a holder accepted it.
                    _usedEntities.Add(completer);

                    friedPotato.fries.HasPotato = true;
                    friedPotato.TriggerComponentReplacement(GameplayComponentIds.Fries);
                }
                else if (completer.material.Type == MaterialType.CholoBase)
                {
                    // This loop empties the whole pot in one frame. Each turn removes a portion
                    // even when no free NoonDooni spot is found, and then no bread is created for
                    // it. For example, Remaining 3 with one free spot gives one bread and an empty
                    // pot.
                    while (completer.pot.Remaining > 0)
                    {
                        Entity breadSpot = _pool.GetFreeSpot(SpotType.NoonDooni);
                        if (breadSpot != null)
                        {
                            // Each portion becomes a draggable cooked-bread entity that carries
                            // the pot's material type and is placed on the free spot.
                            _pool.CreateEntity()
                                 .AddMaterial(completer.material.Type, completer.material.ExactType)
                                 .AddDraggable(DropType.None, DragState.OnTable, default(Vec2))
                                 .AddPlaceable(breadSpot)
                                 .AddInstantiable(PrefabRepository.Instance.CookedBreadView)
                                 .AddView(null);
                        }

                        completer.pot.Remaining -= 1;
                        completer.TriggerComponentReplacement(GameplayComponentIds.Pot);

                    }
                }
                else if (completer.material.Type == MaterialType.Soup)
                {
                    // Soup works the same way: each portion fills the lowest-Id empty bowl if
                    // there is one, and the pot loses a portion either way.
                    while (completer.pot.Remaining > 0)
                    {
                        Entity soup = _soupGroup.GetEntities()
                                                .OrderBy(entity => entity.placeable.Spot.spot.Id)
                                                .FirstOrDefault(soupEntity => !soupEntity.soup.HasSoup);
                        if (soup != null)
                        {
                            soup.soup.HasSoup = true;
                            soup.TriggerComponentReplacement(GameplayComponentIds.Soup);

                            // A filled bowl becomes draggable and is given DropType.Fries.
                            soup.AddDraggable(DropType.Fries, DragState.OnTable, default(Vec2));
                        }
                    
                        completer.pot.Remaining -= 1;
                        completer.TriggerComponentReplacement(GameplayComponentIds.Pot);
                    }
                }
                else if (completer.material.Type == MaterialType.FriedMushroom)
                {
                    // Fried mushrooms follow the same per-portion pattern as soup, using the
                    // mushroom dishes.
                    while (completer.pot.Remaining > 0)
                    {
                        Entity mushroom = _friedMushroomGroup.GetEntities()
                                                .OrderBy(entity => entity.placeable.Spot.spot.Id)
                                                .FirstOrDefault(mushroomEntity => !mushroomEntity.friedMushrom.HasMushroom);
                        if (mushroom != null)
                        {
                            mushroom.friedMushrom.HasMushroom = true;
                            mushroom.TriggerComponentReplacement(GameplayComponentIds.FriedMushrom);

                            mushroom.AddDraggable(DropType.Fries, DragState.OnTable, default(Vec2));
                        }
                    
                        completer.pot.Remaining -= 1;
                        completer.TriggerComponentReplacement(GameplayComponentIds.Pot);
                    }
                }
            }
        }

        public void Cleanup()
        {
            // Consumed potatoes are destroyed here and the list is cleared, so each frame starts
            // empty.
            foreach (Entity usedEntity in _usedEntities)
            {
                _pool.DestroyEntity(usedEntity);
            }
            _usedEntities.Clear();
        }
    }
}
