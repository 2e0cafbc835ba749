/*
 * Runs in-app purchases through the Cafe Bazaar billing plugin: once game data is loaded it starts
 * billing, listens to the plugin's static events, and moves each purchase through server
 * verification, consumption and delivery. A purchase, whether new or found by the inventory query
 * that follows billing support, is posted to a verification endpoint. A passing status leads to
 * analytics reporting and a consume call. Only the consume-success event grants the pack's
 * currencies, updates shopping stats, appends a bill and saves the player. Failures at each stage
 * log an analytics event and show a notification.
 */
using System;
using System.Collections;
using System.Linq;
using BazaarPlugin;
using DoozyUI;
using Entitas;
using Dralerio.Component.Currency;
using Dralerio.Component.GameData;
using Dralerio.Component.PlayerData;
using Dralerio.LevelDesign;
using Dralerio.Ui.Controllers;
using Dralerio.Utilities;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.Events;

namespace Dralerio
{
    public class CafeBazaarController : MonoBehaviour
    {
        /// <summary>
        /// Becomes true when billingSupportedEvent runs and starts out false.
        /// </summary>
        public static bool Ready { get; private set; }

        /// <summary>
        /// SKUs of unexpired shop items, rebuilt on each billing-support event and handed to the
        /// inventory query.
        /// </summary>
        private string[] localSkus;
        /// <summary>
        /// Overwritten with android.os.Build.SERIAL once billing support is reported.
        /// </summary>
        private string deviceSerialNumber = "Unity";

        /// <summary>
        /// Subscribes to the plugin's static events. OnDisable removes the same handlers, so
        /// re-enabling never stacks duplicate handlers and a disabled controller stops receiving
        /// callbacks.
        /// </summary>
        private void OnEnable()
        {
            IABEventManager.billingSupportedEvent += billingSupportedEvent;
            IABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
            IABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
            IABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
            IABEventManager.purchaseFailedEvent += purchaseFailedEvent;
            IABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
            IABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
        }

        private void Start()
        {
            StartCoroutine(Init());
        }

        /// <summary>
        /// Checks once per frame until the data pool exists and holds game data, because the
        /// billing callbacks read shop items from it. Only then are logging and the billing service
        /// started.
        /// </summary>
        private IEnumerator Init()
        {
            while (Pools.sharedInstance.data == null || !Pools.sharedInstance.data.hasGame)
            {
                yield return new WaitForEndOfFrame();
            }

            BazaarIAB.enableLogging(Kernel.Instance.isTestVersion);
            BazaarIAB.init("YOUR_BAZAAR_RSA_PUBLIC_KEY");
        }

        private void OnDisable()
        {
            IABEventManager.billingSupportedEvent -= billingSupportedEvent;
            IABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
            IABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
            IABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
            IABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
            IABEventManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
            IABEventManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
        }

        /// <summary>
        /// Releases the billing service binding when the object is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            BazaarIAB.unbindService();
        }

        private void billingSupportedEvent()
        {
            Debug.Log("billingSupportedEvent");
            GameAnalytics.NewDesignEvent("IAP:BillingSupported");

            Ready = true;

            var pool = Pools.sharedInstance.data;
            var game = pool.game;
            var now = DateTime.UtcNow;

            // Example: an unexpired item with Sku A and DiscountSku B, plus one with only Sku C,
            // yields [A, B, C]. Expired items are left out, so their SKUs are not queried.
            localSkus = game.ShopItems.Values.Where(item => item.ExpiryTime > now)
                .SelectMany(item => string.IsNullOrEmpty(item.DiscountSku)
                    ? new[] {item.Sku}
                    : new[] {item.Sku, item.DiscountSku}).ToArray();

            // A throwing query is only logged, so the serial number below is still read.
            try
            {
                BazaarIAB.queryInventory(localSkus);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }

            // Reads the static SERIAL field of android.os.Build through Unity's Java bridge.
            var androidBuild = new AndroidJavaObject("android.os.Build");
            deviceSerialNumber = androidBuild.GetStatic<string>("SERIAL");
        }

