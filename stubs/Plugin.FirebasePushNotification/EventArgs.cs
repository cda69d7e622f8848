// Stands in for the event arguments and handlers of Plugin.FirebasePushNotification (package
// Plugin.FirebasePushNotification): a new token, a message's data, and an action on a notification.
using System;
using System.Collections.Generic;

namespace Plugin.FirebasePushNotification
{
    public delegate void FirebasePushNotificationTokenEventHandler(object source, FirebasePushNotificationTokenEventArgs e);

    public delegate void FirebasePushNotificationDataEventHandler(object source, FirebasePushNotificationDataEventArgs e);

    public delegate void FirebasePushNotificationResponseEventHandler(object source, FirebasePushNotificationResponseEventArgs e);

    public class FirebasePushNotificationTokenEventArgs : EventArgs
    {
        public string Token { get; }
    }

    public class FirebasePushNotificationDataEventArgs : EventArgs
    {
        public FirebasePushNotificationDataEventArgs(IDictionary<string, object> data)
        {
            Data = data;
        }

        public IDictionary<string, object> Data { get; }
    }

    public class FirebasePushNotificationResponseEventArgs : EventArgs
    {
        /// <summary>The notification's data.</summary>
        public IDictionary<string, object> Data { get; }

        /// <summary>The ID of the action button tapped; empty for a tap on the notification itself.</summary>
        public string Identifier { get; }
    }
}
