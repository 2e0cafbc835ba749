/*
 * Wraps the EasyMobile local notification API for the game's reminder and upgrade messages.
 * SafeInit initializes the runtime and notification modules once and drops every pending and
 * delivered notification. Each Schedule method first cancels pending notifications tagged with its
 * key in userInfo, then builds a localized title and body, tags the new notification with the same
 * key, and schedules it.
 */
using EasyMobile;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dralerio
{
    public static class NotificationUtility
    {
        private static bool _alreadyInited;

        public static void SafeInit()
        {
            // The flag is set before the Init calls, so a later call returns even if the first one
            // threw partway through.
            if (_alreadyInited) return;
            _alreadyInited = true;

            if (!RuntimeManager.IsInitialized()) RuntimeManager.Init();
            if (!Notifications.IsInitialized()) Notifications.Init();

            // Everything pending or delivered is dropped on the first call, so reminders from
            // earlier runs have to be scheduled again.
            Notifications.CancelAllPendingLocalNotifications();
            Notifications.ClearAllDeliveredNotifications();
        }

        public static void ScheduleDailyReward(int gems, int coins)
        {
            // Nothing is scheduled when both rewards are below 1. Because the return comes first,
            // any earlier DailyReward notification is also left pending.
            if (gems < 1 && coins < 1) return;

            SafeCancelNotification("DailyReward");

            NotificationContent notif = new NotificationContent();
            notif.title = "بدو بدو، جایزه‌ی روزانه‌ت داره از دست میره!";
            // The coin part and the gem part are joined by a connector only when both are
            // positive. For example, 50 coins and 0 gems give just the coin part.
            var rewards = (coins <= 0 ? string.Empty : $"{coins} سکه") +
                          (coins <= 0 || gems <= 0 ? string.Empty : " و ") +
                          (gems <= 0 ? string.Empty : $"{gems} الماس درخشان");
            notif.body = $"همین الان باباپز رو باز کن و {rewards} جایزه بگیر!";
            notif.userInfo = new Dictionary<string, object>();
            notif.userInfo.Add("DailyReward", true);

            // Fires once, 24 hours after scheduling.
            Notifications.ScheduleLocalNotification(new TimeSpan(24, 0, 0), notif);
        }

        public static void ScheduleWeMissYouRewarded(int days, int gems, int coins)
        {
            SafeCancelNotification("WeMissYouRewarded");

            NotificationContent notif = new NotificationContent();
            notif.title = "کجایی مشتی؟";
            var rewards = (coins <= 0 ? string.Empty : $"{coins} سکه") +
                          (coins <= 0 || gems <= 0 ? string.Empty : " و ") +
                          (gems <= 0 ? string.Empty : $"{gems} الماس درخشان");
            notif.body = $"همین الان بیا تو بازی و {rewards} جایزه بگیر!";
            notif.userInfo = new Dictionary<string, object>();
            notif.userInfo.Add("WeMissYouRewarded", true);

            // The first delay is days whole days, and after that it repeats weekly. Unlike
            // ScheduleDailyReward, zero rewards still schedule it, with an empty reward text.
            Notifications.ScheduleLocalNotification(new TimeSpan(days, 0, 0, 0), notif, NotificationRepeat.EveryWeek);
        }

        public static void ScheduleWeMissYou(int days)
        {
            SafeCancelNotification("WeMissYou");

            NotificationContent notif = new NotificationContent();
            notif.title = "کجایی مشتی؟";
            // One of two bodies is picked at random with roughly even odds. Both include the day
            // count.
            notif.body = UnityEngine.Random.value >= 0.5f
                         ? $"مشتری ها {days} روزه میان رستوران به در بسته می خورن!"
                         : $"اصغر سیبیل {days} روزه دشت نداشته و منتظر شماست!";
            notif.userInfo = new Dictionary<string, object>();
            notif.userInfo.Add("WeMissYou", true);

            Notifications.ScheduleLocalNotification(new TimeSpan(days, 0, 0, 0), notif);
        }

        public static void ScheduleUpgradeFinish(string upgradeItem, TimeSpan remaining)
        {
            // The upgrade name also serves as the userInfo key, so a pending notification for the
            // same item is cancelled before the new one is added.
            SafeCancelNotification(upgradeItem);

            NotificationContent notif = new NotificationContent();
            notif.title = $"{upgradeItem} ارتقا یافت!";
            notif.body = $"حالا با ارتقای {upgradeItem} میتونی مشتری ها رو راضی تر کنی و بیشتر دشت کنی!";
            notif.userInfo = new Dictionary<string, object>();
            notif.userInfo.Add(upgradeItem, true);

            Notifications.ScheduleLocalNotification(remaining, notif);
        }

        public static void SafeCancelNotification(string userInfoId)
        {
            // Cancellation runs inside the callback that receives the pending list, not directly
            // in this method's body.
            Notifications.GetPendingLocalNotifications(notifs =>
            {
                // Every pending notification with the key is cancelled; one without userInfo has
                // no key.
                foreach (var notif in notifs.Where(i => i.content.userInfo != null && i.content.userInfo.ContainsKey(userInfoId)))
                {
                    Notifications.CancelPendingLocalNotification(notif.id);
                }
            });
        }


    }
}