        private void billingNotSupportedEvent(string error)
        {
            Debug.Log("billingNotSupportedEvent: " + error);
            GameAnalytics.NewDesignEvent($"IAP:BillingNotSupported:{error}");

            Ready = false;
        }

        private void queryInventorySucceededEvent(global::System.Collections.Generic.List<BazaarPurchase> purchases,
            global::System.Collections.Generic.List<BazaarSkuInfo> skus)
        {
            Debug.LogFormat("queryInventorySucceededEvent. total skus: {0}, total purchases: {1}", skus.Count,
                purchases.Count);

            GameAnalytics.NewDesignEvent($"IAP:QueryInventorySucceeded:Purchases_{purchases.Count}");

            // Only the first returned purchase is sent for verification; this handler does nothing
            // with the rest.
            if (purchases.Count > 0)
            {
                VerifyPurchase(purchases[0]);
            }
        }

        private void queryInventoryFailedEvent(string error)
        {
            Debug.Log("queryInventoryFailedEvent: " + error);
            GameAnalytics.NewDesignEvent($"IAP:QueryInventoryFailed:{error}");
        }

        /// <summary>
        /// Posts the purchase to the verification server as form data and routes the outcome to
        /// OnVerifyPurchaseSucceeded or OnVerifyPurchaseFailed. Both the response callback and the
        /// request-failure callback end in one of these two.
        /// </summary>
        private async void VerifyPurchase(BazaarPurchase purchase)
        {
            Debug.Log("validating purchase: " + purchase.ProductId);

            // The price sent is FinalPrice() at verification time, so it reflects the discount
            // conditions as they hold now. Single requires exactly one shop item whose Sku or
            // DiscountSku equals the product id, and throws otherwise.
            var values = new global::System.Collections.Generic.Dictionary<string, string>
            {
                {"u", Pools.sharedInstance.data.player.deviceID},
                {"p", "YOUR_VERIFICATION_SECRET"},
                {"v", Application.version},
                {"market", "0"},
                {"token", purchase.PurchaseToken},
                {"sku", purchase.ProductId},
                {
                    "price", Pools.sharedInstance.data.game.ShopItems.Values
                        .Single(item => item.Sku == purchase.ProductId || item.DiscountSku == purchase.ProductId)
                        .FinalPrice().ToString()
                },
            };

            var content = new global::System.Net.Http.FormUrlEncodedContent(values);

            HttpClientUtility.PostToVerificaion("babapaz/purchase_verification/verify_v2.php", content, "[CafeBazaarController] Verification", res =>
            {
                if (string.IsNullOrEmpty(res))
                {
                    OnVerifyPurchaseFailed("verification request returned empty response");
                    return;
                }
                    
                try
                {
                    var data = JsonUtility.FromJson<VerJson>(res);

                    // Status 10 passes, and status 0 is logged as a server malfunction but still
                    // treated as a pass. Status -10 and every other status fail; for example, a
                    // status of -10 leads to OnVerifyPurchaseFailed.
                    switch (data.status)
                    {
                        case 10:
                            OnVerifyPurchaseSucceeded(purchase);
                            break;

                        case 0:
                            Debug.LogWarning("Verification Server Malfunction: response: " + res);
                            OnVerifyPurchaseSucceeded(purchase);
                            break;

                        case -10:
                            OnVerifyPurchaseFailed("purchase not found in Bazaar. response: " + res);
                            break;

                        default:
                            OnVerifyPurchaseFailed("not supported status code. response: " + res);
                            break;
                    }
                }
                catch
                {
                    // Any exception from parsing, or from the success and failure handlers called
                    // above, lands here and is reported as a parse failure.
                    OnVerifyPurchaseFailed("Couldn't parse response:   " + res);
                }
            }, () => OnVerifyPurchaseFailed("verification request failed"));
        }

