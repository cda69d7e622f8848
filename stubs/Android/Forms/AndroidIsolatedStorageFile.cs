// Stand-in for the isolated store that Xamarin.Forms' Android platform hands out
// (GetUserStoreForApplication; Application.Properties lives there): the app's own
// System.IO.IsolatedStorage store, as on a phone, which the phone keeps under its data dir.
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    internal class AndroidIsolatedStorageFile : IIsolatedStorageFile
    {
        private readonly IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();

        public Task CreateDirectoryAsync(string path)
        {
            store.CreateDirectory(path);
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path)
        {
            return Task.FromResult(store.DirectoryExists(path));
        }

        public Task<bool> GetFileExistsAsync(string path)
        {
            return Task.FromResult(store.FileExists(path));
        }

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path)
        {
            return Task.FromResult(store.GetLastWriteTime(path));
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
        {
            return OpenFileAsync(path, mode, access, FileShare.Read);
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            return Task.FromResult<Stream>(store.OpenFile(path, mode, access, share));
        }
    }
}
