// Stand-in for Simple Android Notifications' scheduler: prints each notification it would schedule, with its delay.
using System;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications.Enums {
    public enum NotificationIcon { Wrench }
}

namespace Assets.SimpleAndroidNotifications {
    public static class NotificationManager {
        static int lastId;

        public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, Enums.NotificationIcon smallIcon) {
            Debug.Log("Notification in " + delay + ": " + title + " - " + message);
            return ++lastId;
        }
    }
}
