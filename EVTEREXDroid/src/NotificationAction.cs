/*
 * Turns Firebase push data into local notifications. Received expects a JSON string under the
 * "data" key holding title, message and a nested payload, starts the core runtime if needed, and
 * repackages these under the keys that Notification_Recieved reads. Notification_Recieved acts on
 * two payload actions: a child-benefit notice with fixed translated text and no link, and a
 * new-news notice that also moves the stored news update time back ten days. A notification that
 * is shown is counted through Call_Stats and sent on the global channel. In both methods
 * exceptions are reported to Sentry and swallowed, so a bad push shows nothing.
 */
using PrivaLix;
using PrivaLix.config;
using PrivaLix.debug;
using PrivaLix.helper;
using Forms9Patch;
using PrivaLix.viewmodel;
using Plugin.FirebasePushNotification;
using System;
using System.Collections.Generic;
using System.Text;
using Xamarin.Forms;
using static PrivaLix.CoreRun;

namespace EVTEREX.Droid
{
    class NotificationAction
    {
        /// <summary>
        /// Messages without a "data" key are ignored without logging an error. A missing title,
        /// message or payload key throws KeyNotFoundException inside the try, which is reported and
        /// stops the notification.
        /// </summary>
        public static void Received(FirebasePushNotificationDataEventArgs p)
        {
            CoreLog.debugJSON("NotificationAction Received", p);
            if (p.Data.ContainsKey("data"))
            {
                try
                {
                    // When the Started flag is false, a CoreRun instance is created before any
                    // payload handling.
                    if (!CoreRun.Started)
                    {
                        new CoreRun();
                    }

                    CoreLog.debugJSON("NotificationAction Received Data", p.Data);
                    Dictionary<string, object> data;
                    Dictionary<string, object> payload;

                    // The "data" value is a JSON string that is parsed here, and its nested
                    // payload object is then run through CoreCoding.Convert to yield a dictionary
                    // of its own.
                    data = CoreCoding.DeserializeFromJson<Dictionary<string, object>>(p.Data["data"].ToString());
                    payload = CoreCoding.Convert<Dictionary<string, object>>(data["payload"]);

                    // Renames title, message and payload to the three keys Notification_Recieved
                    // looks up.
                    Notification_Recieved(new Dictionary<string, object>
                    {
                        { "Notification_Title", data["title"].ToString() },
                        { "Notification_Content", data["message"].ToString() },
                        { "Notification_Payload", payload }
                    });
                }
                catch (Exception e)
                { CoreExceptionHandler.SentryException(e); }
            }
        }

        /// <summary>
        /// All keys are optional. Only the two actions below produce a notification; any other
        /// action, or an empty title outside the child-benefit case, shows nothing.
        /// </summary>
        public static void Notification_Recieved(Dictionary<string, object> Notification_Intent_Data)
        {
            try
            {
                string title = "";
                string message = "";
                string url = "";
                string os = $"{CoreConfig.Operation_System}{CoreConfig.APP_Version}";
                Dictionary<string, object> payload = new Dictionary<string, object>();
                string action = "";
                string lang = "";
                string version = "";
                if (Notification_Intent_Data.ContainsKey("Notification_Title")) { title = Notification_Intent_Data["Notification_Title"].ToString(); }
                if (Notification_Intent_Data.ContainsKey("Notification_Content")) { message = Notification_Intent_Data["Notification_Content"].ToString(); }
                if (Notification_Intent_Data.ContainsKey("Notification_Payload"))
                {
                    // If the payload is not a Dictionary<string, object>, this cast throws and the
                    // exception goes to Sentry.
                    payload = (Dictionary<string, object>)Notification_Intent_Data["Notification_Payload"];
                    if (payload.ContainsKey("Action")) { action = payload["Action"].ToString(); }
                    // Lang is lowercased, so "DE" becomes "de".
                    if (payload.ContainsKey("Lang")) { lang = payload["Lang"].ToString().ToLower(); }
                    if (payload.ContainsKey("Link")) { url = payload["Link"].ToString(); }
                    if (payload.ContainsKey("Version")) { version = payload["Version"].ToString(); }
                }
                CoreLog.debug($"classNotification Firebase Received title {title} content {message} action {action}");
                // An empty title shows nothing, except in the child-benefit case, whose title is
                // replaced anyway.
                if (title != "" || action == "Notify_Child_Benefit")
                {
                    bool show = false;
                    CoreLog.debug($"classNotification Firebase title: {title}");
                    CoreLog.debug($"classNotification Firebase message: {message}");

                    // Both handled actions share the global channel.
                    string channel_id = CorePushConfig.Notification_ID_Global;
                    string sound_name = CorePushConfig.Notification_Name_Global;

                    if (action == "Notify_Child_Benefit")
                    {
                        show = true;
                        // Whatever the push carried, title and message become the translated
                        // child-benefit texts and the link is cleared.
                        title = Translator.Instance["Notification_Child_Benefit_Transferred"];
                        message = Translator.Instance["Notification_Child_Benefit"];
                        url = "";
                    }

                    if (action == "Notify_New_News")
                    {
                        // Saves the news update time as the current UTC time minus ten days, so it
                        // reads as ten days older than now.
                        CoreRun.Save<DateTime>("News_Last_Update_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC).AddDays(-10));
                        show = true;
                        // The literal "Default" stands for the translated text; any other title or
                        // message from the push is kept as sent.
                        if (title == "Default")
                        {
                            title = Translator.Instance["Notification_New_News_Title"];
                        }
                        if (message == "Default")
                        {
                            message = Translator.Instance["Notification_New_News_Text"];
                        }
                    }

                    // Any other action leaves show false, so nothing is sent and no statistic is
                    // recorded.
                    if (show)
                    {
                        CoreRun.Call_Stats("New_App_Notification");
                        // The notification type carries the action name, and vibration follows the
                        // saved "Notification_Vibrate" setting.
                        CoreNotification.Send(new NotificationB7
                        {
                            Channel_ID = channel_id,
                            Color = CorePushConfig.Notification_Color,
                            Icon = CorePushConfig.Notification_Icon,
                            Title = title,
                            Message = message,
                            Vibrate = CoreRun.Get<bool>("Notification_Vibrate"),
                            Notification_Type = action,
                            Notification_Url = url,
                        });
                    }
                }
            }
            catch (Exception e)
            { CoreExceptionHandler.SentryException(e); }
        }
    }
}
