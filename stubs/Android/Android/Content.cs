// Stand-in for Mono.Android's Android.Content (Context, Intent, BroadcastReceiver, ContentResolver)
// and Android.Content.PM / Android.Content.Res: the members the head and PrivaLix call.
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;

namespace Android.Content
{
    /// <summary>The app's view of the phone: system services, settings, starting activities.</summary>
    public abstract class Context : Java.Lang.Object
    {
        public const string NotificationService = "notification";

        static readonly ContentResolver contentResolver = new ContentResolver();
        static readonly NotificationManager notificationManager = new NotificationManager();

        /// <summary>Every context of the app sees the same settings provider.</summary>
        public virtual ContentResolver ContentResolver => contentResolver;

        public virtual Android.Content.Res.Resources Resources => Android.Content.Res.Resources.System;

        /// <summary>The phone has one service object per name; unknown names give null, as on Android.</summary>
        public virtual Java.Lang.Object GetSystemService(string name)
        {
            if (name == NotificationService)
                return notificationManager;
            return null;
        }

        /// <summary>Hands the intent to the phone, which creates and starts the activity it names.</summary>
        public virtual void StartActivity(Intent intent)
        {
            if (intent == null)
                throw new ArgumentNullException(nameof(intent));
            ActivityHost.Require().StartActivity(this, intent);
        }
    }

    /// <summary>An intent: the activity class to start (or an action) and its extras.</summary>
    public class Intent : Java.Lang.Object
    {
        readonly Bundle extras = new Bundle();

        public Intent()
        {
        }

        public Intent(Context packageContext, Type type)
        {
            ComponentType = type;
        }

        public string Action { get; set; }

        /// <summary>The class the intent names (new Intent(context, typeof(X))); the phone creates it.</summary>
        public Type ComponentType { get; }

        public Intent PutExtra(string name, string value)
        {
            extras.PutString(name, value);
            return this;
        }

        public string GetStringExtra(string name)
        {
            return extras.GetString(name);
        }
    }

    /// <summary>The phone's settings provider (Settings.System reads from it).</summary>
    public class ContentResolver : Java.Lang.Object
    {
        readonly Dictionary<string, string> systemSettings = new Dictionary<string, string>();

        internal string GetSystemSetting(string name)
        {
            lock (systemSettings)
                return systemSettings.TryGetValue(name, out string value) ? value : null;
        }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Exported { get; set; }
        public string Name { get; set; }
        public string Permission { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400,
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3,
    }

    /// <summary>A permission's grant result.</summary>
    public enum Permission
    {
    }
}

namespace Android.Content.Res
{
    public enum Orientation
    {
    }

    /// <summary>The app's resources: drawables by the ids of the Resource designer.</summary>
    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources System = new Resources();

        /// <summary>The stand-in phone draws nothing, so every drawable id gives a blank drawable.</summary>
        public Android.Graphics.Drawables.Drawable GetDrawable(int id)
        {
            return new Android.Graphics.Drawables.Drawable();
        }
    }
}
