/*
 * Reports an install event and purchases through a BenchmarkSDK instance, and keeps unsent
 * purchases in a serialized cache file so they can be resent. Init must run first. It creates the
 * SDK, loads the cache or starts an empty one, and sends the install request on a worker thread;
 * only if that succeeds with status 0 does it retry the cached purchases. SendPurchase adds its
 * purchase to the cache, waits for Init's install request, then sends the purchase, saving the
 * cache on failure and dropping the entry on success. Both methods are async void, so callers
 * cannot await them or catch their exceptions.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Dralerio;
using EltaDor.Benchmark;

public static class AdTrackManager
{
    [System.Serializable]
    public class PurchaseCache
    {
        public string ClientID;
        public string ClientSecret;
        public string RefreshToken;
        public string PurchaseToken;
        public string PurchaseSKU;
        public int Price;
        
        public PurchaseCache(string clientID, string clientSecret, string refreshToken, string purchaseToken, string purchaseSKU, int price)
        {
            ClientID = clientID;
            ClientSecret = clientSecret;
            RefreshToken = refreshToken;
            PurchaseToken = purchaseToken;
            PurchaseSKU = purchaseSKU;
            Price = price;
        }
    }

    [System.Serializable]
    public class Cache
    {
        public bool NeedToSendInstallEvent;
        /// <summary>
        /// Purchases whose send has not yet succeeded; SendPurchase adds one per call and Init
        /// removes entries as retries succeed.
        /// </summary>
        public List<PurchaseCache> purchases = new List<PurchaseCache>();
    }
    
    [System.Serializable]
    public class ResponseJson
    {
        public int status;
        public string info;
    }
    
    // Tracker codes of this app; hidden, like the AdTrack tokens in CafeBazaarController.
    private const string InstallCode = "YOUR_ADTRACK_INSTALL_CODE";
    private const string PurchaseCode = "YOUR_ADTRACK_PURCHASE_CODE";

    private static BenchmarkSDK _sdk;
    private static Cache _cache;
    /// <summary>
    /// Holds only the install request, so SendPurchase waits for that and not for Init's purchase
    /// retries.
    /// </summary>
    private static Task<bool> _initTask;
    private static ResponseJson _responseJson;

    public static async void Init(string deviceid)
    {
        _sdk = new BenchmarkSDK(InstallCode, PurchaseCode, deviceid);
        // A null result from Load falls back to a new Cache with no purchases.
        _cache = FileUtility.Load<Cache>("cache.dat") ?? new Cache();

        var successfullySentTokens = new List<string>();
        var response = "";
        // The lambda writes the captured response through out. A false result or an empty response
        // marks the install as unsent, saves that flag and skips the purchase retries.
        bool ok = await (_initTask = Task.Run(() => _sdk.SendInstallRequest(out response)));
        if (!ok || response == "")
        {
            _cache.NeedToSendInstallEvent = true;
            FileUtility.Save(_cache, "cache.dat");
            return;
        }
        else
        {
            _cache.NeedToSendInstallEvent = false;
        }
        
        _responseJson = UnityEngine.JsonUtility.FromJson<ResponseJson>(response);
        // Only status 0 counts as accepted; any other status keeps the install flagged and returns
        // before purchases are retried.
        if ( _responseJson.status == 0 )
        {
            _cache.NeedToSendInstallEvent = false;
            FileUtility.Save(_cache, "cache.dat");
        }
        else
        {
            _cache.NeedToSendInstallEvent = true;
            FileUtility.Save(_cache, "cache.dat");
            return;
        }
        
        var failedToSend = _cache.purchases.FindAll(item => !successfullySentTokens.Contains(item.PurchaseToken));
        if (failedToSend.Count > 0)
        {
            if (Kernel.Instance.developerMode)
                UnityEngine.Debug.Log($"[AdTrackManager] Found {failedToSend.Count} entries not yet sent. Resending ...");
            
            // Removing from _cache.purchases inside the loop is allowed because the loop walks the
            // separate list that FindAll returned.
            foreach (var item in failedToSend)
            {
                bool wasSuccess = await Task.Run(() => _sdk.SendCafebazaarPurchaseRequest(
                    BenchmarkSDK.Market.Cafebazaar,
                    item.ClientID,
                    item.ClientSecret,
                    item.RefreshToken,
                    item.PurchaseToken,
                    item.PurchaseSKU,
                    item.Price
                    ));
            
                if (wasSuccess)
                    _cache.purchases.Remove(item);
            }

            if (Kernel.Instance.developerMode)
                UnityEngine.Debug.Log($"[AdTrackManager] Retries complete. Remaining: {_cache.purchases.Count}");
            
            // Saved whenever an entry was sent, so the file no longer holds the sent ones.
            if (_cache.purchases.Count != failedToSend.Count)
                FileUtility.Save(_cache, "cache.dat");
        }
    }

    public static async void SendPurchase(string clientID, string clientSecret, string refreshToken, string purchaseToken, string purchaseSKU, int price)
    {
        var item = new PurchaseCache(clientID, clientSecret, refreshToken, purchaseToken, purchaseSKU, price);
        // Added before sending, so a failed send leaves it in the cache for the next Init to
        // retry.
        _cache.purchases.Add(item);
        
        if (_initTask != null)
            await _initTask;
        
        var success = await Task.Run(() =>
        {
            return _sdk.SendCafebazaarPurchaseRequest(
                BenchmarkSDK.Market.Cafebazaar,
                clientID,
                clientSecret,
                refreshToken,
                purchaseToken,
                purchaseSKU,
                price
            );
        });
        
        if (Dralerio.Kernel.Instance.developerMode)
            UnityEngine.Debug.Log($"[AdTrackManager] SendPurchase result: {success}");
        
        // On failure the whole cache, including this entry, is written to disk; on success the
        // entry is removed in memory only, with no save.
        if (!success) FileUtility.Save(_cache, "cache.dat");
        else _cache.purchases.Remove(item);
    }
}
