/*
 * Connects the app to Firebase push messaging. It picks topic IDs per platform, keeps the cached
 * device token in step with the Firebase token, and re-syncs the device with the server when the
 * token changes or the last sync is old. It also subscribes to topics according to the user's
 * preferences. Check resets and re-checks locally scheduled notifications through
 * CoreNotification_Manager. Notification_Show maps a channel name onto a topic ID and passes the
 * notification on to CoreNotification.Send.
 */
using PrivaLix.config;
using PrivaLix.manager;
using PrivaLix.viewmodel;
using Plugin.FirebasePushNotification;
using System;
using System.Threading.Tasks;
using static PrivaLix.CorePreferences;
using static PrivaLix.CoreRun;
namespace PrivaLix
{
    public class CoreNotification_Center
    {
        // Check if you have not contact your server then a new subscription
        public static int Reregister_To_Service_After_Hours = 24;

        /// <summary>
        /// On iOS this overwrites the three shared topic IDs with their iOS variants, which
        /// Subscribe_Chose and Notification_Show read, so it has to run before them there.
        /// </summary>
        public static void Init()
        {

            PrivaLix.debug.CoreLog.debug("CoreNotification_Center Init start");
            if (CoreConfig.Operation_System == CoreDevice.iOS)
            {
                CorePushConfig.Notification_ID_Global = CorePushConfig.Notification_ID_IOS_Global;
                CorePushConfig.Notification_ID_Advertise = CorePushConfig.Notification_ID_IOS_Advertise;
                CorePushConfig.Notification_ID_DEBUG = CorePushConfig.Notification_ID_IOS_DEBUG;
            }
            if (CrossFirebasePushNotification.Current.Token != "")
            {
                PrivaLix.debug.CoreLog.debug("CoreNotification_Center Firebase token me " + CrossFirebasePushNotification.Current.Token + " token cache " + CoreRun.Get<string>("Notification_UID_Hash"));
                // The token is compared with the cached Notification_UID_Hash. Only a change saves
                // the new token and starts a background device sync, so an unchanged token causes
                // no server call here.
                if (CrossFirebasePushNotification.Current.Token != CoreRun.Get<string>("Notification_UID_Hash"))
                {
                    PrivaLix.debug.CoreLog.debug("CoreNotification_Center Firebase token changed");
                    CoreRun.Save<string>("Notification_UID_Hash", CrossFirebasePushNotification.Current.Token);
                    Task.Run(async () => CoreAPP_API.Sync_Mobile_Device());
                }
            }

            // setup notification methods
            CrossFirebasePushNotification.Current.OnNotificationAction += (s, p) =>
            {
                // The action handler only logs the action ID and each data pair, and only when an
                // identifier is present.
                PrivaLix.debug.CoreLog.debug("CoreNotification_Center Action");
                if (!string.IsNullOrEmpty(p.Identifier))
                {
                    PrivaLix.debug.CoreLog.debug($"ActionId: {p.Identifier}");
                    foreach (var data in p.Data)
                    {
                        PrivaLix.debug.CoreLog.debug($"{data.Key} : {data.Value}");
                    }
                }
            };


            CrossFirebasePushNotification.Current.OnNotificationDeleted += (s, p) =>
            {
                // A dismissal is only logged.
                PrivaLix.debug.CoreLog.debug("CoreNotification_Center Dismissed");
            };

            string sTokenFB = CrossFirebasePushNotification.Current.Token.ToString();
            if (sTokenFB != "")
            {
                // With no stored sync time, the current UTC time is saved as the baseline. With
                // one, a re-sync starts once Reregister_To_Service_After_Hours hours have passed.
                // Example: a last sync 30 hours ago gives 30 >= 24 and triggers it; 10 hours does
                // not.
                if (CorePreferences.ContainsKey("Notification_Last_Sync_DateTime"))
                {
                    PrivaLix.debug.CoreLog.debug("CoreNotification_Center getCreationTime " + Get<DateTime>("Notification_Last_Sync_DateTime").ToString());
                    if (CoreClock.getHoursDiffs(Get<DateTime>("Notification_Last_Sync_DateTime"), CoreClock.Clock_Format_UTC) >= Reregister_To_Service_After_Hours)
                    {
                        PrivaLix.debug.CoreLog.debug("CoreNotification_Center restart subscribe");
                        // A cached hash of "0" skips the sync and only logs.
                        if (CoreRun.Get<string>("Notification_UID_Hash") != "0")
                        {
                            Task.Run(async () => CoreAPP_API.Sync_Mobile_Device());
                        }
                        else
                        {
                            PrivaLix.debug.CoreLog.debug("CoreNotification_Center no firebase instance");
                        }

                    }

                }
                else
                {
                    CoreRun.Save<DateTime>("Notification_Last_Sync_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC));
                }


            }


        }

        /// <summary>
        /// Returns at once and does the work on a background task. If either stored list version,
        /// core or app, is below its current constant, all scheduled notifications are cancelled
        /// and both current versions are stored, so the reset happens once per version raise.
        /// Check_All_Notification then runs in every case. Example: a stored core version of 2 with
        /// a current version of 3 resets the list.
        /// </summary>
        public static void Check()
        {
            PrivaLix.debug.CoreLog.debug("CoreNotification_Center Check start");
            Task.Run(async () =>
            {
                try
                {

                    bool BoolResetNotificationList = false;

                    if (CoreRun.Get<int>("Core_Notification_List_Version") < CorePushConfig.Core_Notification_List_Version_Now)
                    {
                        BoolResetNotificationList = true;
                    }

                    if (CoreRun.Get<int>("App_Notification_List_Version") < CorePushConfig.App_Notification_List_Version_Now)
                    {
                        BoolResetNotificationList = true;
                    }

                    if (BoolResetNotificationList)
                    {

                        CoreNotification_Manager.Cancel_All_Notification();

                        CoreRun.Save<int>("Core_Notification_List_Version", CorePushConfig.Core_Notification_List_Version_Now);
                        CoreRun.Save<int>("App_Notification_List_Version", CorePushConfig.App_Notification_List_Version_Now);
                     
                    }


                    CoreNotification_Manager.Check_All_Notification();

                }
                catch (Exception ex)
                {
                    PrivaLix.debug.CoreExceptionHandler.SentryCoreB7Exception(ex);
                }
            });
        }

        /// <summary>
        /// Handles a new Firebase token. It constructs CoreRun first when it has not started, then
        /// stores the token as the cache that Init compares against, and syncs the device in the
        /// background. Errors here are logged with the error log.
        /// </summary>
        public static void Notification_Token_CoU(FirebasePushNotificationTokenEventArgs p)
        {
            try
            {
                if (!CoreRun.Started)
                {
                    new CoreRun();
                }
                PrivaLix.debug.CoreLog.debug("PushB7 CoreNotification_Center Firebase new TOKEN REC: " + p.Token);
                CoreRun.Save<string>("Notification_UID_Hash", p.Token); //nur für die grösste Sicherheit
                Task.Run(async () => CoreAPP_API.Sync_Mobile_Device());


            }
            catch (Exception ex)
            {
                PrivaLix.debug.CoreExceptionHandler.SentryException(ex, With_Error_Log: true);
            }
          
        }
        /// <summary>
        /// Picks the topic ID by channel name: Advertise and Debug map to their own IDs, and
        /// anything else maps to the global one. The result becomes the Android channel of the
        /// notification sent through CoreNotification.Send. No color or icon is set here.
        /// </summary>
        public static void Notification_Show(string Notification_Channel_ID, string Notification_Title, string Notification_Content, string Notification_Type, DateTime Notification_Show_DateTime, bool Notification_Vibrate, string Notification_Url)
        {
            string Notification_ID_Real = CorePushConfig.Notification_ID_Global;
            if (Notification_Channel_ID == "Advertise")
            {
                Notification_ID_Real = CorePushConfig.Notification_ID_Advertise;
            }
            if (Notification_Channel_ID == "Debug")
            {
                Notification_ID_Real = CorePushConfig.Notification_ID_DEBUG;
            }

            CoreNotification.Send(new NotificationB7()
            {
                Channel_ID = Notification_ID_Real,
                Title = Notification_Title,
                Message = Notification_Content,
                Vibrate = Notification_Vibrate,
                Notify_DateTime_Local = Notification_Show_DateTime,
                Notification_Type = Notification_Type,
                Notification_Url = Notification_Url,
            });
        }

        /// <summary>
        /// Resubscribes from scratch. Every current topic is dropped first. The general,
        /// advertising and debug topics are then added back only when the matching preference or
        /// debug flag is set, so a topic that is turned off stays unsubscribed. Storing the sync
        /// time at the end restarts the interval that Init checks.
        /// </summary>
        public static void Subscribe_Chose()
        {
            try
            {
                // This is important if you need to resubscribe - usually app update

                string sTokenFB = CrossFirebasePushNotification.Current.Token.ToString();
                if (sTokenFB != "")
                {
                    PrivaLix.debug.CoreLog.debug("PushB7 CoreNotification_Center subscribeChose");

                    var theTopicsBeforeUnsubscribe = CrossFirebasePushNotification.Current.SubscribedTopics;
                    // The existing topics are logged one by one before a single UnsubscribeAll
                    // call.
                    if (theTopicsBeforeUnsubscribe.Count > 0)
                    {
                        for (var i = 0; i < theTopicsBeforeUnsubscribe.Count; i++)
                        {
                            PrivaLix.debug.CoreLog.debug("PushB7 CoreNotification_Center subscribeChose subcription is " + theTopicsBeforeUnsubscribe[i]);

                        }
                        CrossFirebasePushNotification.Current.UnsubscribeAll();
                    }

                    // CORE
                    if (CoreRun.Get<bool>("Notification_Show_General"))
                    {
                        PrivaLix.debug.CoreLog.debug("PushB7 CoreNotification_Center subscribeChose subscript " + CorePushConfig.Notification_ID_Global);
                        CrossFirebasePushNotification.Current.Subscribe(CorePushConfig.Notification_ID_Global);
                    }
                    else
                    {
                        PrivaLix.debug.CoreLog.debug("PushB7 CoreNotification_Center subscribeChose unsubscript " + CorePushConfig.Notification_ID_Global);
                    }

                    // ADVERTISEMENT
                    if (CoreRun.Get<bool>("Mobile_Device_Allowed_Commercial"))
                    {
                        PrivaLix.debug.CoreLog.debug("PushB7 CoreNotification_Center subscribeChose subscript " + CorePushConfig.Notification_ID_Advertise);
                        CrossFirebasePushNotification.Current.Subscribe(CorePushConfig.Notification_ID_Advertise);
                    }
                    else
                    {
                        PrivaLix.debug.CoreLog.debug("PushB7 CoreNotification_Center subscribeChose unsubscript " + CorePushConfig.Notification_ID_Advertise);
                    }

                    // Debug Messages
                    if (CoreRun.Debug_Device)
                    {
                        PrivaLix.debug.CoreLog.debug("PushB7 CoreNotification_Center reSubscribeChose resubscript " + CorePushConfig.Notification_ID_DEBUG);
                        CrossFirebasePushNotification.Current.Subscribe(CorePushConfig.Notification_ID_DEBUG);
                    }

                    PrivaLix.debug.CoreLog.debug("PushB7 CoreNotification_Center subscribeChose subcriptions count is now " + theTopicsBeforeUnsubscribe.Count.ToString());

                    CoreRun.Save<DateTime>("Notification_Last_Sync_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC));
                }


            }
            catch (Exception ex)
            {
                PrivaLix.debug.CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
        }

        /// <summary>
        /// An instance method, unlike the rest of the class, so it needs a CoreNotification_Center
        /// object to call.
        /// </summary>
        public void Clear_Notifications()
        {
            CrossFirebasePushNotification.Current.ClearAllNotifications();
        }

        /// <summary>
        /// Returns the subscribed topics joined with a trailing comma, so topics A and B give
        /// "A,B,". It returns an empty string when there are none.
        /// </summary>
        public static string Notification_Channel_Read()
        {
            string s = "";
            var theTopicsAfterSubscribe = CrossFirebasePushNotification.Current.SubscribedTopics;
            if (theTopicsAfterSubscribe.Count > 0)
            {
                for (var i = 0; i < theTopicsAfterSubscribe.Count; i++)
                {
                    s = s + theTopicsAfterSubscribe[i] + ",";
                }
            }
            return s;
        }
    }
}
