// Stand-in for the Fabric SDK: Answers (analytics events) and Crashlytics (crash reports).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fabric.Answers
{
    /// <summary>
    /// Prints each event it would send.
    /// </summary>
    public static class Answers
    {
        public static void LogLevelStart(string levelName, Dictionary<string, object> customAttributes = null)
        {
            Send($"level start {levelName}", customAttributes);
        }

        public static void LogLevelEnd(string levelName, double? score = null, bool? success = null, Dictionary<string, object> customAttributes = null)
        {
            Send($"level end {levelName} score={score} success={success}", customAttributes);
        }

        public static void LogCustom(string eventName, Dictionary<string, object> customAttributes = null)
        {
            Send($"custom {eventName}", customAttributes);
        }

        public static void LogContentView(string contentName, string contentType, string contentId, Dictionary<string, object> customAttributes = null)
        {
            Send($"content view {contentName} type={contentType} id={contentId}", customAttributes);
        }

        public static void LogStartCheckout(decimal? totalPrice, string currency, int? itemCount, Dictionary<string, object> customAttributes = null)
        {
            Send($"start checkout {totalPrice} {currency} items={itemCount}", customAttributes);
        }

        private static void Send(string description, Dictionary<string, object> customAttributes)
        {
            var attributes = customAttributes == null || customAttributes.Count == 0
                ? string.Empty
                : " {" + string.Join(", ", customAttributes.Select(pair => $"{pair.Key}: {pair.Value}")) + "}";
            Console.WriteLine($"[Answers] {description}{attributes}");
        }
    }
}

namespace Fabric.Crashlytics
{
    /// <summary>
    /// Prints the report it would send. It writes to the console, not to Unity's log, because the
    /// game forwards Unity's error logs here.
    /// </summary>
    public static class Crashlytics
    {
        public static void RecordCustomException(string name, string reason, string stackTraceString)
        {
            // One line: the log itself has already printed the stack trace.
            Console.WriteLine($"[Crashlytics] {name}: {reason}");
        }
    }
}
