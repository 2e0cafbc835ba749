/*
 * Runs the shop screen's two scrollable tabs, with gems on page 0 and gold on page 1. Awake caches
 * the scrollbar images and the child images of the prev/next buttons. OnShow records a shop visit
 * for the player's current level, saves the player, and starts the LoadData coroutine. LoadData
 * spins a loading indicator while waiting up to three seconds for CafeBazaarController.Ready, then
 * fills each tab with unexpired, on-sale items. Each spawned item is remembered with its source
 * prefab in shopUiItems, so OnHide can hand it back through FastDestroy and clear the map before
 * the next show fills the tabs again.
 */
using DG.Tweening;
using Entitas;
using Dralerio.Component.GameData;
using Dralerio.Component.PlayerData;
using Dralerio.Ui.Views;
using Dralerio.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Dralerio.Ui.Controllers
{
    /// <summary>
    /// Pairs a shop item type with the prefab that displays it. PopulatePage needs exactly one
    /// entry for each type that can appear.
    /// </summary>
    [Serializable]
    public class ShopTypePrefab
    {
        public ShopItemType Type;
        public GameObject Prefab;
    }

    public class ShopPageController : MonoBehaviour
    {
        /// <summary>
        /// Index 0 is the gem tab and index 1 the gold tab, matching the page ids that
        /// OnPageChanged receives.
        /// </summary>
        private Image[] _cachedScrollbarImages = null;
        private Image[] _cachedPrevScrollButtonImages = null;
        private Image[] _cachedNextScrollButtonImages = null;

        public ShopTypePrefab[] TypePrefabs;

        public ScrollRect ScrollGem;
        public ScrollRect ScrollGold;
        public GameObject NextButton;
        public GameObject PrevButton;
        public GameObject LoadingRoot;
        public Image LoadingImage;

        /// <summary>
        /// Set once the first load finishes. After that, later shows skip the wait loop even if the
        /// store still reports not ready.
        /// </summary>
        private bool _cafeBazaarinited;
        /// <summary>
        /// Last page shown. LoadData reapplies it after hiding the buttons.
        /// </summary>
        private int _pageId;

        /// <summary>
        /// Maps each spawned item instance to the prefab it came from. OnHide needs both values for
        /// FastDestroy.
        /// </summary>
        private readonly Dictionary<GameObject, GameObject> shopUiItems = new Dictionary<GameObject, GameObject>();


        private void Awake()
        {
            _cachedScrollbarImages = new Image[2];
            _cachedScrollbarImages[0] = ScrollGem.verticalScrollbar.GetComponentInChildren<Image>();
            _cachedScrollbarImages[1] = ScrollGold.verticalScrollbar.GetComponentInChildren<Image>();

            // Holds one image per child. OnPageChanged enables child pageId-1 here and child
            // pageId+1 on the next button, so children are read in page order.
            _cachedPrevScrollButtonImages = new Image[PrevButton.transform.childCount];
            for (int i = 0; i < PrevButton.transform.childCount; i++)
            {
                _cachedPrevScrollButtonImages[i] = PrevButton.transform.GetChild(i).GetComponent<Image>();
            }

            _cachedNextScrollButtonImages = new Image[NextButton.transform.childCount];
            for (int i = 0; i < NextButton.transform.childCount; i++)
            {
                _cachedNextScrollButtonImages[i] = NextButton.transform.GetChild(i).GetComponent<Image>();
            }
        }

        public void OnHide()
        {
            foreach (KeyValuePair<GameObject, GameObject> pair in this.shopUiItems)
            {
                pair.Key.FastDestroy(pair.Value);
            }
            this.shopUiItems.Clear();
        }

        public void OnShow()
        {
            Pool poolEntities = Pools.sharedInstance.data;

            Player player = poolEntities.player;
            int currentStatLengths = player.playerLevelStats.Count;
            // Pads the list so that index player.Level exists. For example, Level 3 with 2 entries
            // adds entries at indices 2 and 3, each copying the last averageStars. An empty list
            // uses 0.
            if(currentStatLengths < player.Level + 1)
            {
                float lastAverageStars = currentStatLengths <= 0 ? 0.0f
                    : player.playerLevelStats[currentStatLengths - 1].averageStars;

                for (int i = 0; i < player.Level + 1 - currentStatLengths; i++)
                {
                    player.playerLevelStats.Add(new PlayerLevelStat{ shopVisits = 0, averageStars = lastAverageStars});
                }
            }
            player.playerLevelStats[player.Level].shopVisits++;

            // Saves the visit count before loading starts, so it persists even if the shop is left
            // early.
            DataSerialization.SavePlayerData(player);

            this.StartCoroutine(LoadData());
        }

        private IEnumerator LoadData()
        {
            LoadingRoot.SetActive(true);
            PrevButton.SetActive(false);
            NextButton.SetActive(false);

            // Stops any earlier spin and resets the rotation, so repeated shows do not stack
            // tweens on the same transform.
            LoadingImage.transform.DOKill();
            LoadingImage.transform.rotation = Quaternion.identity;
            // Spins a half turn every 0.75 s, forever, until it is killed after the wait below.
            Tween loadingTween = LoadingImage.transform.DOLocalRotate(new Vector3(0, 0, 180), 0.75f, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Incremental);

            Dictionary<string, object> customShopEvent = new Dictionary<string, object>(2);
            customShopEvent.Add("Ready", CafeBazaarController.Ready ? 1 : 0);
            customShopEvent.Add("TimeSinceStartup", Time.realtimeSinceStartup);
            Fabric.Answers.Answers.LogCustom("CafeBazaarState", customShopEvent);

            float startTime = Time.realtimeSinceStartup;
            // Stops waiting when the store is ready, when a previous load already finished, or
            // after 3 s of real time. On timeout the page is still populated. WaitForEndOfFrame
            // yields once per frame.
            while (!CafeBazaarController.Ready && !_cafeBazaarinited)
            {
                float elapsed = Time.realtimeSinceStartup - startTime;
                if (elapsed > 3) // Timed out
                    break;
                yield return new WaitForEndOfFrame();
            }

            loadingTween.Kill(false);
            LoadingRoot.SetActive(false);
            // Brings the prev/next buttons and scrollbars back to the stored page, since they were
            // hidden at the start of loading.
            OnPageChanged(_pageId);

            GameComponent gameData = Pools.sharedInstance.data.game;
            DateTime now = DateTime.UtcNow;
            Player playerData = Pools.sharedInstance.data.player;

            // Lazy query that runs again in each PopulatePage call. Items whose ExpiryTime is not
            // later than now are dropped.
            IEnumerable<ShopItem> validItems = gameData.ShopItems.Values.Where(item => item.ExpiryTime > now);

            //Gem Tab
            PopulatePage(validItems.Where(item => (item.ItemType == ShopItemType.GemPack || item.ItemType == ShopItemType.SpecialPackMini || item.ItemType == ShopItemType.SpecialPack) && item.IsOnSale()),
                ScrollGem.content);

            //Gold Tab
            PopulatePage(validItems.Where(item => (item.ItemType == ShopItemType.GoldPack || item.ItemType == ShopItemType.SpecialPackMini || item.ItemType == ShopItemType.SpecialPack) && item.IsOnSale()),
                ScrollGold.content);             

            _cafeBazaarinited = true;
        }

        private void PopulatePage(IEnumerable<ShopItem> shopItems, Transform root)
        {
            foreach (ShopItem shopItem in shopItems)
            {
                // Single throws if the type has no prefab entry or has more than one. Special
                // packs match both tab filters, so each gets an instance in both tabs.
                GameObject prefab = TypePrefabs.Single(typePrefab => typePrefab.Type == shopItem.ItemType).Prefab;
                GameObject sinlgeShopItem = prefab.FastInstantiate(root);
                // Each instance is new, so the key cannot collide.
                this.shopUiItems.Add(sinlgeShopItem, prefab);
                ShopItemView shopItemView = sinlgeShopItem.GetComponent<ShopItemView>();
                shopItemView.SetData(shopItem);
            }
        }

        public void OnPageChanged(int pageId)
        {
            _pageId = pageId;
            for (int i = 0; i < _cachedScrollbarImages.Length; i++)
            {
                Image image = _cachedScrollbarImages[i];
                // Only the current page's scrollbar image stays visible.
                image.enabled = i == pageId;
            }

            // Page 0 has no previous page and page 1 has no next page. On page 0 the next button
            // shows its child 1, and on page 1 the prev button shows its child 0.
            if (pageId == 0)
            {
                PrevButton.SetActive(false);
            }
            else
            {
                PrevButton.SetActive(true);
                for (int i = 0; i < _cachedPrevScrollButtonImages.Length; i++)
                {
                    _cachedPrevScrollButtonImages[i].enabled = (pageId - 1) == i;
                }
            }

            if (pageId == 1)
            {
                NextButton.SetActive(false);
            }
            else
            {
                NextButton.SetActive(true);
                for (int i = 0; i < _cachedNextScrollButtonImages.Length; i++)
                {
                    _cachedNextScrollButtonImages[i].enabled = (pageId + 1) == i;
                }
            }
        }       
    }
}
