// Stand-in for Xamarin.Essentials' FileSystem (the app's own folders on the phone).
using System;
using System.IO;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        static string appDataDirectory;

        /// <summary>
        /// The app's data folder: settings, database, log and files live here. The phone host
        /// (--data DIR) and the tests set it; unset, it is a folder under the user's local
        /// application data.
        /// </summary>
        public static string AppDataDirectory
        {
            get
            {
                if (appDataDirectory == null)
                {
                    appDataDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "EVTEREX");
                }
                Directory.CreateDirectory(appDataDirectory);
                return appDataDirectory;
            }
            set
            {
                appDataDirectory = value;
            }
        }

        /// <summary>
        /// The app's cache folder, inside the data folder.
        /// </summary>
        public static string CacheDirectory
        {
            get
            {
                string Cache_Directory = Path.Combine(AppDataDirectory, "cache");
                Directory.CreateDirectory(Cache_Directory);
                return Cache_Directory;
            }
        }
    }
}
