/*
 * Shows the launch screen, reads a local-notification return payload from the launching intent in
 * OnCreate, and in OnResume starts a background task that opens MainActivity, forwarding that
 * payload when it is not blank.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using PrivaLix;
using PrivaLix.debug;
using Xamarin.Essentials;
using LaunchMode = Android.Content.PM.LaunchMode;

namespace EVTEREX.Droid
{
    [Activity(
        Label = "@string/app_name",
        Icon = "@mipmap/kg_launcher",
        Theme = "@style/SplashTheme",
        MainLauncher = true,
        NoHistory = true,
        Exported = true,
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize,
        LaunchMode = LaunchMode.SingleTask
    )]
    public class SplashActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        /// <summary>
        /// Static, so the payload read in OnCreate is still available when AppStartup runs; it is
        /// null when the intent carries no such extra.
        /// </summary>
        static string NotificationCenter_Data = "";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            EVTEREX.Config.OverwriteMaster(CoreDevice.Android);

            CorePerformance.Track("SplashActivity OnCreate", true);
            base.OnCreate(savedInstanceState);
            NotificationCenter_Data = Intent.GetStringExtra(name: "Plugin.LocalNotification.RETURN_REQUEST");
            CorePerformance.Track("SplashActivity OnCreate", false);
        }

        protected override void OnResume()
        {
            CoreLog.debug("SplashActivity OnResume", false);
            base.OnResume();

            // Run as a task so OnResume returns before MainActivity is launched.
            var startup = new Task(() => {
                this.AppStartup();
            });
            startup.Start();
        }

        async void AppStartup()
        {
            CorePerformance.Track("SplashActivity AppStartup", true);

            var intent = new Intent(Application.Context, typeof(MainActivity));
            // Blank or missing payloads are dropped rather than forwarded.
            if (!String.IsNullOrWhiteSpace(NotificationCenter_Data))
                intent.PutExtra(name: "Plugin.LocalNotification.RETURN_REQUEST", value: NotificationCenter_Data);
            StartActivity(intent);
            CorePerformance.Track("SplashActivity AppStartup", false);
        }

        /// <summary>
        /// Empty override: the back button does nothing while the splash screen is showing.
        /// </summary>
        public override void OnBackPressed()
        { }
    }
}
