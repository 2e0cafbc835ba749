/*
 * Runs the life cycle of kitchen materials. Spawn events create ingredient entities on free spots,
 * or fill the lowest-index empty cake or pizza holder. Pots regain portions over time or are
 * refilled all at once. Discarded food is destroyed and its price is taken from the level's gold.
 * Cooked meals are moved into warmers. The reactive systems read event entities and destroy every
 * one of them after the whole batch is handled. The per-frame systems advance their timers with
 * Time.deltaTime and make a pot draggable only while it has something left.
 */
using Entitas;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Dralerio.Utilities;
using Dralerio.LevelDesign;
using Dralerio.Component.Placement;
using Dralerio.Component.Material;
using Dralerio.Component.Touch;
using Dralerio.Component.Cooking;
using Dralerio.System.Wave;

namespace Dralerio.System.Material
{
    /// <summary>
    /// Turns each spawn-material event into either a filled holder or a new placed entity.
    /// </summary>
    public class SpawnMaterialSystem : ISetPool, IReactiveSystem, IReactiveExecuteSystem
    {
        private Pool _pool;
        private Group _cakesGroup;
        private Group _pizzasGroup;

        public TriggerOnEvent trigger { get; private set; }

        //==================================SETUP===============================
        public void SetPool(Pool pool)
        {
            _pool = pool;

            // The trigger and both groups are set here, so SetPool has to run before the first
            // Execute.
            trigger = GameplayMatcher.SpawnMaterialEvent.OnEntityAdded();

            _cakesGroup = _pool.GetGroup(Matcher.AllOf
            (
                GameplayMatcher.Cake,
                GameplayMatcher.View,
                GameplayMatcher.Placeable
            ));

            _pizzasGroup = _pool.GetGroup(Matcher.AllOf
            (
                GameplayMatcher.Pizza,
                GameplayMatcher.View,
                GameplayMatcher.Placeable
            ));

        }

