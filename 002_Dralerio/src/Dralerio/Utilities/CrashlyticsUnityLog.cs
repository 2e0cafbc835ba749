using UnityEngine;
using Fabric.Crashlytics;

namespace Dralerio.Utilities
{
    // Hooks into Unity log messages and records them in Crashlytics to aid diagnostics.
    // To use this in your game, this class needs to be on a GameObject in your loading scene.
    public class CrashlyticsUnityLog : MonoBehaviour
    {
        void OnEnable()
        {
            Application.logMessageReceived += OnLogMessageReceived;
        }

        void OnDisable()
        {
            Application.logMessageReceived -= OnLogMessageReceived;
        }

        /// <summary>
        /// Errors, asserts and exceptions are sent as custom exceptions whose name carries the
        /// LogType.
        /// </summary>
        void OnLogMessageReceived(string condition, string stackTrace, LogType type)
        {
            // Plain logs and warnings are not recorded.
            if (type == LogType.Log || type == LogType.Warning)
            {
                return;
            }
            // Each unsubscribe in OnDisable pairs with the subscribe in OnEnable, so a disabled
            // component sends nothing.
            Crashlytics.RecordCustomException("Unity Log " + type, condition, stackTrace);
        }
    }
}
