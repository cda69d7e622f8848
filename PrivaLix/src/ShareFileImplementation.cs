/*
 * Each public method gets its target path from Share_Folder_File, puts the bytes there by copying,
 * writing or downloading, and then calls Share_Now. The three methods differ only in where the
 * bytes come from. Any exception goes to CoreExceptionHandler.SentryException.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using PrivaLix.debug;
using PrivaLix.interfaces;
using Xamarin.Essentials;

namespace PrivaLix
{
    /// <summary>
    /// The phone's file sharing behind CrossShareFile: the file is copied (or downloaded) into the
    /// share folder under File_Name and handed to the system's share sheet (Xamarin.Essentials
    /// Share). Errors are reported, not thrown: sharing is fire-and-forget for its callers.
    /// </summary>
    public class ShareFileImplementation : IShareFile
    {
        /// <summary>
        /// A single static client serves every download, so each call to ShareRemoteFile reuses it.
        /// </summary>
        private static readonly HttpClient Download_Client = new HttpClient();

        public void ShareLocalFile(string Image_File, string File_Name, string Title_Text)
        {
            try
            {
                string Shared_File = Share_Folder_File(File_Name);
                // Overwrite is on, so sharing under the same File_Name again replaces the earlier
                // copy instead of failing.
                File.Copy(Image_File, Shared_File, true);
                // The returned task is not awaited here, so only exceptions thrown before
                // Share_Now returns reach the catch below.
                Share_Now(Shared_File, Title_Text);
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
        }

        /// <summary>
        /// Because the method is async void, callers cannot await it or observe its failures; the
        /// catch is where they end up.
        /// </summary>
        public async void ShareRemoteFile(string Image_Url, string File_Name, string Title_Text)
        {
            try
            {
                string Shared_File = Share_Folder_File(File_Name);
                // The whole download is held in memory before it is written.
                byte[] Data = await Download_Client.GetByteArrayAsync(Image_Url);
                await File.WriteAllBytesAsync(Shared_File, Data);
                await Share_Now(Shared_File, Title_Text);
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
        }

        public void ShareByteFile(byte[] Image_Byte, string File_Name, string Title_Text)
        {
            try
            {
                string Shared_File = Share_Folder_File(File_Name);
                File.WriteAllBytes(Shared_File, Image_Byte);
                Share_Now(Shared_File, Title_Text);
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
        }

        private static string Share_Folder_File(string File_Name)
        {
            string Share_Folder = Path.Combine(FileSystem.CacheDirectory, "share");
            Directory.CreateDirectory(Share_Folder);
            // GetFileName drops any directory part, so "a/b/pic.png" becomes share/pic.png and the
            // file stays inside the share folder.
            return Path.Combine(Share_Folder, Path.GetFileName(File_Name));
        }

        private static Task Share_Now(string Shared_File, string Title_Text)
        {
            CoreLog.debug("ShareFileImplementation share " + Shared_File);
            // This request sends the file's path as text, with Title_Text as the title.
            return Share.RequestAsync(new ShareTextRequest
            {
                Title = Title_Text,
                Text = Shared_File
            });
        }
    }
}
