/*
 * Starts a stage's unlock tutorial when the player is at, or reaches, that stage's level. Init
 * finds the overlay pages, builds maps from not-yet-unlocked stages to their unlock and reminder
 * levels, hooks level-up and tutorial events, and runs a delayed startup check. A level-up queues
 * a start that waits until the main menu shows with nothing on top of it. SafeStart lets only one
 * unlock tutorial run until that tutorial reports step 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using Dralerio.Component.GameData;
using Dralerio.System.LevelUp;
using Dralerio.Tutorial;
using Dralerio.Utilities;
using UnityEngine;
using DoozyUI;
using Entitas;

namespace Dralerio
{
    static public class TutorialUnlockStage
    {
        static Dictionary<string, int> _stagesUnlockLevels = new Dictionary<string, int>(4);
        static Dictionary<string, int> _stagesRemindLevels = new Dictionary<string, int>(4);
        static bool _alreadyUnlocked;

        static UIElement mainMenuPage;
        static UIElement pausePage;
        static UIElement achievementsPage;
        static UIElement shopPage;
        static UIElement dailyRewardPage;
        static UIElement sponserPage;

        public static void Init()
        {
            // Takes the first element with each name. First throws if none exists, so Init needs
            // all six pages to be present.
            mainMenuPage = UIManager.GetUiElements("MainMenu").First();
            pausePage = UIManager.GetUiElements("PausePage").First();
            achievementsPage = UIManager.GetUiElements("AchievementsPage").First();
            shopPage = UIManager.GetUiElements("ShopPage").First();
            dailyRewardPage = UIManager.GetUiElements("DailyReward").First();
            sponserPage = UIManager.GetUiElements("SponsorPage").First();

            SetStagesData();
            
            LevelUpSystem.OnLevelUp += OnLevelUp;
            TutorialManager.Instance.Event.AddListener(OnTutorialEvent);

            DoStartUpCheck();
        }

        public static void SetStagesData()
        {
            // When _alreadyUnlocked is set, the existing maps are kept as they are.
            if (_alreadyUnlocked)
            {
                return;
            }
            
            _stagesUnlockLevels.Clear();
            _stagesRemindLevels.Clear();

            foreach (var kvp in Pools.sharedInstance.data.game.Stages)
            {
                // Stages the player has already unlocked are left out of both maps, so neither of
                // their levels triggers them.
                if (!AlreadyBought(kvp.Key))
                {
                    _stagesUnlockLevels.Add(kvp.Key, kvp.Value.MinPlayerLevel);
                }
            }

            foreach (var kvp in Pools.sharedInstance.data.game.Stages)
            {
                if (!AlreadyBought(kvp.Key))
                {                    
                    _stagesRemindLevels.Add(kvp.Key, kvp.Value.RemindUnlockedLevel);
                }
            }
        }

        static async void DoStartUpCheck()
        {
            await Task.Delay(500);

            // Level is shifted up by one before comparing, so a Level of 3 is matched against
            // stage levels of 4.
            var playerLevel = Pools.sharedInstance.data.player.Level + 1;

            if (playerLevel <= 1)
            {
                return;
            }
                
            foreach (var stage in _stagesUnlockLevels)
            {
                // Starts the first stage whose level has been reached, is above 1 and has no
                // recorded unlock_ tutorial progress, then stops the loop.
                if (stage.Value <= playerLevel &&
                    stage.Value > 1 &&
                    !StatHelper.GetTutorialProgress("unlock_" + stage.Key))
                {
                    SafeStart(stage.Key, false);
                    return;
                }
            }
        }

        static void OnLevelUp(int level)
        {
            // Uses the same shift: an argument of 4 starts a stage whose unlock or reminder level
            // is exactly 5. Unlock levels are checked before reminder levels, and only the first
            // match is used.
            level = level + 1;

            if (level <= 1)
            {
                return;
            }

            foreach (var stage in _stagesUnlockLevels)
            {
                if (stage.Value == level)
                {
                    StartWhenOnMainMenu(stage.Key);
                    return;
                }
            }

            foreach (var stage in _stagesRemindLevels)
            {
                if (stage.Value == level)
                {
                    StartWhenOnMainMenu(stage.Key);
                    return;
                }
            }
        }

        static async void StartWhenOnMainMenu(string tutorial)
        {
            await Task.Delay(200);

            // Polls every 200 ms, first until the main menu is active, then until no overlay page
            // is active, then until no UINotification exists. The final check skips the start if
            // the main menu has gone in the meantime.
            while (!mainMenuPage.isActiveAndEnabled)
            {
                await Task.Delay(200);
            }

            while (pausePage.isActiveAndEnabled || achievementsPage.isActiveAndEnabled || shopPage.isActiveAndEnabled || dailyRewardPage.isActiveAndEnabled || sponserPage.isActiveAndEnabled)
            {
                await Task.Delay(200);
            }

            while (UnityEngine.Object.FindObjectOfType<UINotification>() != null)
            {
                await Task.Delay(200);
            }

            if (mainMenuPage.isActiveAndEnabled)
            {
                SafeStart(tutorial, true);
            }
        }

        static void OnTutorialEvent(TutorialEventData eventData)
        {
            if (eventData.TutorialId.StartsWith("unlock_") && eventData.StepIndex == 1)
            {
                // Step 1 of any unlock_ tutorial clears the guard, so another unlock tutorial may
                // start from then on.
                _isPlaying = false;
            }
        }


        static bool _isPlaying;
        static void SafeStart(string tutorial, bool playAgain)
        {
            // A call made while an unlock tutorial is playing is dropped, not queued.
            if (_isPlaying)
            {
                return;
            }

            if (AlreadyBought(tutorial))
            {
                return;
            }

            TutorialManager.Instance.ShowTutorial("unlock_" + tutorial);
            _isPlaying = true;
        }

        static bool AlreadyBought(string stage)
        {
            // True when the player has an entry for this stage with Unlocked set.
            return Pools.sharedInstance.data.player.Stages.Count(kvp => kvp.Key == stage && kvp.Value.Unlocked == true) > 0;
        }
    }
}
