/*
 * Drives the sandwich tutorial level by watching gameplay entity groups and turning entity
 * additions into named tutorial events, while tutorial step changes adjust the level system
 * config. Init fetches the player and game data, then builds and registers the groups.
 * OnOnEntityAdded handles each added entity in the first branch whose group contains it and sends
 * an event such as CustomerDralerioArrived or DraggedCola. OnTutorialEvent switches level features
 * off and on again by step index, shifting later steps when the new tutorial is active. On the
 * final step it restores the defaults and destroys this component.
 */
using System;
using System.Linq;

using UnityEngine;

using Entitas;
using DG.Tweening;

using Dralerio.Component.Material;
using Dralerio.Component.Material.Compound;
using Dralerio.Component.Wave;
using Dralerio.Component.Cooking;
using Dralerio.Component.Touch;


using Dralerio.Event.Material;
using Dralerio.Event.Cooking;
using Dralerio.Event.Touch;
using Dralerio.System.Wave;

namespace Dralerio.Tutorial
{
    public class TutorialSandwich : TutorialBase
    {
        #region Native

        // Group filters
        Group _visibleOrdersGroup;

        Group _cookeEventGroup;
        Group _spawnMaterialGroup;
        Group _completeSandwichgGroup;
        Group _orderSatisfiedGroup;
        Group _pickableGoldGroup;
        Group _pickGoldGroup;
        Group _regenableMaterialPotGroup;
        Group _cookableGroup;

        Group _dragEventGroup;
        Group _dropEventGroup;

        /// <summary>
        /// Set once the first cookable with CookedTime above 1 has been lengthened, so the
        /// new-tutorial cooking delay is applied only once per component.
        /// </summary>
        bool replacedDralerio;

        /// <summary>
        /// Sends the enum member's name, so these events share one string space with the composed
        /// drag and drop names.
        /// </summary>
        void SendGameEvent(SandwichTutorialEvent tutorialEvent)
        {
            SendGameEvent(tutorialEvent.ToString());
        }

        #endregion

        #region Controller Methods

        Dralerio.Component.PlayerData.Player player;
        Dralerio.Component.GameData.GameComponent game;

        // Any custom initialization here
        protected override void Init()
        {
            player = Pools.sharedInstance.data.player;
            game = Pools.sharedInstance.data.game;

            // Grouping visible orders by using an stand-alone filter
            _visibleOrdersGroup = GamePool.GetGroup(Matcher.AllOf
            (
                GameplayMatcher.Order,
                GameplayMatcher.View
            ));

            _cookeEventGroup = GamePool.GetGroup(GameplayMatcher.CookEvent);
            _spawnMaterialGroup = GamePool.GetGroup(GameplayMatcher.SpawnMaterialEvent);
            _completeSandwichgGroup = GamePool.GetGroup(GameplayMatcher.CompleteSandwichEvent);
            _orderSatisfiedGroup = GamePool.GetGroup(GameplayMatcher.OrderSatisfiedEvent);
            _pickableGoldGroup = GamePool.GetGroup(GameplayMatcher.PickableGold);
            _pickGoldGroup = GamePool.GetGroup(GameplayMatcher.PickGoldEvent);

            // Matches only entities that are a regenerator, a material and a pot at once; the step
            // that enables regenerators iterates this group.
            _regenableMaterialPotGroup = GamePool.GetGroup(Matcher.AllOf(
                GameplayMatcher.Regenator,
                GameplayMatcher.Material,
                GameplayMatcher.Pot
            ));

            _cookableGroup = GamePool.GetGroup(GameplayMatcher.Cookable);

            _dragEventGroup = GamePool.GetGroup(GameplayMatcher.DragEvent);
            _dropEventGroup = GamePool.GetGroup(GameplayMatcher.DropEvent);

            // Every group is registered with the base class, and OnOnEntityAdded then tells them
            // apart with ContainsEntity.
            RegisterGroup(_visibleOrdersGroup);
            RegisterGroup(_cookeEventGroup);
            RegisterGroup(_spawnMaterialGroup);
            RegisterGroup(_completeSandwichgGroup);
            RegisterGroup(_orderSatisfiedGroup);
            RegisterGroup(_pickableGoldGroup);
            RegisterGroup(_pickGoldGroup);
            RegisterGroup(_regenableMaterialPotGroup);
            RegisterGroup(_cookableGroup);

            RegisterGroup(_dragEventGroup);
            RegisterGroup(_dropEventGroup);
        }

