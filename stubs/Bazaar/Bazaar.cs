// Stand-in for the Cafe Bazaar billing plug-in (BazaarPlugin): it answers unpaid, so no purchase is made.
using System;
using System.Collections.Generic;
using System.Linq;

namespace BazaarPlugin
{
    public class BazaarPurchase
    {
        public string PackageName;
        public string ProductId;
        public long PurchaseTime;
        public string PurchaseToken;

        public override string ToString()
        {
            return $"{ProductId} ({PurchaseToken})";
        }
    }

    public class BazaarSkuInfo
    {
        public string ProductId;
    }

    public static class IABEventManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<List<BazaarPurchase>, List<BazaarSkuInfo>> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<BazaarPurchase> purchaseSucceededEvent;
        public static event Action<string> purchaseFailedEvent;
        public static event Action<BazaarPurchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;

        internal static void BillingSupported() => billingSupportedEvent?.Invoke();
        internal static void QueryInventorySucceeded(List<BazaarPurchase> purchases, List<BazaarSkuInfo> skus) => queryInventorySucceededEvent?.Invoke(purchases, skus);
        internal static void QueryInventoryFailed(string error) => queryInventoryFailedEvent?.Invoke(error);
        internal static void PurchaseSucceeded(BazaarPurchase purchase) => purchaseSucceededEvent?.Invoke(purchase);
        internal static void PurchaseFailed(string error) => purchaseFailedEvent?.Invoke(error);
        internal static void ConsumePurchaseSucceeded(BazaarPurchase purchase) => consumePurchaseSucceededEvent?.Invoke(purchase);
        internal static void ConsumePurchaseFailed(string error) => consumePurchaseFailedEvent?.Invoke(error);
    }

    /// <summary>
    /// No payment can be made here: a purchase fails and the inventory holds no purchase. Only a
    /// test's own call to QueueTestPurchase makes the next purchase succeed; the purchase is then
    /// owned until it is consumed. The events arrive on the next pass of the frame loop, as the
    /// plug-in's would.
    /// </summary>
    public static class BazaarIAB
    {
        private static bool _bound;
        private static bool _logging;
        private static readonly Queue<string> QueuedTestTokens = new Queue<string>();
        private static readonly List<BazaarPurchase> Owned = new List<BazaarPurchase>();

        static BazaarIAB()
        {
            UnityEngine.HostLoop.Resetting += () =>
            {
                _bound = false;
                QueuedTestTokens.Clear();
                Owned.Clear();
            };
        }

        /// <summary>
        /// For tests only (nothing in the program calls it): the next purchaseProduct succeeds,
        /// with the purchase token the test gives.
        /// </summary>
        public static void QueueTestPurchase(string purchaseToken)
        {
            QueuedTestTokens.Enqueue(purchaseToken);
        }

        public static void init(string publicKey)
        {
            // The publicKey argument is ignored in this stub; the Bazaar plug-in uses it to verify
            // purchase signatures.
            _bound = true;
            Log("billing service bound");
            UnityEngine.HostLoop.Post(IABEventManager.BillingSupported);
        }

        public static void enableLogging(bool shouldLog)
        {
            _logging = shouldLog;
        }

        public static void unbindService()
        {
            _bound = false;
            Log("billing service unbound");
        }

        public static void queryInventory(string[] skus)
        {
            if (!_bound)
            {
                UnityEngine.HostLoop.Post(() => IABEventManager.QueryInventoryFailed("billing service not bound"));
                return;
            }

            var purchases = Owned.Where(purchase => skus.Contains(purchase.ProductId)).ToList();
            // Each SkuInfo here carries only the product id it was asked for, whereas the plug-in
            // fills its SKU details from the store.
            var skuInfos = skus.Select(sku => new BazaarSkuInfo { ProductId = sku }).ToList();
            Log($"inventory queried: {skus.Length} skus, {purchases.Count} purchases");
            UnityEngine.HostLoop.Post(() => IABEventManager.QueryInventorySucceeded(purchases, skuInfos));
        }

        public static void purchaseProduct(string sku)
        {
            if (!_bound || QueuedTestTokens.Count == 0)
            {
                Log($"purchase of {sku} not made: no payment");
                UnityEngine.HostLoop.Post(() => IABEventManager.PurchaseFailed("no payment was made"));
                return;
            }

            var purchase = new BazaarPurchase
            {
                PackageName = UnityEngine.Application.identifier,
                ProductId = sku,
                PurchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                PurchaseToken = QueuedTestTokens.Dequeue()
            };
            Owned.Add(purchase);
            Log($"purchase of {sku} made (queued by a test)");
            UnityEngine.HostLoop.Post(() => IABEventManager.PurchaseSucceeded(purchase));
        }

        public static void consumeProduct(string sku)
        {
            var purchase = Owned.FirstOrDefault(owned => owned.ProductId == sku);
            if (!_bound || purchase == null)
            {
                UnityEngine.HostLoop.Post(() => IABEventManager.ConsumePurchaseFailed($"{sku} is not owned"));
                return;
            }

            Owned.Remove(purchase);
            Log($"purchase of {sku} consumed");
            UnityEngine.HostLoop.Post(() => IABEventManager.ConsumePurchaseSucceeded(purchase));
        }

        private static void Log(string message)
        {
            if (_logging)
            {
                Console.WriteLine("[BazaarIAB] " + message);
            }
        }
    }
}