        //=================================OPERATION=============================
        public void Execute(List<Entity> entities)
        {
            foreach (Entity entity in entities)
            {
                Dralerio.Event.Material.SpawnMaterialEvent spawnMaterialEvent = entity.spawnMaterialEvent;
                // Cake and pizza materials create no entity. They set the type of an existing
                // empty holder that is placed and has a view.
                if (spawnMaterialEvent.Material.Type == MaterialType.CakeGhaleb) {
                    Entity[] cakeEntities = _cakesGroup.GetEntities();
                    // When no empty holder exists, the event is dropped, though it is still
                    // destroyed in the final loop.
                    if (!cakeEntities.Any<Entity>(cakeEntity => cakeEntity.cake.Type == CakeType.None)) {
                        continue;
                    }

                    // Empty holders are ordered by spot Index, so filling goes from the lowest
                    // index upward.
                    Entity emptyCake = _cakesGroup.GetEntities()
                        .Where(cakeEntity => cakeEntity.cake.Type == CakeType.None)
                        .OrderBy(cakeEntity => cakeEntity.placeable.Spot.spot.Index)
                        .First();

                    // ExactType is cast to the holder's enum. The field is changed in place, so
                    // the replacement call is what lets groups and reactive systems see the new
                    // type.
                    emptyCake.cake.Type = (CakeType)spawnMaterialEvent.Material.ExactType;
                    emptyCake.TriggerComponentReplacement(GameplayComponentIds.Cake);

                    continue;
                }
                if (spawnMaterialEvent.Material.Type == MaterialType.PizzaBread) {
                    Entity[] pizzaEntities = _pizzasGroup.GetEntities();
                    if (!pizzaEntities.Any<Entity>(pizzaEntity => pizzaEntity.pizza.Type == PizzaType.None)) {
                        continue;
                    }

                    Entity emptyPizza = _pizzasGroup.GetEntities()
                        .Where(pizzaEntity => pizzaEntity.pizza.Type == PizzaType.None)
                        .OrderBy(pizzaEntity => pizzaEntity.placeable.Spot.spot.Index)
                        .First();

                    emptyPizza.pizza.Type = (PizzaType)spawnMaterialEvent.Material.ExactType;
                    emptyPizza.TriggerComponentReplacement(GameplayComponentIds.Pizza);

                    continue;
                }

                // Every other material needs a free spot of the event's SpotType. With none free,
                // nothing is created.
                Entity spotEntity = _pool.GetFreeSpot(spawnMaterialEvent.SpotType);
                if (spotEntity == null) { continue; }

                Entity newEntity = _pool.CreateEntity();

                if (spawnMaterialEvent.Material.Type == MaterialType.Meal) {
                    MealType foodType = (MealType)spawnMaterialEvent.Material.ExactType;
                    // Koobideh, Jooj and Barg use the kabab view, and all other meals use the
                    // generic meal view.
                    GameObject mealViewPrefab = foodType == MealType.Koobideh || foodType == MealType.Jooj || foodType == MealType.Barg ?
                                                PrefabRepository.Instance.MealKababView : PrefabRepository.Instance.MealView;

                    newEntity.AddInstantiable(mealViewPrefab);
                    newEntity.AddCookable(CookingStage.Raw, 0);
                    newEntity.AddMaterial(spawnMaterialEvent.Material.Type, spawnMaterialEvent.Material.ExactType);
                    
                } else if (spawnMaterialEvent.Material.Type == MaterialType.Extras) {
                    newEntity.AddInstantiable(PrefabRepository.Instance.CookingExtrasView);
                    newEntity.AddCookable(CookingStage.Raw, 0);
                    newEntity.AddMaterial(spawnMaterialEvent.Material.Type, spawnMaterialEvent.Material.ExactType);
                    
                } else if (spawnMaterialEvent.Material.Type == MaterialType.Potato) {
                    newEntity.AddInstantiable(PrefabRepository.Instance.PotatoView);
                    newEntity.AddCookable(CookingStage.Raw, 0);
                    newEntity.AddMaterial(spawnMaterialEvent.Material.Type, spawnMaterialEvent.Material.ExactType);
                    // Marking potatoes as completers lets TransferableMaterialSystem move them
                    // into fries holders once they are cooked.
                    newEntity.isCompleter = true;

                } else if (spawnMaterialEvent.Material.Type == MaterialType.Bread) {
                    // Bread becomes an empty sandwich with no fillings. It carries no Material
                    // component and is both draggable and a drop target.
                    newEntity.AddInstantiable(PrefabRepository.Instance.SandwichView);
                    newEntity.AddSandwich(MealType.None,
                                          SauceType.None,
                                          new HashSet<ExtrasType>());
                    newEntity.AddDraggable(DropType.Sandwich, DragState.OnTable, default(Vec2));
                    newEntity.AddDroppable(DropState.Distant, DropType.None, null);
                }

                // The view starts as null and the entity is placed on the found spot. A material
                // type that matches none of the branches above still gets just these two
                // components.
                newEntity.AddView(null);
                newEntity.AddPlaceable(spotEntity);

            }

            // Events are destroyed in a separate pass after all of them are handled, including the
            // ones that were skipped.
            foreach (Entity entity in entities)
            {
                _pool.DestroyEntity(entity);
            }
        }
    }

    public class RegenerateSystem : ISetPool, IInitializeSystem, IExecuteSystem
    {
        private Pool _pool;
        private Group _regenabelsGroup;

        public void SetPool(Pool pool) {
            _pool = pool;
        }

        //=================================OPERATION=============================
        public void Initialize()
        {
            // The group is built in Initialize, so SetPool must come first.
            _regenabelsGroup = _pool.GetGroup(Matcher.AllOf(GameplayMatcher.Regenator, GameplayMatcher.Pot));
        }

