// Stand-in for EasyMobile: RuntimeManager and local Notifications (pending ones kept and listable).
using System;
using System.Collections.Generic;
using System.Threading;

namespace EasyMobile
{
    public static class RuntimeManager
    {
        private static bool _initialized;

        static RuntimeManager()
        {
            UnityEngine.HostLoop.Resetting += () => _initialized = false;
        }

        public static bool IsInitialized()
        {
            return _initialized;
        }

        public static void Init()
        {
            _initialized = true;
            Console.WriteLine("[EasyMobile] runtime initialized");
        }
    }

    public enum NotificationRepeat
    {
        None,
        EveryWeek
    }

    public class NotificationContent
    {
        public string title;
        public string body;
        public Dictionary<string, object> userInfo;
    }

    public class NotificationRequest
    {
        public string id;
        public NotificationContent content;
    }

    /// <summary>
    /// Keeps the scheduled local notifications, as the device would, until they are cancelled.
    /// </summary>
    public static class Notifications
    {
        private static bool _initialized;
        private static int _lastId;
        private static readonly List<NotificationRequest> Pending = new List<NotificationRequest>();

        static Notifications()
        {
            UnityEngine.HostLoop.Resetting += () =>
            {
                _initialized = false;
                Pending.Clear();
            };
        }

        public static bool IsInitialized()
        {
            return _initialized;
        }

        public static void Init()
        {
            _initialized = true;
            Console.WriteLine("[EasyMobile] notifications initialized");
        }

        public static string ScheduleLocalNotification(TimeSpan delay, NotificationContent content)
        {
            return ScheduleLocalNotification(delay, content, NotificationRepeat.None);
        }

        /// <summary>
        /// Here the delay and the repeat are only printed, and nothing is ever delivered;
        /// EasyMobile has the device show the notification after the delay and repeat it as asked.
        /// The ids count up from "1" and do not restart when the loop resets.
        /// </summary>
        public static string ScheduleLocalNotification(TimeSpan delay, NotificationContent content, NotificationRepeat repeat)
        {
            var request = new NotificationRequest
            {
                id = (++_lastId).ToString(),
                content = content
            };
            Pending.Add(request);
            Console.WriteLine($"[EasyMobile] scheduled notification {request.id} in {delay} ({repeat}): {content.title} | {content.body}");
            return request.id;
        }

        /// <summary>
        /// The list is taken when asked; like the device's query it is handed back later, on the
        /// next pass of the frame loop (at once when there is no loop).
        /// </summary>
        public static void GetPendingLocalNotifications(Action<NotificationRequest[]> callback)
        {
            var requests = Pending.ToArray();
            var context = SynchronizationContext.Current;
            if (context != null)
            {
                context.Post(_ => callback(requests), null);
            }
            else
            {
                callback(requests);
            }
        }

        public static void CancelPendingLocalNotification(string id)
        {
            if (Pending.RemoveAll(request => request.id == id) > 0)
            {
                Console.WriteLine($"[EasyMobile] cancelled notification {id}");
            }
        }

        public static void CancelAllPendingLocalNotifications()
        {
            Pending.Clear();
            Console.WriteLine("[EasyMobile] cancelled all pending notifications");
        }

        /// <summary>
        /// This stub only logs and clears nothing, whereas EasyMobile removes the delivered
        /// notifications from the device's notification center.
        /// </summary>
        public static void ClearAllDeliveredNotifications()
        {
            Console.WriteLine("[EasyMobile] cleared delivered notifications");
        }
    }
}
