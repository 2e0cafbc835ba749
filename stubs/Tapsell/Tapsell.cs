// Stand-in for the Tapsell ad SDK: an ad is always available and, when shown, watched to the end.
using System;
using System.Collections.Generic;

namespace TapsellSDK
{
    public class TapsellAd
    {
        public string adId;
        public string zoneId;
    }

    public class TapsellError
    {
        public string message;
    }

    public class TapsellAdFinishedResult
    {
        public string adId;
        public string zoneId;
        public bool completed;
    }

    public class TapsellShowOptions
    {
        public const int ROTATION_UNLOCKED = 3;

        public bool backDisabled;
        public bool immersiveMode;
        public int rotationMode;
        public bool showDialog;
    }

    /// <summary>
    /// No ad network is rebuilt: every request is filled, and a shown ad is watched to the end. The
    /// answers come back on the next pass of the frame loop, as the SDK's callbacks would.
    /// </summary>
    public static class Tapsell
    {
        private static bool _initialized;
        private static int _lastAdId;
        private static Action<TapsellAdFinishedResult> _rewardListener;
        private static readonly HashSet<string> UnshownAds = new HashSet<string>();

        static Tapsell()
        {
            UnityEngine.HostLoop.Resetting += () =>
            {
                _initialized = false;
                _rewardListener = null;
                UnshownAds.Clear();
            };
        }

        public static void initialize(string appKey)
        {
            _initialized = true;
            Console.WriteLine("[Tapsell] initialized");
        }

        public static void setDebugMode(bool debug)
        {
            Console.WriteLine($"[Tapsell] debug mode {debug}");
        }

        public static void setMaxAllowedBandwidthUsagePercentage(int maxPercentage)
        {
            Console.WriteLine($"[Tapsell] bandwidth limited to {maxPercentage}%");
        }

        public static void setRewardListener(Action<TapsellAdFinishedResult> listener)
        {
            _rewardListener = listener;
        }

        public static void requestAd(string zoneId, bool cached, Action<TapsellAd> onAdAvailable,
            Action<string> onNoAdAvailable, Action<TapsellError> onError, Action<string> onNoNetwork,
            Action<TapsellAd> onExpiring)
        {
            if (!_initialized)
            {
                UnityEngine.HostLoop.Post(() => onError(new TapsellError { message = "not initialized" }));
                return;
            }

            var ad = new TapsellAd { adId = "tapsell-ad-" + ++_lastAdId, zoneId = zoneId };
            UnshownAds.Add(ad.adId);
            UnityEngine.HostLoop.Post(() => onAdAvailable(ad));
        }

        /// <summary>
        /// An ad plays once; showing a missing or already shown ad does nothing.
        /// </summary>
        public static void showAd(TapsellAd ad, TapsellShowOptions showOptions)
        {
            if (ad == null || !UnshownAds.Remove(ad.adId))
            {
                Console.WriteLine("[Tapsell] no ad to show");
                return;
            }

            Console.WriteLine($"[Tapsell] showing ad {ad.adId} of zone {ad.zoneId}: watched to the end");
            var result = new TapsellAdFinishedResult { adId = ad.adId, zoneId = ad.zoneId, completed = true };
            UnityEngine.HostLoop.Post(() => _rewardListener?.Invoke(result));
        }
    }
}