        //=================================OPERATION=============================
        public void Execute()
        {
            Dralerio.Component.Wave.LevelSystemConfigComponent levelConfig = _pool.levelSystemConfig;
            // The level config turns regeneration on or off for all pots at once.
            if (!levelConfig.EnableRegenerators) { return; }

            foreach (Entity potEntity in _regenabelsGroup.GetEntities())
            {
                // A pot can be dragged only while it has at least one portion left.
                if (potEntity.pot.Remaining > 0 && !potEntity.hasDraggable) {
                    potEntity.AddDraggable(DropType.Pot, DragState.OnTable, default(Vec2));
                } else if (potEntity.pot.Remaining == 0 && potEntity.hasDraggable) {
                    potEntity.RemoveDraggable();
                }

                // Full pots do not gather elapsed time, so the timer starts fresh once a portion
                // is taken.
                if (potEntity.pot.Remaining >= potEntity.pot.Capacity) continue;

                potEntity.regenator.RegenElapsed += Time.deltaTime;
                // One portion is added per period, and any time over the period is dropped. For
                // example, with a duration of 2 and frames of 0.9: 0.9, 1.8, then 2.7 > 2 adds one
                // portion and resets the timer to 0.
                if (potEntity.regenator.RegenElapsed > potEntity.regenator.RegenDuration) {
                    potEntity.regenator.RegenElapsed = 0;
                    potEntity.pot.Remaining++;

                    potEntity.TriggerComponentReplacement(GameplayComponentIds.Regenator);
                    potEntity.TriggerComponentReplacement(GameplayComponentIds.Pot);
                }
            }
        }
    }

    public class FillSystem : ISetPool, IInitializeSystem, IExecuteSystem
    {
        private Pool _pool;
        private Group _fillablesGroup;

        public void SetPool(Pool pool)
        {
            _pool = pool;
        }

        //=================================OPERATION=============================
        public void Initialize()
        {
            _fillablesGroup = _pool.GetGroup(Matcher.AllOf
            (
                GameplayMatcher.Filler,
                GameplayMatcher.Pot
            ));
        }

        //=================================OPERATION=============================
        public void Execute()
        {
            foreach (Entity fillable in _fillablesGroup.GetEntities())
            {
                if (fillable.pot.Remaining > 0 && !fillable.hasDraggable) {
                    fillable.AddDraggable(DropType.Pot, DragState.OnTable, default(Vec2));
                } else if (fillable.pot.Remaining == 0 && fillable.hasDraggable) {
                    fillable.RemoveDraggable();
                }

                // Refilling happens only while the filler is enabled. It turns itself off once the
                // pot is full or a refill completes, so each enable gives at most one refill.
                if (!fillable.filler.Enabled) continue;

                // A pot that is already full needs no refill, so the filler is switched off
                // without waiting.
                if (fillable.pot.Remaining >= fillable.pot.Capacity) {
                    fillable.filler.Enabled = false;
                    fillable.TriggerComponentReplacement(GameplayComponentIds.Filler);

                    continue;
                }
                fillable.filler.RegenElapsed += Time.deltaTime;
                // When the period passes, the pot jumps straight to Capacity rather than rising
                // one portion at a time.
                if (fillable.filler.RegenElapsed > fillable.filler.RegenDuration) {
                    fillable.filler.RegenElapsed = 0;
                    fillable.filler.Enabled = false;
                    
                    fillable.pot.Remaining = fillable.pot.Capacity;
                    fillable.TriggerComponentReplacement(GameplayComponentIds.Filler);
                    fillable.TriggerComponentReplacement(GameplayComponentIds.Pot);
                }
            }
        }
    }

    /// <summary>
    /// Removes the entity named by each destroy-material event and takes its price from the level's
    /// gold.
    /// </summary>
    public class MaterialDestroySystem : ISetPool, IReactiveSystem, IReactiveExecuteSystem
    {
        private Pool _pool;

        public TriggerOnEvent trigger { get; private set; }

        //==================================SETUP===============================
        public void SetPool(Pool pool) {
            _pool = pool;
            trigger = GameplayMatcher.DestroyMaterialEvent.OnEntityAdded();
        }

