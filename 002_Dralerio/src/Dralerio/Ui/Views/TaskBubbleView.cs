/*
 * Badge that shows how many tasks in the current stage are unlocked but not yet claimed, refreshed
 * on each player change between OnShow and OnHide.
 */
using System.Linq;
using Entitas;
using Dralerio.Component.GameData;
using Dralerio.Component.PlayerData;
using Dralerio.System.Wave;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Dralerio.Ui.Views
{
    public class TaskBubbleView : MonoBehaviour
    {
        public Image BubbleImage;
        public RTLTextMeshPro CountText;

        public void OnShow()
        {
            Kernel.Instance.RegisterPlayerListener(OnPlayerChanged);
        }

        public void OnHide()
        {
            Kernel.Instance.RemovePlayerListener(OnPlayerChanged);
        }

        public void OnPlayerChanged(Player player)
        {
            // With no LevelSetting, or an empty stage id such as the one the main menu writes when
            // it clears the setting, the badge is left unchanged.
            if (!Pools.sharedInstance.data.hasLevelSetting)
            {
                return;
            }
            string stageId = Pools.sharedInstance.data.levelSetting.StageId;
            if (string.IsNullOrEmpty(stageId))
            {
                return;
            }

            // For example, three unlocked tasks of which one is claimed give 2; at 0 the image and
            // text are hidden, though the text is still set.
            int taskReady = player.Stages[stageId].Tasks.Count(pair => pair.Value.Unlocked && !pair.Value.Claimed);

            BubbleImage.enabled = taskReady > 0;
            CountText.enabled = taskReady > 0;
            CountText.text = taskReady.ToString();
        }
    }
}
