/*
 * Watches cook, drag and drop events from the gameplay pool. A burnt item that appears while no
 * tutorial is running starts the burn tutorial at that item's position. Later tutorial steps
 * switch level systems off and on through LevelSystemConfig, and each change is pushed out with a
 * component replacement. At the release step the component destroys itself, so the tutorial runs
 * once per instance. Drags and drops of burnt food become DoozyUI game events that tutorial steps
 * can wait on.
 */
using Entitas;
using Dralerio.Component;
using Dralerio.Component.Cooking;
using Dralerio.Component.Material;
using Dralerio.Component.PlayerData;
using Dralerio.Component.Touch;
using Dralerio.Event.Cooking;
using Dralerio.Event.Touch;
using UnityEngine;
using Dralerio.Component.GameData;
using Dralerio.Component.Wave;
using Dralerio.Event.Material;
using Dralerio.System.Wave;

namespace Dralerio.Tutorial{

    /// <summary>
    /// Pauses the level while the burnt-dralerio tutorial shows, and starts that tutorial on the
    /// first burn seen while no tutorial is running.
    /// </summary>
    public class TutorialBurn : TutorialBase {

        /// <summary>
        /// The old-flow id. "burn_1" is accepted alongside it for the new flow.
        /// </summary>
        private const string TutorialId = "burn";

        private Group 
            _cookingMaterialGroup,
            _destroyMaterialGroup,
            _dragEventGroup,
            _dropEventGroup
        ;
    
        private Player player;
        private GameComponent game;
    
        protected override void Init() {
            player = Pools.sharedInstance.data.player;
            game = Pools.sharedInstance.data.game;
            _cookingMaterialGroup = GamePool.GetGroup(GameplayMatcher.CookEvent);
            _destroyMaterialGroup = GamePool.GetGroup(GameplayMatcher.DestroyMaterialEvent);
            _dragEventGroup = GamePool.GetGroup(GameplayMatcher.DragEvent);
            _dropEventGroup = GamePool.GetGroup(GameplayMatcher.DropEvent);

            RegisterGroup(_cookingMaterialGroup);
            RegisterGroup(_destroyMaterialGroup);
            RegisterGroup(_dragEventGroup);
            RegisterGroup(_dropEventGroup);
        }

        protected override void OnTutorialEvent(TutorialEventData tutorialEventData) {
            if (tutorialEventData.TutorialId != TutorialId && tutorialEventData.TutorialId != "burn_1") {
                return;
            }
            int stepId = tutorialEventData.StepIndex;


            LevelSystemConfigComponent levelSystemConfig = GamePool.levelSystemConfig;
            // Step 0 freezes burning, regenerators, order timers, customers, level time and input.
            // The whole level holds still while the dialog shows.
            if (stepId == 0) {
                // $HACK 0 is dialog step
                levelSystemConfig.EnableBurnFood = false;
                levelSystemConfig.EnableRegenerators = false;
                levelSystemConfig.EnableOrderTimeElapse = false;
                levelSystemConfig.EnableCustomerAdvance = false;
                levelSystemConfig.EnableLevelTimeAdvance = false;
                levelSystemConfig.EnableInputProcessing = false;
            } else if (stepId == 1) {
                // $HACK 1 is precook water step
                levelSystemConfig.EnableInputProcessing = true;
            } else if (stepId == 2 + (Kernel.Instance.applyNewTutorial ? 1 : 0)) {
                levelSystemConfig.EnableBurnFood = true;
                levelSystemConfig.EnableRegenerators = true;
                levelSystemConfig.EnableOrderTimeElapse = true;
                levelSystemConfig.EnableCustomerAdvance = true;
                levelSystemConfig.EnableLevelTimeAdvance = true;
                // Removing the component runs OnDisable, which unhooks the groups and the tutorial
                // listener, so later burns do not restart the tutorial.
                Destroy(this);
            }

            Entity levelSystemConfigEntity = GamePool.levelSystemConfigEntity;
            // Runs for every accepted step, even those that changed no flag, so systems watching
            // LevelSystemConfig always see the new values.
            levelSystemConfigEntity.TriggerComponentReplacement(GameplayComponentIds.LevelSystemConfig);
        }

        protected override void OnOnEntityAdded(Group group, Entity entity, int index, IComponent component) {
            if (_cookingMaterialGroup.ContainsEntity(entity)) {     
                CookEvent cookEvent = entity.cookEvent;
                if (
                    cookEvent.Stage == CookingStage.Burnt && 
                    TutorialManager.Instance.IsTutorialRunning() == false
                ) {
                    // The burnt item's placement spot view supplies the world position used for
                    // both tutorial spots.
                    Transform burntSpotTransform = cookEvent.Entity.placeable.Spot.view.GameObject.transform;
                    // Spots are cached again before lookup, so GetSpot can find the level's spots.
                    TutorialManager.Instance.CacheSpots();
                    TutorialSpot spot = TutorialManager.Instance.GetSpot("burn_1");    
                    TutorialSpot dragSpot = TutorialManager.Instance.GetSpot(!Kernel.Instance.applyNewTutorial? "burn_2":"burn_2_1");
                    // Only x follows the burnt item. The panel keeps its y, and z is set to 0.
                    spot.PanelRoot.position = new Vector3(
                        burntSpotTransform.position.x,
                        spot.PanelRoot.transform.position.y,
                        0);
                    dragSpot.StartPoint.position = burntSpotTransform.position;
                    TutorialManager.Instance.ShowTutorial(!Kernel.Instance.applyNewTutorial ? TutorialId : "burn_1");
                }
                
            }else if (_dragEventGroup.ContainsEntity(entity) && entity.dragEvent.Entity.hasCookable == true && entity.dragEvent.Entity.cookable.Stage == CookingStage.Burnt) {
                // OnAir reports a drag in progress. Any other drag state counts as dropped.
                if (entity.dragEvent.State == DragState.OnAir) {
                    SendGameEvent("DraggedBurned");
                } else {
                    SendGameEvent("DroppedBurned");
                }
            }else if(_dropEventGroup.ContainsEntity(entity)) {
                if (entity.dropEvent.DroppedType == DropType.Meal) {
                    MaterialComponent materialComponent = entity.dropEvent.DroppedEntity.material;
                    if (materialComponent.Type == MaterialType.Meal) {
                        // Reported only for a burnt, cookable meal dropped onto an entity marked
                        // as garbage.
                        if (entity.dropEvent.Entity.isGarbage && entity.dropEvent.DroppedEntity.hasCookable && entity.dropEvent.DroppedEntity.cookable.Stage == CookingStage.Burnt) {
                            SendGameEvent("BurntMealDestroyed");
                        }
                    }
                }
            }
        }
    }
}
