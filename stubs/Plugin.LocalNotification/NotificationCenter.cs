// Stands in for Plugin.LocalNotification.NotificationCenter (package Plugin.LocalNotification): the
// phone's notification tray. Show keeps a request (a later one with the same ID replaces it), Cancel and
// CancelAll take requests away; a request is pending until its NotifyTime and shown from then on. For
// the phone stand-in: Tray lists them, Tap(id) taps a shown one (it leaves the tray and NotificationTapped
// is raised with it), and Return_Request_Extra / NotifyNotificationTapped carry a tapped request through
// the launch intent's extra "Plugin.LocalNotification.RETURN_REQUEST", as on Android.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Plugin.LocalNotification
{
    public delegate void NotificationTappedEventHandler(NotificationEventArgs e);

    public class NotificationEventArgs : EventArgs
    {
        public NotificationRequest Request { get; set; }
    }

    /// <summary>One notification in the tray, with the time it appears.</summary>
    public class Tray_Entry
    {
        internal Tray_Entry(NotificationRequest request, DateTime notify_time)
        {
            Request = request;
            Notify_Time = notify_time;
        }

        public NotificationRequest Request { get; }

        public DateTime Notify_Time { get; }

        /// <summary>True once its time has come; before that it is pending.</summary>
        public bool Is_Shown => Notify_Time <= DateTime.Now;
    }

    public class NotificationCenter
    {
        /// <summary>The intent extra that carries a tapped request to the launched activity.</summary>
        public const string ReturnRequest = "Plugin.LocalNotification.RETURN_REQUEST";

        public static NotificationCenter Current { get; } = new NotificationCenter();

        readonly List<Tray_Entry> Entries = new List<Tray_Entry>();

        public event NotificationTappedEventHandler NotificationTapped;

        /// <summary>Keeps the request in the tray, replacing one with the same ID.</summary>
        public Task<bool> Show(NotificationRequest request)
        {
            if (request == null)
            {
                return Task.FromResult(false);
            }
            DateTime notify_time = request.Schedule?.NotifyTime ?? DateTime.Now;
            lock (Entries)
            {
                Entries.RemoveAll(entry => entry.Request.NotificationId == request.NotificationId);
                Entries.Add(new Tray_Entry(request, notify_time));
            }
            return Task.FromResult(true);
        }

        public bool Cancel(params int[] notificationIdList)
        {
            lock (Entries)
            {
                Entries.RemoveAll(entry => notificationIdList.Contains(entry.Request.NotificationId));
            }
            return true;
        }

        public bool CancelAll()
        {
            lock (Entries)
            {
                Entries.Clear();
            }
            return true;
        }

        /// <summary>The pending and shown notifications, earliest time first.</summary>
        public IReadOnlyList<Tray_Entry> Tray
        {
            get
            {
                lock (Entries)
                {
                    return Entries.OrderBy(entry => entry.Notify_Time).ToList();
                }
            }
        }

        /// <summary>
        /// Taps a shown notification: it leaves the tray and NotificationTapped is raised with its
        /// request, which is returned. Null when no shown notification has that ID.
        /// </summary>
        public NotificationRequest Tap(int notificationId)
        {
            Tray_Entry tapped;
            lock (Entries)
            {
                tapped = Entries.FirstOrDefault(entry => entry.Request.NotificationId == notificationId && entry.Is_Shown);
                if (tapped == null)
                {
                    return null;
                }
                Entries.Remove(tapped);
            }
            NotificationTapped?.Invoke(new NotificationEventArgs { Request = tapped.Request });
            return tapped.Request;
        }

        /// <summary>The request as the text of the launch intent's ReturnRequest extra.</summary>
        public static string Return_Request_Extra(NotificationRequest request) => JsonSerializer.Serialize(request);

        /// <summary>
        /// Raises NotificationTapped for the request carried in a ReturnRequest extra; false when the
        /// extra is empty or holds no request.
        /// </summary>
        public bool NotifyNotificationTapped(string returnRequestExtra)
        {
            if (string.IsNullOrWhiteSpace(returnRequestExtra))
            {
                return false;
            }
            NotificationRequest request;
            try
            {
                request = JsonSerializer.Deserialize<NotificationRequest>(returnRequestExtra);
            }
            catch (JsonException)
            {
                return false;
            }
            if (request == null)
            {
                return false;
            }
            NotificationTapped?.Invoke(new NotificationEventArgs { Request = request });
            return true;
        }
    }
}
