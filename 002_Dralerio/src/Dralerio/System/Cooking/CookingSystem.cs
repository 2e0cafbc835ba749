/*
 * Each frame advances cooking time for cookables sitting on stove spots and maps that time to a
 * Raw, Cooked or Burnt stage. Items dragged through the air, not placed, or placed on a spot
 * without a Stove are skipped. Before timing, finished items regain a Draggable so they can be
 * taken off, and items on a stove that is off stop there. A stage change creates a CookEvent
 * entity, which Cleanup destroys, so each event lives for one cycle.
 */
using Entitas;
using Dralerio.System.Wave;
using UnityEngine;

namespace Dralerio.System.Cooking
{
    using Component.Cooking;
    using Component.Material;
    using Component.Placement;
    using Component.Touch;

    //this system is for updating cooked status of the cookable & food gameobject accordingly after getting it into the store
    public class CookingSystem : ISetPool, IInitializeSystem, IExecuteSystem, ICleanupSystem
    {
        private Pool _pool;

        private Group _cookableGroup;

        public void SetPool(Pool pool)
        {
            _pool = pool;
        }

        public void Initialize()
        {
            // Built here from the pool, so SetPool must have run first.
            _cookableGroup = _pool.GetGroup(GameplayMatcher.Cookable);
        }

        public void Execute()
        {
            var levelSystemConfig = _pool.levelSystemConfig;

            foreach (var cookable in _cookableGroup.GetEntities())
            {
                //stop the cooking if this object is being dragged, by skipping it
                if (cookable.hasDraggable)
                {
                    var draggable = cookable.draggable;

                    if (draggable.State == DragState.OnAir)
                    {
                        continue;
                    }
                }

                // Only placed items can be on a stove; the Stove component on the spot is what
                // allows cooking.
                if (!cookable.hasPlaceable) continue;

                Entity placeableSpot = cookable.placeable.Spot;
                
                if (!placeableSpot.hasStove) continue;
                
                StoveComponent stove = cookable.placeable.Spot.stove;

                // Potatoes regain a Draggable only once Burnt, while meals, extras, cakes and
                // pizzas get one at Cooked or Burnt; each branch adds it only if absent, and every
                // added Draggable starts OnTable at a zero Vec2.
                if (cookable.hasMaterial && cookable.material.Type == MaterialType.Potato)
                { 
                    // cooked potato not draggable
                    if (cookable.cookable.Stage == CookingStage.Burnt && !cookable.hasDraggable)
                    {
                        cookable.AddDraggable(DropType.Potato, DragState.OnTable, new Vec2());
                    }
                }
                else if (cookable.hasMaterial
                         && (cookable.material.Type == MaterialType.Meal || cookable.material.Type == MaterialType.Extras))
                {
                    if (cookable.cookable.Stage == CookingStage.Burnt 
                        || cookable.cookable.Stage == CookingStage.Cooked)
                    {
                        // cooked meal not draggable
                        if (!cookable.hasDraggable)
                        {
                            cookable.AddDraggable(DropType.Meal, DragState.OnTable, new Vec2());
                        }
                    }
                }
                else if (cookable.hasCake || cookable.hasPizza)
                {
                    if (cookable.cookable.Stage == CookingStage.Burnt 
                        || cookable.cookable.Stage == CookingStage.Cooked)
                    {
                        // cooked meal not draggable
                        if (!cookable.hasDraggable)
                        {
                            cookable.AddDraggable(DropType.Cake, DragState.OnTable, new Vec2());
                        }
                    }
                }
             
              
                //completed cooking if this stove is not turned on.
                if (!stove.IsOn)
                {
                    // With the stove off the time is frozen, but the Draggable check above has
                    // already run, so a finished item can still be picked up.
                    continue;
                }
                
                cookable.cookable.CookedTime += Time.deltaTime;

                // When burning is disabled, time is capped at PrepTime plus float.Epsilon, keeping
                // it at or just past PrepTime so the stage below settles on Cooked, provided
                // BurnTime is positive; an item already Burnt is not capped.
                if (!levelSystemConfig.EnableBurnFood && cookable.cookable.Stage != CookingStage.Burnt)
                {
                    // don't burn food
                    cookable.cookable.CookedTime = Mathf.Min(cookable.cookable.CookedTime, stove.PrepTime + float.Epsilon);
                }

                CookingStage stage;

                // Example with PrepTime 5 and BurnTime 3: 4.9 is Raw, 5 up to just under 8 is
                // Cooked, and 8 or more is Burnt.
                if (cookable.cookable.CookedTime < stove.PrepTime)
                {
                    stage = CookingStage.Raw;
                }
                else if (cookable.cookable.CookedTime < stove.PrepTime + stove.BurnTime)
                {
                    stage = CookingStage.Cooked;
                }
                else
                {
                    stage = CookingStage.Burnt;
                }

                // Compared with the stage still stored, before ReplaceCookable below updates it,
                // so an event fires only on the frame the stage changes.
                if (stage != cookable.cookable.Stage)
                {
                    var entity = _pool.CreateEntity();
                    entity.AddCookEvent(cookable, stage);
                }

                if (cookable.hasCake)
                {
                    // A cake's or pizza's Cooked flag is true only in the Cooked stage, so burning
                    // sets it back to false; the replacement is raised only when the flag flips.
                    bool isCooked = stage == CookingStage.Cooked;
                    if (cookable.cake.Cooked != isCooked)
                    {
                        cookable.cake.Cooked = isCooked;
                        cookable.TriggerComponentReplacement(GameplayComponentIds.Cake);
                    }
                }
                else if (cookable.hasPizza)
                {
                    // only now can a pizza receive toppings
                    bool isCooked = stage == CookingStage.Cooked;
                    if (cookable.pizza.Cooked != isCooked)
                    {
                        cookable.pizza.Cooked = isCooked;
                        cookable.TriggerComponentReplacement(GameplayComponentIds.Pizza);
                    }
                }
                
                // Replaced on every frame the stove is on, storing the new time and stage even
                // when the stage is unchanged.
                cookable.ReplaceCookable(
                    stage,
                    cookable.cookable.CookedTime
                );
            }
        }

        public void Cleanup()
        {
            var tempList = _pool.GetGroup(GameplayMatcher.CookEvent).GetEntities();

            foreach (var entity in tempList)
            {
                _pool.DestroyEntity(entity);
            }
        }
    }
}