        //=================================OPERATION=============================
        public void Execute(List<Entity> entities) {

            foreach (Entity entity in entities) {
                Entity destroyMaterialEntity = entity.destroyMaterialEvent.Entity;
                int materialPrice = 0;

                if (destroyMaterialEntity.hasMaterial) {
                    // Extras count only while they still carry Cookable. Other Material types
                    // apart from Meal and Potato are skipped, and the target entity is left in
                    // place.
                    bool touchExtra = destroyMaterialEntity.material.Type == MaterialType.Extras && destroyMaterialEntity.hasCookable;
                    if (destroyMaterialEntity.material.Type != MaterialType.Meal &&
                        destroyMaterialEntity.material.Type != MaterialType.Potato  &&
                        !touchExtra) {
                        continue;
                    }

                    // The price comes from whichever food component the target has, checked in
                    // this order: Material, Sandwich, Cholo, Cake, Pizza, Fries.
                    materialPrice = destroyMaterialEntity.material.ComputePrice();

                } else if (destroyMaterialEntity.hasSandwich) {
                    materialPrice = destroyMaterialEntity.sandwich.ComputePrice();

                } else if (destroyMaterialEntity.hasCholo) {
                    materialPrice = destroyMaterialEntity.cholo.ComputePrice();

                } else if (destroyMaterialEntity.hasCake) {
                    materialPrice = destroyMaterialEntity.cake.ComputePrice();

                } else if (destroyMaterialEntity.hasPizza) {
                    materialPrice = destroyMaterialEntity.pizza.ComputePrice();

                } else if (destroyMaterialEntity.hasFries) {
                    materialPrice = destroyMaterialEntity.fries.ComputePrice();

                } else {
                    // Targets with none of these components are neither destroyed nor charged.
                    continue;
                }

                // The target is destroyed before the price check, so items with a price of zero
                // are still removed.
                _pool.DestroyEntity(entity.destroyMaterialEvent.Entity);

                if (materialPrice <= 0) continue;

                // The price is taken from gold. If gold plus the integer part of tip gold drops
                // below zero, both are set to zero. For example, gold 3, tip 2 and price 10 give
                // gold -7 and a sum of -5, so both become 0.
                _pool.level.GoldGained -= materialPrice;
                if (_pool.level.GoldGained + (int)_pool.level.TipGoldGained < 0) {
                    _pool.level.GoldGained = 0;
                    _pool.level.TipGoldGained = 0;
                }

                // The level component was changed in place, so this replacement tells observers of
                // Level about the change.
                _pool.levelEntity.TriggerComponentReplacement(GameplayComponentIds.Level);
            }


            foreach (Entity entity in entities) {
                _pool.DestroyEntity(entity);
            }
        }
    }

    public class WarmerPlacementSystem : ISetPool, IReactiveSystem, IReactiveExecuteSystem
    {
        private Pool _pool;

        public TriggerOnEvent trigger { get; private set; }

        //==================================SETUP===============================
        public void SetPool(Pool pool) {
            _pool = pool;
            trigger = GameplayMatcher.PlaceInWarmerEvent.OnEntityAdded();
        }

        //=================================OPERATION=============================
        public void Execute(List<Entity> entities) {
            
            foreach (Entity entity in entities) {
                Entity warmer = entity.placeInWarmerEvent.Warmer;

                // A warmer that is already occupied takes nothing.
                if (warmer.occupable.IsOccupied) continue;

                Entity meal = entity.placeInWarmerEvent.WarmableEntity;

                // Only Meal materials can be warmed.
                if (!meal.hasMaterial || meal.material.Type != MaterialType.Meal) continue;

                if (meal.placeable.Spot == warmer) continue;

                // A meal that still carries Cookable must be Cooked, and that component is then
                // removed. A meal without Cookable passes straight through.
                if (meal.hasCookable) {
                    if (meal.cookable.Stage != CookingStage.Cooked) continue;

                    meal.RemoveCookable();
                }

                meal.isWarmable = true;
                // Replacing Placeable moves the meal. PlacementSystem's handlers then free the old
                // spot and mark the warmer as occupied.
                meal.ReplacePlaceable(warmer);
            }

            foreach (Entity entity in entities) {
                _pool.DestroyEntity(entity);
            }
        }
    }
}
