// Stand-in for Xamarin.Essentials' Launcher: opening a URL shows on the phone's screen output.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        /// <summary>
        /// The phone has a browser, a mail app and a dialer; no other app (e.g. fb://) is installed.
        /// </summary>
        public static Task<bool> CanOpenAsync(string uri)
        {
            return CanOpenAsync(new Uri(uri));
        }

        public static Task<bool> CanOpenAsync(Uri uri)
        {
            string Scheme = uri.Scheme.ToLowerInvariant();
            return Task.FromResult(Scheme == "http" || Scheme == "https" || Scheme == "mailto" || Scheme == "tel");
        }

        public static Task OpenAsync(string uri)
        {
            return OpenAsync(new Uri(uri));
        }

        public static Task OpenAsync(Uri uri)
        {
            DeviceOutput.Show("[open] " + uri.OriginalString);
            return Task.CompletedTask;
        }
    }
}
