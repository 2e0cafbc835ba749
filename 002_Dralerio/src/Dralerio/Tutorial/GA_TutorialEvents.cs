/*
 * Turns tutorial step events from TutorialManager into GameAnalytics design events. Subscribe has
 * to be called from outside to attach the listener, and OnDisable detaches it. Each tutorial id
 * has its own table of step indices. A step that is not in a table sends nothing, and an unknown
 * id is ignored. The "_1" ids report under the "Tutorial:initial_1:" prefix and the others under
 * "Tutorial:initial:". Only "achievement_1" keeps state between calls: the last step it saw, which
 * decides how step 7 is reported.
 */
using GameAnalyticsSDK;
using UnityEngine;
using Dralerio.Utilities;

namespace Dralerio.Tutorial {

    public class GA_TutorialEvents : MonoBehaviour {

        /// <summary>
        /// Set in Awake, so the most recent instance to wake is the one stored here.
        /// </summary>
        public static GA_TutorialEvents instance;

        private bool isListening;
        /// <summary>
        /// Starts at -2, which matches no achievement_1 step (they begin at -1). So a step 7
        /// arriving before any other achievement_1 step takes the non-upgrade branch.
        /// </summary>
        private int previousAchievementStep = -2;

        private void Awake() {
            instance = this;
        }

        /// <summary>
        /// Safe to call more than once: isListening stops the same handler from being added twice.
        /// TutorialManager.Instance must already exist when this runs.
        /// </summary>
        public void Subscribe() {
            if (isListening) {
                return;
            }
            TutorialManager.Instance.Event.AddListener(OnTutorialEvent);
            isListening = true;
        }

        /// <summary>
        /// Removes the listener and clears isListening, so a later Subscribe after re-enabling
        /// adds it again.
        /// </summary>
        private void OnDisable() {
            TutorialManager.Instance.Event.RemoveListener(OnTutorialEvent);
            isListening = false;
        }

