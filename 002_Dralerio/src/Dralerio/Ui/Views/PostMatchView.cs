/*
 * Fills the post-match page from the gameplay pool's level result and the data pool's player:
 * panel sprite and sound by success, gold and customer counts, earned stars, the optional reward
 * panel and an achievement tutorial prompt. OnGetHidden hides the success and star elements shown
 * earlier and asks the scene loader to unload the stage. OnPlayButton picks the upgrade page named
 * by the level's outro page, records a back-navigation entry to the main menu, and switches from
 * the post-match page to that page and the menu HUD.
 */
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using DoozyUI;
using Entitas;
using Dralerio.Component.GameData;
using Dralerio.Component.PlayerData;
using Dralerio.Component.Wave;
using Dralerio.Utilities;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Dralerio.Ui.Views
{
    public class PostMatchView : MonoBehaviour
    {
        [Header("Money")]
        public RTLTextMeshPro GainedGoldText;
        public RTLTextMeshPro GainedTipText;
        public RTLTextMeshPro TotalGainedGoldText;
        public RTLTextMeshPro TotalGoldText;

        [Header("Reward")]
        public GameObject RewardPanel;
        public GameObject TotalGoldSmallPanel;
        public GameObject TotalGoldWidePanel;
        public Image RewardIcon;
        public Image RewardTag;

        public Image RewardGemIcon;
        public Image RewardGoldIcon;
        public RTLTextMeshPro RewardGemText;
        public RTLTextMeshPro RewardGoldText;

        [Header("Customers")]
        public RTLTextMeshPro CustomersServedText;
        public RTLTextMeshPro CustomersLostText;

        [Header("Panel")]
        public Image PanelImage;
        public Sprite SuccessPanelSprite;
        public Sprite FailurePanelSprite;

        [Header("Sound")]
        [SoundGroup]
        public string WinSound;
        [SoundGroup]
        public string LossSound;

        /// <summary>
        /// Star element names are indexed by star count minus one, so a StarsGained above 3 still
        /// shows only three stars.
        /// </summary>
        private readonly string[] _postMatchStarElementNames = {"PostMatchStar_1", "PostMatchStar_2", "PostMatchStar_3"};
        private readonly string _successElementName = "PostGameSuccess";

        public void OnGetVisible()
        {
            var gameplayPool = Pools.sharedInstance.gameplay;
            var dataPool = Pools.sharedInstance.data;

            var levelResult = gameplayPool.levelResult;
            var player = dataPool.player;

            PanelImage.sprite = levelResult.Success ? SuccessPanelSprite : FailurePanelSprite;

            if (levelResult.Success)
            {
                MasterAudio.PlaySoundAndForget(WinSound);
                UIManager.ShowUiElement(_successElementName);
            }
            else
            {
                MasterAudio.PlaySoundAndForget(LossSound);
            }

            GainedGoldText.text = levelResult.GoldGained.ToString();
            GainedTipText.text = levelResult.TipGoldGained.ToString();
            TotalGainedGoldText.text = levelResult.TotalGoldGained.ToString();
            TotalGoldText.text = player.Gold.ToString();

            if (levelResult.Success)
            {
                // Stars appear only on success and in order; for example, StarsGained 2 shows the
                // first two star elements.
                for (int i = 0; i < 3; i++)
                {
                    if (i >= levelResult.StarsGained)
                        break;

                    UIManager.ShowUiElement(_postMatchStarElementNames[i]);
                }
            }

            bool showReward = levelResult.RewardGem > 0 || levelResult.RewardGold > 0;

            // With a reward, the small total-gold panel sits beside the reward panel; without one,
            // the wide panel is used instead.
            RewardPanel.SetActive(showReward);
            
            TotalGoldWidePanel.SetActive(!showReward);
            TotalGoldSmallPanel.SetActive(showReward);
            
            UIAnimator.PlaySound(string.Empty);
            if (showReward)
            {
                RewardGemText.text = levelResult.RewardGem.ToString();
                RewardGoldText.text = levelResult.RewardGold.ToString();
            }

            CustomersServedText.text = levelResult.CustomersServed.ToString();
            CustomersLostText.text = levelResult.CustomersLost.ToString();

            bool isTutorialPassed = StatHelper.GetTutorialProgress("achievement");
            // The achievement tutorial opens only while its tutorial step is unfinished and at
            // least one achievement is unlocked but unclaimed; applyNewTutorial picks which
            // tutorial id is shown.
            if (!isTutorialPassed)
            {
                var claimableAchievementCount = player.Achievements.Count(pair => pair.Value.Unlocked && !pair.Value.Claimed);
                if (claimableAchievementCount <= 0)
                    return;

                Dralerio.Tutorial.TutorialManager.Instance.ShowTutorial(!Kernel.Instance.applyNewTutorial ? "achievement" : "achievement_1");
            }

            
        }

        public void OnGetHidden()
        {
            //Hide elements
            UIManager.HideUiElement(_successElementName);
            for (int i = 0; i < 3; i++)
            {
                UIManager.HideUiElement(_postMatchStarElementNames[i]);
            }

            //unload stage
            var stageId = Pools.sharedInstance.data.levelSetting.StageId;
            // The unload event is sent only when the stage scene is loaded and no unload is
            // running, so a repeated hide does not trigger a second unload.
            if (UIManager.sceneLoader.IsSceneLoaded(stageId)
                && !UIManager.sceneLoader.IsUnloadingScene())
            {
                UIManager.SendGameEvent("UnloadGameLevel");
            }
        }

        public void OnPlayButton()
        {
            var level = Pools.sharedInstance.gameplay.level;
            var show = string.Empty;
            // A level whose outro page is neither Kitchen nor Interior leaves show empty, so no
            // upgrade page is named.
            if (level.Data.OutroPage == LevelOutroPage.Kitchen)
            {
                show = "KitchenUpgradePage";
            }
            else if (level.Data.OutroPage == LevelOutroPage.Interior)
            {
                show = "InteriorUpgrades";
            }
            else
            {
                show = string.Empty;
            }

            // History is cleared first, so the entry added below is the only one recorded.
            UIManager.ClearNavigationHistory();

            // The history entry lists the main menu to show, and the blur and upgrade page to
            // hide, when navigation steps back.
            var navigation = new UIManager.Navigation()
            {
                showElements = new List<string> {"MainMenu"},
                hideElements = new List<string> {"bg_blur", show},
            };
            UIManager.AddItemToNavigationHistory(navigation);
            UIManager.HideUiElement("PostGamePage");
            UIManager.ShowUiElement("bg_blur");
            UIManager.ShowUiElement(show);
            UIManager.ShowUiElement("hud_menu");
        }
    }
}
