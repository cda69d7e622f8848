/*
 * Registers the app's Android notification channels at startup: a global and an advertising
 * channel, plus a debug channel on debug devices. Every channel is created with the same
 * high-importance settings. Failures go to CoreExceptionHandler instead of being thrown.
 */
using System;
using Android.App;
using Android.OS;
using PrivaLix.debug;

namespace PrivaLix
{
    public class CorePushStart
    {
        public static void Start_Android()
        {
            try
            {
                CorePerformance.Track("PushB7 CorePushStart Start_Android Channel", true);

                // Notification channels exist only from API level 26; below that no channel is
                // created and only the timing is tracked.
                if ((int) Build.VERSION.SdkInt >= 26)
                {
                    Create_Channel(PrivaLix.config.CorePushConfig.Notification_ID_DROID_Global,
                        PrivaLix.config.CorePushConfig.Notification_Name_Global);
                    Create_Channel(PrivaLix.config.CorePushConfig.Notification_ID_Advertise,
                        PrivaLix.config.CorePushConfig.Notification_Name_Advertise);

                    if (CoreRun.Debug_Device)
                        Create_Channel(PrivaLix.config.CorePushConfig.Notification_ID_DEBUG,
                            PrivaLix.config.CorePushConfig.Notification_Name_Debug);
                }

                CorePerformance.Track("PushB7 CorePushStart Start_Android Channel", false);
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
        }
        
        /// <summary>
        /// Has no version check of its own, so callers must be on API 26 or later, where
        /// NotificationChannel exists.
        /// </summary>
        public static void Create_Channel(string Channel_ID, string Channel_Name)
        {
            var channel = new NotificationChannel(Channel_ID, Channel_Name, NotificationImportance.High);
            channel.EnableLights(true);
            channel.EnableVibration(true);
            channel.SetShowBadge(true);
            channel.LockscreenVisibility = NotificationVisibility.Public;
            var notificationManager =
                (NotificationManager) Application.Context.GetSystemService(Android.Content.Context
                    .NotificationService);
            notificationManager.CreateNotificationChannel(channel);
        }
    }
}
