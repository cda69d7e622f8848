using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Plugin.FirebasePushNotification;
using Plugin.LocalNotification;
using PrivaLix;
using PrivaLix.debug;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace EVTEREX.Droid
{
    /// <summary>
    /// The Xamarin.Forms host that SplashActivity starts. SingleTask keeps one of it: a later start
    /// (a tapped local notification, forwarded by SplashActivity) reaches OnNewIntent.
    /// </summary>
    [Activity(
        Label = "@string/app_name",
        Icon = "@mipmap/kg_launcher",
        Theme = "@style/MainTheme",
        MainLauncher = false,
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation,
        LaunchMode = LaunchMode.SingleTask
    )]
    public class MainActivity : FormsAppCompatActivity
    {
        /// <summary>
        /// The extra SplashActivity forwards after a notification launch.
        /// </summary>
        const string Notification_Return_Request = "Plugin.LocalNotification.RETURN_REQUEST";

        /// <summary>
        /// The push and notification events are static: they are subscribed once per process, even
        /// when the activity is created again.
        /// </summary>
        static bool Events_Subscribed = false;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            CorePerformance.Track("MainActivity OnCreate", true);
            base.OnCreate(savedInstanceState);

            AppDomain.CurrentDomain.UnhandledException += CoreExceptionHandler.CurrentDomainOnUnhandledException;
            TaskScheduler.UnobservedTaskException += CoreExceptionHandler.TaskSchedulerOnUnobservedTaskException;

            Forms.Init(this, savedInstanceState);
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);

            Subscribe_Events();

            // The core's start (first start, language, device registration); the push handlers
            // start it the same way when they run before the app.
            if (!CoreRun.Started)
            {
                new CoreRun();
            }

            LoadApplication(new App());

            // Android-side start of the core: notification channels and the ad networks.
            CorePushStart.Start_Android();
            CoreAdsHelper.Start();

            Notification_Tapped(Intent);
            CorePerformance.Track("MainActivity OnCreate", false);
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            Notification_Tapped(intent);
        }

        /// <summary>
        /// A launch from a tapped local notification carries its request; the plugin raises
        /// NotificationTapped with it.
        /// </summary>
        void Notification_Tapped(Intent intent)
        {
            string Return_Request = intent?.GetStringExtra(Notification_Return_Request);
            if (!String.IsNullOrWhiteSpace(Return_Request))
            {
                NotificationCenter.Current.NotifyNotificationTapped(Return_Request);
            }
        }

        static void Subscribe_Events()
        {
            if (Events_Subscribed)
            {
                return;
            }
            Events_Subscribed = true;

            NotificationCenter.Current.NotificationTapped += e => CoreNotification_Open.Delegate(e);
            CrossFirebasePushNotification.Current.OnTokenRefresh += (s, p) => CoreNotification_Center.Notification_Token_CoU(p);
            // The library's handler runs the core's actions first and hands the rest to the app's.
            CrossFirebasePushNotification.Current.OnNotificationReceived += (s, p) =>
            {
                if (CoreNotification_Received.Received(p))
                {
                    NotificationAction.Received(p);
                }
            };
        }

        /// <summary>
        /// An open layer takes the back key first; without one the page goes back as usual.
        /// </summary>
        public override void OnBackPressed()
        {
            CoreLayer.SendBackPressed(() => base.OnBackPressed());
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // The image cropper returns its result here.
            PrivaLix.DorroVo.Droid.Droid.OnActivityResult(requestCode, resultCode, data);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
