// Stand-in for Xamarin.Essentials' AppInfo.
using System.Reflection;

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        /// <summary>
        /// The app's version name; the phone host may set it, else the started program's version.
        /// </summary>
        public static string VersionString { get; set; } = (Assembly.GetEntryAssembly()?.GetName().Version ?? new System.Version(1, 0)).ToString();
    }
}
