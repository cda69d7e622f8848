// Stands in for Plugin.LocalNotification.NotificationRequest and NotificationRequestSchedule (package
// Plugin.LocalNotification): one local notification as the app hands it to NotificationCenter.
using System;
using Plugin.LocalNotification.AndroidOption;

namespace Plugin.LocalNotification
{
    public class NotificationRequest
    {
        /// <summary>Identifies the notification; showing another with the same ID replaces it.</summary>
        public int NotificationId { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        /// <summary>Handed back to the app when the notification is tapped.</summary>
        public string ReturningData { get; set; }

        public NotificationRequestSchedule Schedule { get; set; } = new NotificationRequestSchedule();

        public AndroidOptions Android { get; set; } = new AndroidOptions();
    }

    public class NotificationRequestSchedule
    {
        /// <summary>When the notification appears; null shows it at once.</summary>
        public DateTime? NotifyTime { get; set; }
    }
}