        void OnTutorialEvent(TutorialEventData eventData) {
            
            // The id picks the step table. Ids that are not listed fall through the switch and
            // record nothing.
            switch (eventData.TutorialId) {

                case "intro":

int introStep = eventData.StepIndex;
// Steps 0, 1 and anything above 6 have no case, so they send no event. The inline comments after
// each number give the step's name.
switch (introStep) {
case -1/*START*/:  GameAnalytics.NewDesignEvent("Tutorial:initial:0_Start");  break;
case 2/*DIALOG_GREETING*/:  GameAnalytics.NewDesignEvent("Tutorial:initial:1_Dialog_Greeting");  break;
case 3/*TAP_RESTAURANT_PLAY*/:  GameAnalytics.NewDesignEvent("Tutorial:initial:2_TapButton_RestaurantPlay");  break;
case 4/*DIALOG_KITCHEN_DESC_FIRST*/:  GameAnalytics.NewDesignEvent("Tutorial:initial:3_Dialog_KitchenDesc_First");  break;
case 5/*TAP_KITCHEN_PLAY*/:  GameAnalytics.NewDesignEvent("Tutorial:initial:4_TapButton_KitchenPlay");  break;
case 6/*TAP_LEVEL_PLAY*/:  GameAnalytics.NewDesignEvent("Tutorial:initial:5_TapButton_LevelPlay");  break;
}
break;
case "sandwich":

int sandwichStep = eventData.StepIndex;
// Steps 5, 10 and 12 are skipped here. The event names keep counting on from the intro table, 6 to
// 14, so both tutorials form one numbered funnel.
switch (sandwichStep) {
case 2/*INFO*/:  GameAnalytics.NewDesignEvent("Tutorial:initial:6_Dialog_CostumerIntro_First");  break;
case 3/*PREP_BREAD*/:  GameAnalytics.NewDesignEvent("Tutorial:initial:7_Task_PrepareBread");  break;
case 4/*PREP_DRALERIO*/:  GameAnalytics.NewDesignEvent("Tutorial:initial:8_Task_PrepareFelafel");  break;
case 6/*ADD_DRALERIO*/:  GameAnalytics.NewDesignEvent("Tutorial:initial:9_Task_AddFelafelToBread");  break;
case 7/*DELIVER_SANDWICH*/:  GameAnalytics.NewDesignEvent("Tutorial:initial:10_Task_DeliverSandwich");  break;
case 8/*PICKUP_MONEY*/:  GameAnalytics.NewDesignEvent("Tutorial:initial:11_Task_PickupMoney");  break;
case 9/*INFO_TIP_FIRST*/:  GameAnalytics.NewDesignEvent("Tutorial:initial:12_Dialog_TipInfo_First");  break;
case 11/*INFO_CUSTOMER_SECOND*/:  GameAnalytics.NewDesignEvent("Tutorial:initial:13_Dialog_CostumerIntro_Second");  break;
case 13/*DELIVER_COKE*/:  GameAnalytics.NewDesignEvent("Tutorial:initial:14_Task_DeliverCoke");  break;
}
break;
case "achievement":

int achieveStep = eventData.StepIndex;
// Numbering continues from the sandwich table at 15. Steps 0 and 4 send nothing.
switch (achieveStep) {
case -1/*START*/:  GameAnalytics.NewDesignEvent("Tutorial:initial:15_Achievement_Start");  break;
case 1/*TAP_MISSION_BUTTON*/:  GameAnalytics.NewDesignEvent("Tutorial:initial:16_TapButton_Missions");  break;
case 2/*DIALOG_MISSION_REWARDS*/:  GameAnalytics.NewDesignEvent("Tutorial:initial:17_Dialog_MissionRewards");  break;
case 3/*TAP_CLAIM*/:  GameAnalytics.NewDesignEvent("Tutorial:initial:18_TapButton_ClaimRewards");  break;
case 5/*TAP_KITCHEN_BUTTON*/:  GameAnalytics.NewDesignEvent("Tutorial:initial:19_TapButton_GoToKitchen");  break;
case 6/*DIALOG_KITCHEN_DESC_SEC*/:  GameAnalytics.NewDesignEvent("Tutorial:initial:20_Dialog_KitchenDesc_Second");  break;
case 7/*TAP_UPGRADE_ICE_BUCKET*/:  GameAnalytics.NewDesignEvent("Tutorial:initial:21_TapButton_UpgradeIcebucket");  break;
case 8/*DIALOG_TIP_SEC*/:  GameAnalytics.NewDesignEvent("Tutorial:initial:22_Dialog_TipInfo_Second");  break;
}
break;
case "burn":

int burnStep = eventData.StepIndex;
// Only the start and the first two steps are reported. These names carry their own DralerioBurn_
// counter instead of the shared one.
switch (burnStep) {
case -1/*START*/:  GameAnalytics.NewDesignEvent("Tutorial:initial:DralerioBurn_0_Start");  break;
case 1/*DIALOG_OMG*/:  GameAnalytics.NewDesignEvent("Tutorial:initial:DralerioBurn_1_Dialogue_OMG");  break;
case 2/*TASK_DISCARD*/:  GameAnalytics.NewDesignEvent("Tutorial:initial:DralerioBurn_2_Task_Discard");  break;
}
break;

case "intro_1":

                    int intro2Step = eventData.StepIndex;
                    // The new flow has one fewer intro step than the old one: its step 4 is the
                    // kitchen play tap, where the old flow had a kitchen dialog.
                    switch (intro2Step) {
                        case -1: 
                            GameAnalytics.NewDesignEvent("Tutorial:initial_1:0_Start");
                            break;
                        case 2: 
                            GameAnalytics.NewDesignEvent("Tutorial:initial_1:1_Dialog_Greeting");
                            break;
                        case 3:
                            GameAnalytics.NewDesignEvent("Tutorial:initial_1:2_TapButton_RestaurantPlay");
                            break;
                        case 4:
                            GameAnalytics.NewDesignEvent("Tutorial:initial_1:3_TapButton_KitchenPlay");
                            break;
                        case 5:
                            GameAnalytics.NewDesignEvent("Tutorial:initial_1:4_TapButton_LevelPlay");
                            break;
                    }
                    break;

                case "sandwich_1":

                    int sandwich2Step = eventData.StepIndex;
                    // The step indices have gaps (5, 6, 8, 11 to 15). Those steps exist in the
                    // tutorial but are not reported.
                    switch (sandwich2Step) {
                        case 2: 
                            GameAnalytics.NewDesignEvent("Tutorial:initial_1:5_Dialog_CostumerIntro");
                            break;
                        case 3:
                            GameAnalytics.NewDesignEvent("Tutorial:initial_1:6_Task_PrepareBread");
                            break;
                        case 4:
                            GameAnalytics.NewDesignEvent("Tutorial:initial_1:7_Task_PrepareFelafel");
                            break;
                        case 7:
                            GameAnalytics.NewDesignEvent("Tutorial:initial_1:8_Task_AddFelafelToBread");
                            break;
                        case 9:
                            GameAnalytics.NewDesignEvent("Tutorial:initial_1:9_Task_DeliverSandwich");
                            break;
						case 10:
                            GameAnalytics.NewDesignEvent("Tutorial:initial_1:10_Task_PickupMoney");
                            break;
                        // The coke delivery is step 16 in this flow, so its index cannot be read
                        // across from the old sandwich table.
                        case 16: 
                            GameAnalytics.NewDesignEvent("Tutorial:initial_1:11_Task_DeliverCoke");
                            break;
                    }
                    break;

                case "achievement_1":
                    switch (eventData.StepIndex) {
                        case -1:
                            GameAnalytics.NewDesignEvent("Tutorial:initial_1:12_Achievement_Start");
                            break;
                        case 1:
                            GameAnalytics.NewDesignEvent("Tutorial:initial_1:13_TapButton_Missions");
                            break;
                        case 2:
                            GameAnalytics.NewDesignEvent("Tutorial:initial_1:14_TapButton_ClaimRewards");
                            break;
                        case 4:
                            GameAnalytics.NewDesignEvent("Tutorial:initial_1:15_TapButton_GoToKitchen");
                            break;
                        case 5:
                            GameAnalytics.NewDesignEvent("Tutorial:initial_1:16_Dialog_KitchenDesc");
                            break;
                        case 6:
                            GameAnalytics.NewDesignEvent("Tutorial:initial_1:17_TapButton_SelectIcebucket");
                            break;
                        case 7:
                            // Step 7 is reported by where it came from. For example, 6 then 7
                            // gives "18_TapButton_UpgradeIcebucket". Step 5 then 7, or a first
                            // event of 7, gives "14_TapButton_ClaimRewards", the same name step 2
                            // sends.
                            if(previousAchievementStep == 6) {
                            GameAnalytics.NewDesignEvent("Tutorial:initial_1:18_TapButton_UpgradeIcebucket");
                            }else {
                                GameAnalytics.NewDesignEvent("Tutorial:initial_1:14_TapButton_ClaimRewards");

                            }
                            break;

                    }
                    // Updated after every achievement_1 event, including steps with no case. So
                    // any event arriving between 6 and 7 makes step 7 take the claim-rewards
                    // branch.
                    previousAchievementStep = eventData.StepIndex;
                    break;

                case "burn_1":
                    // Only the start and step 3 are reported. In this flow step 3 is the discard
                    // task.
                    switch (eventData.StepIndex) {

                        case -1:
                            GameAnalytics.NewDesignEvent("Tutorial:initial_1:DralerioBurn_0_Start");
                            break;
                        case 3:
                            GameAnalytics.NewDesignEvent("Tutorial:initial_1:DralerioBurn_1_Task_Discard");
                            break;
                    }
                    break;
            }
        }





    }

}
