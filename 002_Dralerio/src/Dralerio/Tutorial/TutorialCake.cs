/*
 * Drives the cake tutorial from gameplay events. Entities entering the visible-order, spawn, cook,
 * complete-cake and fillable-pot groups become CakeTutorialEvent names sent to DoozyUI. The branch
 * is chosen by which group holds the entity, checked in that order, rather than by the group
 * argument. Tutorial steps 0, 1, 5, 6 and 9 change LevelSystemConfig and push it out through a
 * component replacement. Step 9 resets everything and removes the component.
 */
using Entitas;
using Dralerio.Component;
using Dralerio.Component.Cooking;
using Dralerio.Component.Material;
using Dralerio.Component.Wave;
using Dralerio.Event.Cooking;
using Dralerio.Event.Material;
using UnityEngine;
using Dralerio.Component.Touch;
using Dralerio.Event.Touch;
using Dralerio.System.Wave;


namespace Dralerio.Tutorial{

    public class TutorialCake : TutorialBase {

        private Group
            _visibleOrdersGroup,
            _cookeEventGroup,
            _spawnMaterialGroup,
            _completeCakeGroup,
            _fillablePotGroup;
    
        /// <summary>
        /// The enum member's name is the game-event string, so renaming a member changes the event
        /// the tutorial waits for.
        /// </summary>
        private void SendGameEvent(CakeTutorialEvent tutorialEvent) {
            SendGameEvent(tutorialEvent.ToString());
        }

        protected override void Init() {
            // An order enters this group only once it has both an Order and a View, that is, when
            // it is shown.
            _visibleOrdersGroup = GamePool.GetGroup(
                Matcher.AllOf(
                    GameplayMatcher.Order, 
                    GameplayMatcher.View));
            _cookeEventGroup = GamePool.GetGroup(GameplayMatcher.CookEvent);
            _spawnMaterialGroup = GamePool.GetGroup(GameplayMatcher.SpawnMaterialEvent);
            _completeCakeGroup = GamePool.GetGroup(GameplayMatcher.CompleteCakeEvent);
            // Matches pots that have both a filler and a material.
            _fillablePotGroup = GamePool.GetGroup(
                Matcher.AllOf(
                    GameplayMatcher.Filler,
                    GameplayMatcher.Material, 
                    GameplayMatcher.Pot));
        
            RegisterGroup(_visibleOrdersGroup);
            RegisterGroup(_cookeEventGroup);
            RegisterGroup(_spawnMaterialGroup);
            RegisterGroup(_completeCakeGroup);
            RegisterGroup(_fillablePotGroup);
        }
    
        protected override void OnTutorialEvent(TutorialEventData tutorialEventData) {
            // No tutorial id is checked, so the step index alone picks the branch.
            int stepId = tutorialEventData.StepIndex;
            LevelSystemConfigComponent levelSystemConfig = GamePool.levelSystemConfig;

            // Step 0 pins the first customer to spot 1 and lets the customer and level time move,
            // while input stays off.
            if (stepId == 0) {
                // $HACK 0 is dialog
                levelSystemConfig.StaticFirstCustomerSpot = 1;
                levelSystemConfig.EnableBurnFood = false;
                levelSystemConfig.EnableOrderTimeElapse = false;
                levelSystemConfig.EnableCustomerAdvance = true;
                levelSystemConfig.EnableLevelTimeAdvance = true;
                levelSystemConfig.EnableInputProcessing = false;
            } else if (stepId == 1) {
                // $HACK 1 is precook pot
                levelSystemConfig.EnableCustomerAdvance = false;
                levelSystemConfig.EnableLevelTimeAdvance = false;
                levelSystemConfig.EnableInputProcessing = true;
            } else if (stepId == 5) {
                levelSystemConfig.EnableCustomerAdvance = true;
                levelSystemConfig.EnableLevelTimeAdvance = true;
                levelSystemConfig.EnableOrderTimeElapse = true;
            } else if (stepId == 6) {
                levelSystemConfig.EnableCustomerAdvance = false;
                levelSystemConfig.EnableLevelTimeAdvance = false;
                levelSystemConfig.EnableOrderTimeElapse = false;
            } else if (stepId == 9) {
                // A spot of -1 releases the pin set at step 0.
                levelSystemConfig.StaticFirstCustomerSpot = -1;
                levelSystemConfig.EnableCustomerAdvance = true;
                levelSystemConfig.EnableLevelTimeAdvance = true;
                levelSystemConfig.EnableBurnFood = true;
                levelSystemConfig.EnableOrderTimeElapse = true;
                Destroy(this);
            }

            Entity levelSystemConfigEntity = GamePool.levelSystemConfigEntity;
            levelSystemConfigEntity.TriggerComponentReplacement(GameplayComponentIds.LevelSystemConfig);
        }

        protected override void OnOnEntityAdded(Group @group, Entity entity, int index, IComponent component) {
            if (_visibleOrdersGroup.ContainsEntity(entity)) {
                OrderComponent orderComponent = entity.order;
                 // Cakes take precedence: an order with both cakes and ajils sends only
                 // CustomerCakeArrived.
                 if (orderComponent.Data.Cakes != null && orderComponent.Data.Cakes.Length > 0) {
                     SendGameEvent(CakeTutorialEvent.CustomerCakeArrived);
                 }  else if (orderComponent.Data.Ajils != null && orderComponent.Data.Ajils.Length > 0) {
                    SendGameEvent(CakeTutorialEvent.CustomerAjilArrived);
                }
            } else if (_spawnMaterialGroup.ContainsEntity(entity)) {
                SpawnMaterialEvent spawnMaterial = entity.spawnMaterialEvent;
                if (spawnMaterial.Material.Type == MaterialType.CakeGhaleb) {
                    SendGameEvent(CakeTutorialEvent.CakeGhalebSpawned);
                }
            } else if (_cookeEventGroup.ContainsEntity(entity)) {
                CookEvent cookEvent = entity.cookEvent;
                // Only cook events on cake entities count. Raw sends CakeCooking, Cooked sends
                // CakeCooked, and any other stage sends nothing.
                if (cookEvent.Entity.hasCake) {
                    if (cookEvent.Stage == CookingStage.Raw) {
                        SendGameEvent(CakeTutorialEvent.CakeCooking);
                    } else if (cookEvent.Stage == CookingStage.Cooked) {
                        SendGameEvent(CakeTutorialEvent.CakeCooked);
                    }
                }
            } else if (_completeCakeGroup.ContainsEntity(entity)) {
                CompleteCakeEvent completeCake = entity.completeCakeEvent;
                // Checked before reading material, since the completed entity is not guaranteed to
                // carry one.
                if (completeCake.MaterialEntity.hasMaterial) {
                    MaterialComponent material = completeCake.MaterialEntity.material;
                    if (material.Type == MaterialType.CakeBase) {
                        SendGameEvent(CakeTutorialEvent.CakeGotBase );
                    }
                }
            } else if (_fillablePotGroup.ContainsEntity(entity)) {
                MaterialComponent material = entity.material;
                FillerComponent filler = entity.filler;
                // Sends AjilIsFilling only while the filler is enabled and the pot's material is
                // Ajil.
                if (filler.Enabled && material.Type == MaterialType.Ajil) {
                    SendGameEvent(CakeTutorialEvent.AjilIsFilling);
                }
            }
        }
    }
}
