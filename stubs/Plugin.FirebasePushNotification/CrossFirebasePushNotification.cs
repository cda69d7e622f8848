// Stands in for Plugin.FirebasePushNotification.CrossFirebasePushNotification and its Current
// (package Plugin.FirebasePushNotification): the device's push registration — its token, its topics
// and the events of incoming messages. The token is made once (a GUID) and kept; when Token_File is
// set it is kept in that file across starts. For the phone stand-in: Deliver_Data_Message raises
// OnNotificationReceived.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Plugin.FirebasePushNotification
{
    public static class CrossFirebasePushNotification
    {
        public static FirebasePushNotificationManager Current { get; } = new FirebasePushNotificationManager();
    }

    public class FirebasePushNotificationManager
    {
        /// <summary>The file that keeps the token across starts; null keeps it for this run only.</summary>
        public static string Token_File { get; set; }

        readonly object Gate = new object();
        string token;
        readonly List<string> Topics = new List<string>();

        public event FirebasePushNotificationTokenEventHandler OnTokenRefresh;
        public event FirebasePushNotificationDataEventHandler OnNotificationReceived;
        public event FirebasePushNotificationResponseEventHandler OnNotificationAction;
        public event FirebasePushNotificationDataEventHandler OnNotificationDeleted;

        /// <summary>This device's registration token, made on first use.</summary>
        public string Token
        {
            get
            {
                lock (Gate)
                {
                    if (token == null)
                    {
                        if (Token_File != null && File.Exists(Token_File))
                        {
                            token = File.ReadAllText(Token_File).Trim();
                        }
                        if (string.IsNullOrEmpty(token))
                        {
                            Keep_Token(Guid.NewGuid().ToString("N"));
                        }
                    }
                    return token;
                }
            }
        }

        void Keep_Token(string new_token)
        {
            token = new_token;
            if (Token_File != null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(Token_File)));
                File.WriteAllText(Token_File, new_token);
            }
        }

        /// <summary>The topics subscribed to, as a copy taken now.</summary>
        public List<string> SubscribedTopics
        {
            get
            {
                lock (Gate)
                {
                    return Topics.ToList();
                }
            }
        }

        public void Subscribe(string topic)
        {
            lock (Gate)
            {
                if (!Topics.Contains(topic))
                {
                    Topics.Add(topic);
                }
            }
        }

        public void UnsubscribeAll()
        {
            lock (Gate)
            {
                Topics.Clear();
            }
        }

        /// <summary>Takes all the push service's notifications out of the tray.</summary>
        public void ClearAllNotifications()
        {
            // Data messages put nothing in the tray of their own here: the app shows them as local notifications.
        }

        /// <summary>Delivers a data message to the app: raises OnNotificationReceived with the data.</summary>
        public void Deliver_Data_Message(IDictionary<string, object> data)
        {
            OnNotificationReceived?.Invoke(this, new FirebasePushNotificationDataEventArgs(data));
        }
    }
}
