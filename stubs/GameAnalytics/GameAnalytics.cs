// Stand-in for the GameAnalytics SDK: GameAnalytics (compiled into the game beside its vendored GAEnums.cs).
using System;

namespace GameAnalyticsSDK
{
    /// <summary>
    /// Holds the SDK's state and prints each event it would send. Events before Initialize are
    /// dropped, as the SDK does.
    /// </summary>
    public static class GameAnalytics
    {
        private static bool _initialized;
        private static string _customDimension01;

        static GameAnalytics()
        {
            UnityEngine.HostLoop.Resetting += () =>
            {
                _initialized = false;
                _customDimension01 = null;
            };
        }

        public static void Initialize()
        {
            if (_initialized)
            {
                return;
            }

            _initialized = true;
            Console.WriteLine("[GameAnalytics] initialized");
        }

        public static void SetCustomDimension01(string customDimension)
        {
            _customDimension01 = customDimension;
            Console.WriteLine($"[GameAnalytics] custom dimension 01 = {customDimension}");
        }

        public static void NewDesignEvent(string eventName)
        {
            Send($"design {eventName}");
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Send($"design {eventName} value={eventValue}");
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02)
        {
            Send($"progression {progressionStatus} {progression01}:{progression02}");
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, int score)
        {
            Send($"progression {progressionStatus} {progression01}:{progression02} score={score}");
        }

        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            Send($"resource {flowType} {currency} {amount} {itemType}:{itemId}");
        }

        public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
        {
            Send($"business {currency} {amount} {itemType}:{itemId} cart={cartType}");
        }

        private static void Send(string description)
        {
            if (!_initialized)
            {
                Console.WriteLine($"[GameAnalytics] not initialized, dropped: {description}");
                return;
            }

            var dimension = _customDimension01 == null ? string.Empty : $" (dimension01 {_customDimension01})";
            Console.WriteLine($"[GameAnalytics] {description}{dimension}");
        }
    }
}
