// Stand-in for Mono.Android's Android.OS: Bundle and Build.VERSION of the stand-in phone.
using System.Collections.Generic;

namespace Android.OS
{
    /// <summary>A key-value bag handed to activities (saved state, intent extras).</summary>
    public sealed class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void PutString(string key, string value)
        {
            values[key] = value;
        }

        public string GetString(string key)
        {
            return values.TryGetValue(key, out object v) ? v as string : null;
        }
    }

    /// <summary>API levels, as named by Android.</summary>
    public enum BuildVersionCodes
    {
        Tiramisu = 33,
    }

    public class Build : Java.Lang.Object
    {
        public class VERSION : Java.Lang.Object
        {
            /// <summary>The stand-in phone runs Android 13.</summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }
    }
}
