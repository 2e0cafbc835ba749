/*
 * Scroller cell for a single task. SetData stores the list controller and task id, then refreshes.
 * RefreshCellView looks up the player's progress and the game's definition for that id to pick the
 * locked, ready or claimed look. OnClaimButton spawns reward particles and passes the claim to the
 * controller, so SetData must run before either method.
 */
using EnhancedUI.EnhancedScroller;
using Dralerio.Component.GameData;
using Dralerio.Component.PlayerData;
using Dralerio.Utilities;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;
using Dralerio.LevelDesign;

namespace Dralerio.Ui.Views
{
    public class TaskListItemView : EnhancedScrollerCellView
    {
        public RTLTextMeshPro DescriptionText;
        public Image PanelImage;
        public Sprite UnlockedSprite;
        public Sprite LockedSprite;

        [Header("Gem")]
        public GameObject GemRoot;
        public RTLTextMeshPro GemText;

        [Header("Gold")]
        public GameObject GoldRoot;
        public RTLTextMeshPro GoldText;

        [Header("Xp")]
        public GameObject XpRoot;
        public RTLTextMeshPro XpText;

        [Header("Progress")]
        public GameObject ProgressRoot;
        public Image ProgressBar;
        public RTLTextMeshPro ProgressText;

        [Space]
        public RTLTextMeshPro DoneText;
        public Image DoneImage;
        public Image TagImage;

        public Button RecieveButton;

        /// <summary>
        /// Both fields are set only in SetData.
        /// </summary>
        private TaskListController _controller;
        private string _id;

        public void SetData(TaskListController controller, string id)
        {
            _controller = controller;
            _id = id;

            RefreshCellView();
        }

        public override void RefreshCellView()
        {
            base.RefreshCellView();

            Dralerio.Component.PlayerData.Task playerTask = StatHelper.GetPlayerTask(_id);
            Dralerio.Component.GameData.Task gameTask = StatHelper.GetGameTask(_id);

            DescriptionText.text = gameTask.Description;
            PanelImage.sprite = playerTask.Unlocked ? UnlockedSprite : LockedSprite;

            // Reward rows are visible only while the task is unclaimed and the amount is positive;
            // their texts are set either way.
            GemRoot.SetActive(!playerTask.Claimed && gameTask.Gem > 0);
            GoldRoot.SetActive(!playerTask.Claimed && gameTask.Gold > 0);
            XpRoot.SetActive(!playerTask.Claimed && gameTask.Xp > 0);
            GemText.text = gameTask.Gem.ToString();
            GoldText.text = gameTask.Gold.ToString();
            XpText.text = gameTask.Xp.ToString();

            // The progress row appears only for incremental tasks that are not yet unlocked. For
            // example, Progress 3 of Steps 10 gives a fill of 0.3 and the text "3/10".
            ProgressRoot.SetActive(!playerTask.Unlocked && gameTask.Incremental);
            if (gameTask.Incremental)
            {
                float progress = (float)playerTask.Progress / gameTask.Steps;
                ProgressBar.fillAmount = progress;
                ProgressText.text = string.Format("{0}/{1}", playerTask.Progress, gameTask.Steps);
            }

            // The done marker shows once the task is claimed; the tag and the receive button show
            // while it is unlocked but unclaimed.
            DoneText.enabled = playerTask.Claimed;
            DoneImage.enabled = DoneText.enabled;
            TagImage.enabled = playerTask.Unlocked && !playerTask.Claimed;

            RecieveButton.gameObject.SetActive(playerTask.Unlocked && !playerTask.Claimed);
        }

        public void OnClaimButton()
        {
            Dralerio.Component.GameData.Task gameTask = StatHelper.GetGameTask(_id);
            if (gameTask.Gem > 0)
            {
                // Particles start at the reward labels before the controller handles the claim.
                PrefabRepository.Instance.GemParticle.FastInstantiate(GemText.transform.position, Quaternion.identity);
            }
            if (gameTask.Gold > 0)
            {
                PrefabRepository.Instance.GoldParticle.FastInstantiate(GoldText.transform.position, Quaternion.identity);
            }

            _controller.OnClaim(_id);
        }
    }
}
