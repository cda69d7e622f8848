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

        public virtual Context ApplicationContext => Application.Context;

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

    public class ContextWrapper : Context
    {
    }

    /// <summary>An intent: the activity class to start (or an action) and its extras.</summary>
    public class Intent : Java.Lang.Object
    {
        readonly Bundle extras = new Bundle();
        bool hasExtras;

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(Context packageContext, Type type)
        {
            PackageContext = packageContext;
            ComponentType = type;
        }

        public string Action { get; set; }

        /// <summary>The class the intent names (new Intent(context, typeof(X))); the phone creates it.</summary>
        public Type ComponentType { get; }

        public Context PackageContext { get; }

        public Bundle Extras => hasExtras ? extras : null;

        public Intent PutExtra(string name, string value)
        {
            extras.PutString(name, value);
            hasExtras = true;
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

        internal void PutSystemSetting(string name, string value)
        {
            lock (systemSettings)
                systemSettings[name] = value;
        }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
        public string Label { get; set; }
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
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public int Priority { get; set; }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Mcc = 0x1,
        Mnc = 0x2,
        Locale = 0x4,
        Touchscreen = 0x8,
        Keyboard = 0x10,
        KeyboardHidden = 0x20,
        Navigation = 0x40,
        Orientation = 0x80,
        ScreenLayout = 0x100,
        UiMode = 0x200,
        ScreenSize = 0x400,
        SmallestScreenSize = 0x800,
        Density = 0x1000,
        LayoutDirection = 0x2000,
        FontScale = 0x40000000,
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3,
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
        User = 2,
        Behind = 3,
        Sensor = 4,
        Nosensor = 5,
        SensorLandscape = 6,
        SensorPortrait = 7,
        ReverseLandscape = 8,
        ReversePortrait = 9,
        FullSensor = 10,
        UserLandscape = 11,
        UserPortrait = 12,
        FullUser = 13,
        Locked = 14,
    }

    /// <summary>A permission's grant result.</summary>
    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }
}

namespace Android.Content.Res
{
    public enum Orientation
    {
        Undefined = 0,
        Portrait = 1,
        Landscape = 2,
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