        protected override void OnTutorialEvent(TutorialEventData tutorialEventData)
        {
            // StepIndex selects the branch. Only the listed steps change the config, but the
            // config entity is replaced after every step.
            int index = tutorialEventData.StepIndex;

            var levelConfig = GamePool.levelSystemConfig;

            

            if (index == 0)
            {
                // Disabling all externals for tutorial level
                levelConfig.StaticFirstCustomerSpot = 1;

                // Step 0 turns off burning, regenerators, order timers and input while customers
                // and level time still advance. Step 1 then stops the advance and step 2 turns
                // input back on.
                levelConfig.EnableBurnFood = false;
                levelConfig.EnableRegenerators = false;
                levelConfig.EnableOrderTimeElapse = false;
                levelConfig.EnableCustomerAdvance = true;
                levelConfig.EnableLevelTimeAdvance = true;
                levelConfig.EnableInputProcessing = false;
            }
            else if (index == 1)
            {
                levelConfig.EnableCustomerAdvance = false;
                levelConfig.EnableLevelTimeAdvance = false;
            }
            else if (index == 2)
            {
                levelConfig.EnableInputProcessing = true;
            }
            else if (index == 9 + (Kernel.Instance.applyNewTutorial ? 2 : 0))
            {
                // With the new tutorial these step numbers move up by two, so 9, 10 and 11 become
                // 11, 12 and 13. In that run, steps 9 and 10 match none of these branches.
                levelConfig.EnableCustomerAdvance = true;
                levelConfig.EnableLevelTimeAdvance = true;
            }
            else if (index == 10 + (Kernel.Instance.applyNewTutorial ? 2 : 0))
            {
                levelConfig.EnableCustomerAdvance = false;
                levelConfig.EnableLevelTimeAdvance = false;
            }
            else if (index == 11 + (Kernel.Instance.applyNewTutorial ? 2 : 0))
            {
                levelConfig.EnableRegenerators = true;
                // For a level-0 player in the new tutorial, an empty drink pot gets 7 added to its
                // RegenElapsed, and the replacement is triggered so reactive systems see the
                // change. Other regenerators are left as they are.
                var regenators = _regenableMaterialPotGroup.GetEntities();

                foreach (var regenator in regenators)
                {
                    if (Kernel.Instance.applyNewTutorial && regenator.pot.Remaining == 0 && regenator.material.Type == MaterialType.Drink &&
                        player.Level == 0)
                    {
                        regenator.regenator.RegenElapsed += 7;
                        regenator.TriggerComponentReplacement(GameplayComponentIds.Regenator);
                    }
                }
            }
            else if (index == 13 + (Kernel.Instance.applyNewTutorial ? 3 : 0))
            {
                // Restore default game config
                levelConfig.StaticFirstCustomerSpot = -1;

                levelConfig.EnableCustomerAdvance = true;
                levelConfig.EnableLevelTimeAdvance = true;

                levelConfig.EnableBurnFood = true;
                levelConfig.EnableOrderTimeElapse = true;

                // The final step is 13, or 16 with the new tutorial. Input and regenerators keep
                // the enabled state set in steps 2 and 11.
                UnityEngine.Object.Destroy(this);
            }

            var levelConfigEntity = GamePool.levelSystemConfigEntity;
            // The fields above were changed on the existing component, so replacing it notifies
            // anything reacting to LevelSystemConfig.
            levelConfigEntity.TriggerComponentReplacement(GameplayComponentIds.LevelSystemConfig);
        }