        /// <summary>
        /// Reports the verified purchase, records the level of a first purchase, notifies AdTrack
        /// and asks Bazaar to consume the product. Goods are granted later, in
        /// consumePurchaseSucceededEvent.
        /// </summary>
        private void OnVerifyPurchaseSucceeded(BazaarPurchase purchase)
        {
            Debug.Log("purchase validated successfully: " + purchase.ProductId);
            GameAnalytics.NewDesignEvent($"IAP:VerifyPurchaseSucceeded:{purchase.ProductId}");

            var pool = Pools.sharedInstance.data;
            var packageSku = purchase.ProductId;
            var shopItem = pool.game.ShopItems.Values.Single(item =>
                item.Sku == packageSku || item.DiscountSku == packageSku);

            // Reports the list Price, while the AdTrack call below sends FinalPrice().
            GameAnalytics.NewBusinessEvent("IRR", shopItem.Price, shopItem.ItemType.ToString(), shopItem.Id,
                shopItem.CartType.ToString());

            // PayingUser is still false for a first purchase at this point, because
            // GivePurchasedPackageToUser sets it only after consumption succeeds.
            if (!pool.player.PayingUser)
            {
                var levelId = "noob";
                // Stages are walked in Index order and levelId is overwritten each time, so it
                // ends as the last unlocked stage with its level progress. For example, if s1 and
                // s2 are both unlocked and s2 has progress 4, the result is s2_4. If no stage is
                // unlocked, levelId stays noob.
                var stages = pool.game.Stages.Values.OrderBy(stage => stage.Index);

                foreach (var stage in stages)
                {
                    // Check if player has unlocked this stage, if not -> skip
                    if (!pool.player.Stages.ContainsKey(stage.Id) || !pool.player.Stages[stage.Id].Unlocked)
                    {
                        continue;
                    }

                    var playerStageData = StatHelper.GetPlayerStageData(stage.Id);

                    // compute progress in levels
                    StageController.Instance.ComputeLevelsProgress(playerStageData);

                    var normalLevelInStageProgress = playerStageData.LevelsProgress;

                    levelId = $"{stage.Id}_{normalLevelInStageProgress}";
                }

                GameAnalytics.NewDesignEvent($"FirstPurchaseLevel:{levelId}");
            }

            AdTrackManager.SendPurchase("YOUR_ADTRACK_APP_TOKEN",
                "YOUR_ADTRACK_SECRET",
                "YOUR_ADTRACK_EVENT_TOKEN", purchase.PurchaseToken, purchase.ProductId,
                shopItem.FinalPrice());
            // Consumption is requested last, and delivery waits for the plugin's consume-success
            // event.
            BazaarIAB.consumeProduct(purchase.ProductId);
        }

        /// <summary>
        /// The purchase is not consumed on this path; the player only gets a notification.
        /// </summary>
        private void OnVerifyPurchaseFailed(string error)
        {
            Debug.LogWarning("purchase verification failed: " + error);
            GameAnalytics.NewDesignEvent($"IAP:VerifyPurchaseFailed:{error}");

            UIManager.
               ShowNotification(
                   PrefabRepository.Instance.PopupBack,
                   -1,
                   false,
                   "خرید کافه بازاری",
                   "مشکل در تایید پرداخت",
                   PrefabRepository.Instance.GemIcon);
        }

        private void purchaseSucceededEvent(BazaarPurchase purchase)
        {
            Debug.Log("purchaseSucceededEvent: " + purchase);
            GameAnalytics.NewDesignEvent($"IAP:PurchaseSucceeded:{purchase.PackageName}");

            // Every new purchase goes through server verification before anything is granted.
            VerifyPurchase(purchase);
        }

        private void purchaseFailedEvent(string error)
        {
            Debug.Log("purchaseFailedEvent: " + error);
            GameAnalytics.NewDesignEvent($"IAP:PurchaseFailed:{error}");
            UIManager.
                ShowNotification(PrefabRepository.Instance.PopupBack, -1, false, "خرید کافه بازاری","خرید انجام نشد." ,PrefabRepository.Instance.GemIcon);
        }

