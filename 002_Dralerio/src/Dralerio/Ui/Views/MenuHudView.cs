/*
 * Keeps the menu HUD in step with game data. Start hides the tasks button and listens for
 * level-setting entities added to the data pool, and the button is shown only for a non-empty
 * stage id. OnShow and OnHide register and remove a player listener that refreshes the gold, gem,
 * level and XP displays.
 */
using DoozyUI;
using Entitas;
using Dralerio.Component.GameData;
using Dralerio.Component.PlayerData;
using Dralerio.Component.Wave;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Dralerio.Ui.Views
{
    public class MenuHudView : MonoBehaviour
    {
        public RTLTextMeshPro GoldText;
        public RTLTextMeshPro GemText;
        public RTLTextMeshPro XpText;
        public Image XpBarImage;


        public RTLTextMeshPro LevelText;

        public Button TasksButton;
        public TaskBubbleView TaskBubbleView;

        private void Start()
        {
            var dataPool = Pools.sharedInstance.data;
            var levelSettingGroup = dataPool.GetGroup(DataMatcher.LevelSetting);
            levelSettingGroup.OnEntityAdded += OnLevelSettingChanged;

            TasksButton.gameObject.SetActive(false);
        }

        private void OnLevelSettingChanged(Group group, Entity entity, int index, IComponent component)
        {
            // The handler assumes the added component is a LevelSettingComponent. The task bubble
            // is refreshed from the current player only when the button is shown.
            var levelSetting = component as LevelSettingComponent;
            var showTaskButton = !string.IsNullOrEmpty(levelSetting.StageId);

            TasksButton.gameObject.SetActive(showTaskButton);
            if (showTaskButton)
            {
                var player = Pools.sharedInstance.data.player;
                TaskBubbleView.OnPlayerChanged(player);
            }
        }

        private void OnPlayerChange(Player player)
        {
            var data = Pools.sharedInstance.data;

            GoldText.text = $"{player.Gold:n0}";
            GemText.text = $"{player.Gem:n0}";
            LevelText.text = $"{player.Level + 1}";

            var playerLevels = data.game.PlayerLevels;
            // The last entry of PlayerLevels is the cap: at that level the XP text becomes a fixed
            // label and the bar is full. Otherwise, 30 XP toward a next level that needs 120 fills
            // the bar to 0.25.
            if (player.Level >= playerLevels.Count - 1)
            {
                XpText.text = "حداکثر";
                XpBarImage.fillAmount = 1;
            }
            else
            {
                var nextLevel = playerLevels[player.Level + 1];
                XpText.text = $"{player.Xp}/{nextLevel.Xp}";
                XpBarImage.fillAmount = (float)player.Xp / nextLevel.Xp;
            }
        }

        public void OnShow()
        {
            Kernel.Instance.RegisterPlayerListener(OnPlayerChange);
        }

        public void OnHide()
        {
            Kernel.Instance.RemovePlayerListener(OnPlayerChange);
        }
    }
}
