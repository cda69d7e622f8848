// Stands in for PCLStorage.FileSystem (package PCLStorage): the entry point to the app's storage.
// Current.LocalStorage is the folder Root_Path, which the phone stand-in sets to its data dir; it
// defaults to <LocalApplicationData>/EVTEREX.
using System;
using System.IO;

namespace PCLStorage
{
    public class FileSystem
    {
        /// <summary>The directory that LocalStorage stands for; set it before the first use.</summary>
        public static string Root_Path { get; set; } = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "EVTEREX");

        public static FileSystem Current { get; } = new FileSystem();

        /// <summary>The app's local storage folder (Root_Path), created when missing.</summary>
        public IFolder LocalStorage
        {
            get
            {
                Directory.CreateDirectory(Root_Path);
                return new FileSystemFolder(Root_Path);
            }
        }
    }
}
