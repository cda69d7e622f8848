// Stand-in for Xamarin.Essentials' Share, PhoneDialer and FeatureNotSupportedException: the share
// sheet and the dialer show on the phone's screen output.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Unlike Xamarin.Essentials, Share and PhoneDialer open no sheet or dialer here; they only
    /// write the text to DeviceOutput.Show.
    /// </summary>
    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            DeviceOutput.Show("[share] " + (request.Title != null ? request.Title + ": " : "") + request.Text);
            return Task.CompletedTask;
        }
    }

    public class ShareTextRequest
    {
        public string Title { get; set; }

        public string Text { get; set; }

        public System.Drawing.Rectangle PresentationSourceBounds { get; set; } = System.Drawing.Rectangle.Empty;
    }

    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number))
            {
                throw new ArgumentNullException(nameof(number));
            }
            DeviceOutput.Show("[dial] " + number);
        }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
    }
}