        private void consumePurchaseSucceededEvent(BazaarPurchase purchase)
        {
            Debug.Log("consumePurchaseSucceededEvent: " + purchase.ProductId);
            GameAnalytics.NewDesignEvent($"IAP:ConsumePurchaseSucceeded:{purchase.ProductId}");

            // PurchaseTime is divided by 1000 with integer division, so 5123 becomes 5.
            GivePurchasedPackageToUser(purchase.ProductId, purchase.PurchaseTime / 1000, purchase.PurchaseToken);
        }

        private void consumePurchaseFailedEvent(string error)
        {
            Debug.Log("consumePurchaseFailedEvent: " + error);
            GameAnalytics.NewDesignEvent($"IAP:ConsumePurchaseFailed:{error}");

            UIManager.
               ShowNotification(
                   PrefabRepository.Instance.PopupBack,
                   -1,
                   true, 
                   "خرید کافه بازاری",
                   "مشکل در اعمال خرید. لطفا بازی را دوباره اجرا کنید",
                   PrefabRepository.Instance.GemIcon);

        }

        /// <summary>
        /// Grants a purchased pack and records it. It marks the player as paying, queues an
        /// AddCurrency entity for each gem or gold item in the pack, bumps the shopping counters
        /// for the pack's type, appends a Bill, saves the player and shows the success popup.
        /// Because it is static, it needs only the data pool and no controller instance.
        /// </summary>
        public static void GivePurchasedPackageToUser(string sku, long purchaseTime, string token)
        {
            var pool = Pools.sharedInstance.data;
            var player = pool.player;

            if (!player.PayingUser)
            {
                player.PayingUser = true;
            }

            // Single throws unless exactly one shop item matches sku through either Sku or
            // DiscountSku.
            var item = pool.game.ShopItems.Values.Single(x => x.Sku == sku || x.DiscountSku == sku);
            // A pack holding gem items of 50 and 100 creates two separate AddCurrency entities,
            // not one entity of 150.
            foreach (var inApp in item.Items)
            {
                switch (inApp.ItemType)
                {
                    case ShopItem.Item.Type.GemPack:
                        pool.CreateEntity().AddAddCurrency(CurrencyType.Gem, inApp.Amount, CurrencySource.Shop, item.Id);
                        break;

                    case ShopItem.Item.Type.GoldPack:
                        pool.CreateEntity().AddAddCurrency(CurrencyType.Gold, inApp.Amount, CurrencySource.Shop, item.Id);
                        break;
                }
            }

            // Spending totals add item.Price, not FinalPrice(). SpecialPackMini and SpecialPack
            // share the bundle counters. Any other type only logs an error, and the bill and save
            // below still happen.
            switch (item.ItemType)
            {
                case ShopItemType.GemPack:
                    player.ShoppingInfo.gemPurchases += 1;
                    player.ShoppingInfo.spentMoneyForGem += item.Price;
                    break;

                case ShopItemType.GoldPack:
                    player.ShoppingInfo.goldPurchases += 1;
                    player.ShoppingInfo.spentMoneyForGold += item.Price;
                    break;

                case ShopItemType.SpecialPackMini:
                case ShopItemType.SpecialPack:
                    player.ShoppingInfo.bundlePurchases += 1;
                    player.ShoppingInfo.spentMoneyForBundle += item.Price;
                    break;

                default:
                    Debug.LogError("wrong shop item info");
                    break;
            }

            var bills = player.ShoppingInfo.Bills;

            bills.Add(new Bill
            {
                PackageSku = sku,
                PurchaseTimestamp = purchaseTime,
                Price = item.Price,
                PlayerLevel = player.Level,
                Token = token
            });

            // Saving comes after the counters and the bill are updated, so both are included in
            // the saved data.
            DataSerialization.SavePlayerData(player);
            
            AnalyticsManager.Log(false);

            var popup = UIManager.ShowNotification(PrefabRepository.Instance.PopupSuccessfulPurchase);
            var view = popup.GetComponent<Dralerio.Ui.Views.SuccessfulPurchaseView>();
            view.SetData(item);
        }
    }

    /// <summary>
    /// Marked Serializable with public fields so JsonUtility can fill status and info from the
    /// verification response.
    /// </summary>
    [Serializable]
    internal class VerJson
    {
        public int status;
        public string info;
    }
}
