/*
 * Drives one stage entry on the main menu. It shows the play, unlock or locked button from the
 * stage's unlock state and the player's level, and picks the stage by writing its id into
 * LevelSetting. When the menu reappears while LevelSetting still names this stage, it clears that
 * setting once the stage scene has fully unloaded. Player-change updates are received between
 * OnShow and OnHide.
 */
using System.Collections;
using DoozyUI;
using Entitas;
using Dralerio.Component.GameData;
using Dralerio.Component.PlayerData;
using Dralerio.LevelDesign;
using Dralerio.Ui.Controllers;
using UnityEngine;
using UnityEngine.UI;

namespace Dralerio.Ui.Views
{
    public class StageMainMenuView : MonoBehaviour
    {
        /// <summary>
        /// The same string is the stage key in game data, the name checked by the scene loader and
        /// the stage id stored in LevelSetting.
        /// </summary>
        public string Id;
        public StageUnlockController Controller;
        public Button UnlockButton;
        public Button LockedButton;
        public Button PlayButton;
        public GameObject UnlockedArtRoot;

        /// <summary>
        /// Polls at the end of each frame while this stage's scene is still loaded or any unload is
        /// in progress, then empties both LevelSetting fields.
        /// </summary>
        private IEnumerator UnsetStageIdLazy()
        {
            while (UIManager.sceneLoader.IsSceneLoaded(Id) || UIManager.sceneLoader.IsUnloadingScene())
            {
                yield return new WaitForEndOfFrame();
            }
            var ctx = Pools.sharedInstance.data;
            ctx.ReplaceLevelSetting(string.Empty, string.Empty);
        }

        public void OnShow()
        {
            Pool pool = Pools.sharedInstance.data;
            // The clear only happens when LevelSetting still points at this stage.
            if (pool.hasLevelSetting && pool.levelSetting.StageId == Id)
            {
                StartCoroutine(UnsetStageIdLazy());
            }

            // Must stay paired with RemovePlayerListener in OnHide, or a hidden view would keep
            // reacting to player changes.
            Kernel.Instance.RegisterPlayerListener(OnPlayerChanged);
        }

        public void OnHide()
        {
            Kernel.Instance.RemovePlayerListener(OnPlayerChanged);
        }

        public void OnSoon()
        {
            UIManager.ShowNotification(PrefabRepository.Instance.PopupBack, -1, true, "به زودی",
                "به زودی در این مکان با مدیریت جدید رستوران افتتاح میشود!", PrefabRepository.Instance.RestaurantIcon, null);
        }

        public void OnLocked()
        {
            Controller.UnlockStage(Id, true);
        }

        public void OnUnlock()
        {
            Controller.UnlockStage(Id, false);
        }

        public void OnPlay()
        {
            Pool pool = Pools.sharedInstance.data;
            // Selecting a stage only records its id, with the second field left empty.
            pool.ReplaceLevelSetting(Id, string.Empty);
        }

        private void OnPlayerChanged(Player player)
        {
            // Entries without an Id skip the unlock update.
            if (string.IsNullOrEmpty(Id))
            {
                return;
            }

            bool unlocked = Controller.IsUnlocked(Id);

            PlayButton.gameObject.SetActive(unlocked);
            UnlockedArtRoot.SetActive(unlocked);

            if (unlocked)
            {
                UnlockButton.gameObject.SetActive(false);
                LockedButton.gameObject.SetActive(false);
            }
            else
            {
                GameComponent gameRoot = Pools.sharedInstance.data.game;
                Component.GameData.Stage stage = gameRoot.Stages[Id];
                // Allows one level ahead. For example, a stage with MinPlayerLevel 5 shows the
                // unlock button at player level 4 (5 ≤ 5) and the locked button at level 3 (5 ≤ 4
                // is false).
                bool enoughLevel = stage.MinPlayerLevel <= player.Level + 1;

                // Use stage next level than user level as a workaround for the bug with slow receiving player updates
                UnlockButton.gameObject.SetActive(enoughLevel);
                LockedButton.gameObject.SetActive(!enoughLevel);
            }
        }
    }
}