        protected override void OnOnEntityAdded(Group group, Entity entity, int index, IComponent component)
        {
            // The checks form an else-if chain, so an entity in several groups is handled only by
            // the first matching branch.
            if (_visibleOrdersGroup.ContainsEntity(entity))
            {
                OrderComponent orderComponent = entity.order;

                if (orderComponent.Data.Sandwiches != null)
                {
                    // A dralerio order returns early, so an order holding both dralerio and a drink
                    // sends only CustomerDralerioArrived.
                    if (orderComponent.Data.Sandwiches.Any(sandwichComponent => sandwichComponent.Meal == MealType.Dralerio))
                    {
                        SendGameEvent(SandwichTutorialEvent.CustomerDralerioArrived);
                        return;
                    }
                }

                
                // Reached only when the order has no dralerio sandwich. A null or empty Drinks
                // array sends nothing.
                if (orderComponent.Data.Drinks != null && orderComponent.Data.Drinks.Length > 0)
                {
                    SendGameEvent(SandwichTutorialEvent.CustomerDrinkArrived);
                }
            }
            else if (_spawnMaterialGroup.ContainsEntity(entity))
            {
                SpawnMaterialEvent spawnMaterial = entity.spawnMaterialEvent;

                // Dralerio meal spawns are checked before bread, and other spawned materials send
                // nothing.
                if (spawnMaterial.Material.Type == MaterialType.Meal && spawnMaterial.Material.ExactType == (int)MealType.Dralerio)
                {
                    SendGameEvent(SandwichTutorialEvent.MealDralerioSpawned);
                }
                else if (spawnMaterial.Material.Type == MaterialType.Bread)
                {
                    SendGameEvent(SandwichTutorialEvent.BreadSpawned);
                }
            }
            else if (Kernel.Instance.applyNewTutorial && _cookableGroup.ContainsEntity(entity))
            {
                // replacedDralerio limits this to the first cookable seen with CookedTime above 1;
                // it adds 5 to CookedTime, for level-0 players only.
                if (entity.cookable.CookedTime > 1 && !replacedDralerio && player.Level == 0)
                {
                    replacedDralerio = true;
                    entity.cookable.CookedTime += 5;
                    entity.TriggerComponentReplacement(GameplayComponentIds.Cookable);
                }
            }
            else if (_cookeEventGroup.ContainsEntity(entity))
            {
                CookEvent cookEvent = entity.cookEvent;
                // The material is read from the entity the cook event refers to, not from the
                // event entity itself.
                MaterialComponent materialComponent = cookEvent.Entity.material;

                if (cookEvent.Stage == CookingStage.Cooked && materialComponent.Type == MaterialType.Meal && materialComponent.ExactType == (int)MealType.Dralerio)
                {
                    SendGameEvent(SandwichTutorialEvent.MealDralerioCooked);
                }
            }
            else if (_pickableGoldGroup.ContainsEntity(entity))
            {
                // Any entity added to the pickable-gold group counts as a drop, and any entity in
                // the pick-gold group counts as a pickup.
                SendGameEvent(SandwichTutorialEvent.PickableGoldDropped);
            }
            else if (_pickGoldGroup.ContainsEntity(entity))
            {
                SendGameEvent(SandwichTutorialEvent.PickableGoldPicked);
            }
            else if (_regenableMaterialPotGroup.ContainsEntity(entity))
            {
                MaterialComponent materialComponent = entity.material;
                PotComponent potComponent = entity.pot;

                // Only drink pots with Remaining above zero send DrinkReady; empty pots and other
                // materials send nothing.
                if (potComponent.Remaining > 0 && materialComponent.Type == MaterialType.Drink)
                {
                    SendGameEvent(SandwichTutorialEvent.DrinkReady);
                }
            }
            else if (_dragEventGroup.ContainsEntity(entity))
            {
                var dragEvent = entity.dragEvent;
                Entity dragged = dragEvent.Entity;

                // Labels the dragged entity as Dralerio for a dralerio meal, Cola for a cola
                // drink, or Sandwich for a sandwich. Anything else, other materials included,
                // stays Object.
                string materialType = "Object";
                if (dragged.hasMaterial)
                {
                    MaterialComponent materialComponent = dragged.material;
                    if (materialComponent.Type == MaterialType.Meal && materialComponent.ExactType == (int)MealType.Dralerio)
                    {
                        materialType = "Dralerio";
                    }
                    else if (materialComponent.Type == MaterialType.Drink && materialComponent.ExactType == (int)DrinkType.Cola)
                    {
                        materialType = "Cola";
                    }
                }
                else if (dragged.hasSandwich)
                {
                    materialType = "Sandwich";
                }

                // OnAir produces Dragged names and every other state produces Dropped names, for
                // example DraggedCola or DroppedSandwich.
                if (entity.dragEvent.State == DragState.OnAir)
                {
                    SendGameEvent(string.Format("Dragged{0}", materialType));
                }
                else
                {
                    SendGameEvent(string.Format("Dropped{0}", materialType));
                }
            }
            else if (_dropEventGroup.ContainsEntity(entity))
            {
                Entity dropped = entity.dropEvent.Entity;

                // DroppedType says what was dropped and dropEvent.Entity is where it landed. The
                // three cases are a dralerio meal onto a sandwich, a sandwich onto an order, and a
                // pot onto an order.
                if (entity.dropEvent.DroppedType == DropType.Meal)
                {
                    var materialComponent = entity.dropEvent.DroppedEntity.material;

                    // Only ExactType is compared here, because DroppedType has already marked the
                    // dropped entity as a meal.
                    if (materialComponent.ExactType == (int)MealType.Dralerio && dropped.hasSandwich)
                    {
                        SendGameEvent(SandwichTutorialEvent.SandwichGotDralerio);
                    }
                }
                else if (entity.dropEvent.DroppedType == DropType.Sandwich && dropped.hasOrder)
                {
                    // The sandwich's contents are not checked, so any sandwich dropped on an order
                    // sends this event.
                    SendGameEvent(SandwichTutorialEvent.OrderDralerioSatisfied);
                }
                else if (entity.dropEvent.DroppedType == DropType.Pot && dropped.hasOrder)
                {
                    SendGameEvent(SandwichTutorialEvent.OrderDrinkSatisfied);
                }
                
            }
        }



        #endregion
    }
}
