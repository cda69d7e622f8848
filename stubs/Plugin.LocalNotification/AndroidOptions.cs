// Stands in for Plugin.LocalNotification.AndroidOption (package Plugin.LocalNotification): the Android
// look of a notification (channel, colours, small icon, vibration) and the builder the app fills it with.
namespace Plugin.LocalNotification.AndroidOption
{
    public class AndroidOptions
    {
        public string ChannelId { get; set; }

        /// <summary>ARGB colour of the notification.</summary>
        public int? Color { get; set; }

        /// <summary>ARGB colour of the LED.</summary>
        public int? LedColor { get; set; }

        public AndroidIcon IconSmallName { get; set; }

        /// <summary>Vibration timings in milliseconds; empty for none.</summary>
        public long[] VibrationPattern { get; set; }
    }

    /// <summary>A drawable resource named as the notification icon.</summary>
    public class AndroidIcon
    {
        public AndroidIcon(string resourceName)
        {
            ResourceName = resourceName;
        }

        public string ResourceName { get; }
    }

    public class AndroidOptionsBuilder
    {
        readonly AndroidOptions Options = new AndroidOptions();

        public AndroidOptionsBuilder WithChannelId(string channelId)
        {
            Options.ChannelId = channelId;
            return this;
        }

        public AndroidOptionsBuilder WithColor(int argb)
        {
            Options.Color = argb;
            return this;
        }

        public AndroidOptionsBuilder WithLedColor(int argb)
        {
            Options.LedColor = argb;
            return this;
        }

        public AndroidOptionsBuilder WithIconSmallName(AndroidIcon icon)
        {
            Options.IconSmallName = icon;
            return this;
        }

        public AndroidOptionsBuilder WithVibrationPattern(long[] pattern)
        {
            Options.VibrationPattern = pattern;
            return this;
        }

        public AndroidOptions Build() => Options;
    }
}
