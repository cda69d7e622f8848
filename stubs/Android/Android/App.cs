// Stand-in for Mono.Android's Android.App: Activity and its attribute, Application.Context, the
// notification channels and manager, and the hook through which the stand-in phone (stubs/AndroidHost)
// runs activities.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        Ok = -1,
    }

    /// <summary>
    /// The phone's activity manager (stubs/AndroidHost implements it): StartActivity creates the
    /// activity an intent names and runs its lifecycle; Finish takes an activity off the stack;
    /// RunOnUiThread posts to the main thread.
    /// </summary>
    public interface IActivityHost
    {
        void StartActivity(Context from, Intent intent);
        void Finish(Activity activity);
        void RunOnUiThread(Action action);
    }

    /// <summary>Where the stand-in phone plugs in its activity manager.</summary>
    public static class ActivityHost
    {
        public static IActivityHost Current { get; set; }

        internal static IActivityHost Require()
        {
            var host = Current;
            if (host == null)
                throw new InvalidOperationException("No phone runs this app: ActivityHost.Current is not set.");
            return host;
        }
    }

    /// <summary>The app's process-wide context.</summary>
    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }

    public class Activity : Context
    {
        /// <summary>The intent that started this activity (set by the phone before OnCreate).</summary>
        public virtual Intent Intent { get; set; }

        public bool IsFinishing { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        /// <summary>As on Android: Back closes the activity.</summary>
        public virtual void OnBackPressed()
        {
            Finish();
        }

        public virtual void Finish()
        {
            if (IsFinishing)
                return;
            IsFinishing = true;
            ActivityHost.Current?.Finish(this);
        }

        public void RunOnUiThread(Action action)
        {
            ActivityHost.Require().RunOnUiThread(action);
        }

        // The phone drives the lifecycle through these; the callbacks themselves stay protected, as on Android.
        internal void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);
        internal void PerformStart() => OnStart();
        internal void PerformResume() => OnResume();
        internal void PerformPause() => OnPause();
        internal void PerformStop() => OnStop();
        internal void PerformDestroy() => OnDestroy();
        internal void PerformNewIntent(Intent intent) => OnNewIntent(intent);
        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
    }

    /// <summary>Drives an activity's lifecycle callbacks; used by the stand-in phone only.</summary>
    public static class ActivityLifecycle
    {
        public static void Create(Activity activity, Bundle savedInstanceState) => activity.PerformCreate(savedInstanceState);
        public static void Start(Activity activity) => activity.PerformStart();
        public static void Resume(Activity activity) => activity.PerformResume();
        public static void Pause(Activity activity) => activity.PerformPause();
        public static void Stop(Activity activity) => activity.PerformStop();
        public static void Destroy(Activity activity) => activity.PerformDestroy();
        public static void NewIntent(Activity activity, Intent intent) => activity.PerformNewIntent(intent);
        public static void ActivityResult(Activity activity, int requestCode, Result resultCode, Intent data) => activity.PerformActivityResult(requestCode, resultCode, data);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public ConfigChanges ConfigurationChanges { get; set; }
        public bool Exported { get; set; }
        public string Icon { get; set; }
        public string Label { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public bool MainLauncher { get; set; }
        public string Name { get; set; }
        public bool NoHistory { get; set; }
        public string Theme { get; set; }
    }

    public enum NotificationImportance
    {
        High = 4,
    }

    public enum NotificationVisibility
    {
        Public = 1,
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
        public NotificationVisibility LockscreenVisibility { get; set; }

        bool lights, vibration, showBadge;

        public void EnableLights(bool lights) => this.lights = lights;
        public void EnableVibration(bool vibration) => this.vibration = vibration;
        public void SetShowBadge(bool showBadge) => this.showBadge = showBadge;
    }

    public class NotificationManager : Java.Lang.Object
    {
        readonly List<NotificationChannel> channels = new List<NotificationChannel>();

        internal NotificationManager()
        {
        }

        /// <summary>A channel id that exists already adds no second channel, as on Android.</summary>
        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (channels)
            {
                if (channels.Exists(c => c.Id == channel.Id))
                    return;
                channels.Add(channel);
            }
        }
    }
}
