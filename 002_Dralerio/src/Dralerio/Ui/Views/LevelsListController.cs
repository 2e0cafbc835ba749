/*
 * Shows the current stage's levels as a grid of LevelsPageItem entries and loads the one the
 * player picks. OnShow spawns one item for each non-hidden level, placed by its Index, and scrolls
 * toward the row after the furthest starred level. It also registers OnPlayerChanged with Kernel,
 * so each player update recomputes progress and refreshes every item's stars. OnHide unregisters
 * the listener and hands back the items. Levels beyond the next playable one show -1 stars unless
 * the toggle or Kernel's unlock flag applies.
 */
using System.Linq;
using DG.Tweening;
using DoozyUI;
using Entitas;
using Dralerio.Component.GameData;
using Dralerio.Component.PlayerData;
using Dralerio.Utilities;
using UnityEngine;
using UnityEngine.UI;  
using Stage = Dralerio.Component.GameData.Stage;
using PlayerData = Dralerio.Component.PlayerData;

namespace Dralerio.Ui.Views
{
    public class LevelsListController : MonoBehaviour
    {
        private const string LoadingElementName = "Loading";

        public GameObject ItemPrefab;
        public ScrollRect ItemsScroll;
        public Toggle UnlockAllLevels;
        
        /// <summary>
        /// Indexed by level Index. OnShow fills slot pair.Value.Index, so non-hidden levels are
        /// read as indices 0 to count-1.
        /// </summary>
        private LevelsPageItem[] _levelItems;

        private void OnPlayerChanged(Player player)
        {
            Stage stage = StatHelper.GetStage();
            PlayerData.Stage playerStageData = StatHelper.GetPlayerStageData();
            
            Controllers.StageController.Instance.ComputeLevelsProgress(playerStageData);
            
            for (int i = 0; i < _levelItems.Length; i++)
            {
                string levelId = _levelItems[i].LevelId;
                Level levelData = stage.Levels[levelId];
                
                int stars = 0;
                // TryGetValue leaves 0 for levels that have no entry.
                playerStageData.LevelStars.TryGetValue(levelId, out stars);

                // Marks an unstarred level as locked (-1) when it is more than one past progress,
                // unless the toggle is on. With Kernel's flag it shows 0 instead. For example,
                // with progress 2, an unstarred level 4 gets -1.
                if (stars == 0 && levelData.Index > playerStageData.LevelsProgress + 1 && !UnlockAllLevels.isOn)
                {
                    stars = Kernel.Instance.unlockAllLevels ? 0 : -1;
                }
                
                _levelItems[levelData.Index].SetData(levelData, stars);
            }
        }

        public void OnUnlockChanged()
        {
            Pool poolEntities = Pools.sharedInstance.data;
            Player player = poolEntities.player;           
             OnPlayerChanged(player);
        }
        
        public void LoadLevel(string levelId)
        {
            UIManager.ShowUiElement(LoadingElementName);
            
            Pool poolEntities = Pools.sharedInstance.data;
            string stageId = poolEntities.levelSetting.StageId;
            
            // Keeps the current stage and swaps only the level before the stage scene loads
            // additively.
            poolEntities.ReplaceLevelSetting(stageId, levelId);
            UIManager.sceneLoader.LoadLevelAdditiveAsync(stageId);
        }

        public void OnLoadNextLevel()
        {
            PlayerData.Stage playerStageData = StatHelper.GetPlayerStageData();
            // Picks the level after the furthest starred one, clamped to the last item. Progress
            // -1 gives item 0.
            int levelIndex = Mathf.Min(_levelItems.Length - 1, playerStageData.LevelsProgress + 1);
            
            string levelId = _levelItems[levelIndex].LevelId;
            LoadLevel(levelId);
        }
        
        public void OnShow()
        {
            Stage stage = StatHelper.GetStage();
            _levelItems = new LevelsPageItem[stage.Levels.Count(pair => pair.Value.Hidden == false)];

            foreach (var pair in stage.Levels)
            {
                if(pair.Value.Hidden)
                    continue;
                
                GameObject item = ItemPrefab.FastInstantiate(ItemsScroll.content);
                item.transform.SetSiblingIndex(pair.Value.Index);
                
                LevelsPageItem pageItem = item.GetComponent<LevelsPageItem>();
                pageItem.Controller = this;
                pageItem.LevelId = pair.Key;

                _levelItems[pair.Value.Index] = pageItem;
            }

            PlayerData.Stage playerData = StatHelper.GetPlayerStageData();
            int currentIndex = Mathf.Min(_levelItems.Length - 1, playerData.LevelsProgress + 1);
            // Rows hold four items. For example, index 9 is row 2, and 20 levels give 5 rows, so 1
            // - 2/2.8 ≈ 0.29.
            int currentRow = currentIndex / 4;
            int totalRows = stage.Levels.Count(pair => pair.Value.Hidden == false)/ 4;
            
            // A normalized position of 1 is the top. Clamp01 catches rows that would land outside
            // 0..1.
            float verticalValue = 1 - (float)currentRow / (totalRows - 2.2f);
            verticalValue = Mathf.Clamp01(verticalValue);
                   
            ItemsScroll.DOVerticalNormalizedPos(verticalValue, 0.9f).SetEase(Ease.InOutCubic);
            
            // OnHide removes this listener again. Without that, updates would reach items that
            // have already been handed back.
            Kernel.Instance.RegisterPlayerListener(OnPlayerChanged);
        }

        public void OnHide()
        {
            Kernel.Instance.RemovePlayerListener(OnPlayerChanged);

            for (int i = 0; i < _levelItems.Length; i++)
            {
                // Hands each instance back with its source prefab, mirroring FastInstantiate in
                // OnShow.
                _levelItems[i].gameObject.FastDestroy(ItemPrefab);
            }
            
            _levelItems = null;
        }
    }
}
