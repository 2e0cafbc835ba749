/*
 * Shows a stage-unlock popup and, after a purchase, spends currency to unlock the stage.
 * UnlockStage builds the notification from game stage data and the three parallel lists, then
 * shows either the prices or a locked message, depending on locked. The buy button calls
 * ActualUnlockStage, which queues a currency request on a new entity. Its callback unlocks the
 * stage, sends an analytics event and saves player data, but only on success. IsUnlocked reads the
 * player's stage record.
 */
using DoozyUI;
using EnhancedUI.EnhancedScroller;
using Entitas;
using Dralerio;
using Dralerio.Component.Currency;
using Dralerio.Component.GameData;
using Dralerio.Component.PlayerData;
using Dralerio.LevelDesign;
using Dralerio.Ui.Views;
using Dralerio.Utilities;
using GameAnalyticsSDK;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Dralerio.Ui.Controllers
{
    public class StageUnlockController : MonoBehaviour
    {

        public Material grayScaleMaterial;
        /// <summary>
        /// This list is parallel to stageDisplayNames and sprites. A stage id's index here selects
        /// its display name and sprite, so all three lists must keep the same order.
        /// </summary>
        public List<string> spriteIds = new List<string>();
        public List<string> stageDisplayNames = new List<string>();
        public List<Sprite> sprites = new List<Sprite>();
        public void UnlockStage(string id, bool locked)
        {
            var gameData = Pools.sharedInstance.data.game;
            var stage = gameData.Stages[id];
            var popup = UIManager.ShowNotification(
                PrefabRepository.Instance.UnlockStagePopup,
                -1f,
                false,
                stageDisplayNames[spriteIds.IndexOf(id)],
                stage.Description,
                sprites[spriteIds.IndexOf(id)],
                new[] { "UnlockStage", "Back" },
                new[] { "خرید", string.Empty },
                new[] { new UnityEngine.Events.UnityAction(() => ActualUnlockStage(id)), new UnityEngine.Events.UnityAction(() => { }) },
                null);

            // specialElements is read by position: 0 and 1 hold the gem and gold prices, 2 holds
            // the lock message, and 4 is shown only when locked. The popup prefab must keep this
            // order.
            var elements = popup.specialElements;
            elements[4].gameObject.SetActive(locked);

            if (locked)
            {
                popup.icon.material = grayScaleMaterial;
                // Hides the buy button so that a locked stage cannot be bought from this popup.
                popup.buttons[0].gameObject.SetActive(false);
                elements[0].gameObject.SetActive(false);
                elements[1].gameObject.SetActive(false);
                elements[3].gameObject.SetActive(false);
                var lockInfo = elements[2];
                lockInfo.gameObject.SetActive(true);
                // Writes the stage's MinPlayerLevel into the text of the lock element's first
                // child.
                lockInfo.transform.GetChild(0).GetComponent<RTLTMPro.RTLTextMeshPro>().text =
                    $"باید به سطح {stage.MinPlayerLevel} برسی تا بتونی این مغازه رو بخری!";
            }
            else
            {
                elements[0].GetComponentInChildren<RTLTMPro.RTLTextMeshPro>().text = stage.UnlockGem.ToString();
                elements[1].GetComponentInChildren<RTLTMPro.RTLTextMeshPro>().text = stage.UnlockGold.ToString();
                // The lock message is hidden while the stage can be bought.
                elements[2].gameObject.SetActive(false);
            }
        }
        private void ActualUnlockStage(string id)
        {
            var data = Pools.sharedInstance.data;
            var gameData = data.game;
            var stage = gameData.Stages[id];
            var entity = data.CreateEntity();
            // Gem and gold costs are sent together in one request.
            var costs = new List<KeyValuePair<CurrencyType, int>>
            {
                new KeyValuePair<CurrencyType, int>(CurrencyType.Gem, stage.UnlockGem),
                new KeyValuePair<CurrencyType, int>(CurrencyType.Gold, stage.UnlockGold)
            };
            // Runs with the outcome of the currency request. On failure, nothing is unlocked,
            // logged or saved.
            var callback = new Action<bool, List<CurrencyType>>((success, currencies) =>
            {
                if (!success)
                    return;

                GameAnalytics.NewDesignEvent($"UnlockStage:{id}");
                StageController.Instance.UnlockStage(id);

                DataSerialization.SavePlayerData(data.player);
            });
            // The spend is not done here. It is queued as a use-currency component on the fresh
            // entity, and the callback above receives the result.
            entity.AddUseCurrency(false, callback, costs, CurrencyUsage.InteriorUpgrade, id);
        }

        /// <summary>
        /// Returns false both when the player has no record for the stage and when the record is
        /// still locked.
        /// </summary>
        public bool IsUnlocked(string id)
        {
            var player = Pools.sharedInstance.data.player;
            return player.Stages.ContainsKey(id)
                && player.Stages[id].Unlocked;
        }
    }
}
