// Stand-in for the Tapligh rewarded-ad SDK: an ad is always loaded, watched to the end, and its token verifies.
using System;
using System.Collections.Generic;

public enum AdResult
{
    AD_CLICKED,
    AD_IMAGE_CLOSED,
    AD_VIDEO_CLOSED_AFTER_FULL_VIEW,
    AD_VIDEO_CLOSED_ON_VIEW,
    BAD_TOKEN_USED,
    INTERNAL_ERROR,
    NO_AD_READY,
    NO_INTERNET_ACSSES,
    SKIP_AND_CLICKED,
    SKIP_AND_CLOSED,
    TOKEN_EXPIRED
}

public enum LoadErrorStatus
{
    AD_UNIT_DISABLED,
    AD_UNIT_NOT_FOUND,
    AD_UNIT_NOT_READY,
    APP_NOT_FOUND,
    INTERNAL_ERROR,
    NO_AD_READY,
    NO_INTERNET_ACCSSES
}

public enum TokenResult
{
    INTERNAL_ERROR,
    NOT_USED,
    SUCCESS,
    TOKEN_EXPIRED,
    TOKEN_NOT_FOUND
}

namespace Tapligh
{
    /// <summary>
    /// No ad network is rebuilt: a load is always filled, a shown ad is watched to the end and
    /// earns its reward, and a watched ad's token verifies once. The listeners are called on the
    /// next pass of the frame loop, as the SDK's callbacks would be.
    /// </summary>
    public static class Reward
    {
        private static bool _initialized;
        private static int _lastToken;
        /// <summary>Loaded, not yet shown ads: unit code to token.</summary>
        private static readonly Dictionary<string, string> LoadedAds = new Dictionary<string, string>();
        private static readonly HashSet<string> UnshownTokens = new HashSet<string>();
        private static readonly HashSet<string> WatchedTokens = new HashSet<string>();

        static Reward()
        {
            UnityEngine.HostLoop.Resetting += () =>
            {
                _initialized = false;
                LoadedAds.Clear();
                UnshownTokens.Clear();
                WatchedTokens.Clear();
            };
        }

        public static Action<string, string> OnLoadReadyListener { get; set; }
        public static Action<string, LoadErrorStatus> OnLoadErrorListener { get; set; }
        public static Action<AdResult, string> OnAdListener { get; set; }
        public static Action<string> OnRewardReadyListener { get; set; }
        public static Action<TokenResult> OnTokenVerifyFinishedListener { get; set; }

        public static void Initialize(string token, bool testMode)
        {
            _initialized = true;
            Console.WriteLine("[Tapligh] initialized" + (testMode ? " in test mode" : string.Empty));
        }

        public static bool IsInitializeDone()
        {
            return _initialized;
        }

        public static void LoadAd(string unitCode)
        {
            if (!_initialized)
            {
                UnityEngine.HostLoop.Post(() => OnLoadErrorListener?.Invoke(unitCode, LoadErrorStatus.INTERNAL_ERROR));
                return;
            }

            var token = "tapligh-ad-" + ++_lastToken;
            LoadedAds[unitCode] = token;
            UnshownTokens.Add(token);
            UnityEngine.HostLoop.Post(() => OnLoadReadyListener?.Invoke(unitCode, token));
        }

        public static void ShowAd(string unitCode)
        {
            if (!LoadedAds.TryGetValue(unitCode, out var token))
            {
                UnityEngine.HostLoop.Post(() => OnAdListener?.Invoke(AdResult.NO_AD_READY, string.Empty));
                return;
            }

            LoadedAds.Remove(unitCode);
            UnshownTokens.Remove(token);
            WatchedTokens.Add(token);
            Console.WriteLine($"[Tapligh] showing ad {token}: watched to the end");
            UnityEngine.HostLoop.Post(() =>
            {
                OnRewardReadyListener?.Invoke("1");
                OnAdListener?.Invoke(AdResult.AD_VIDEO_CLOSED_AFTER_FULL_VIEW, token);
            });
        }

        /// <summary>
        /// A watched ad's token verifies once; a loaded but unshown one is not used yet; any other
        /// is unknown.
        /// </summary>
        public static void VerifyToken(string token)
        {
            TokenResult result;
            if (WatchedTokens.Remove(token))
            {
                result = TokenResult.SUCCESS;
            }
            else if (UnshownTokens.Contains(token))
            {
                result = TokenResult.NOT_USED;
            }
            else
            {
                result = TokenResult.TOKEN_NOT_FOUND;
            }

            Console.WriteLine($"[Tapligh] token {token} verified: {result}");
            UnityEngine.HostLoop.Post(() => OnTokenVerifyFinishedListener?.Invoke(result));
        }
    }
}
