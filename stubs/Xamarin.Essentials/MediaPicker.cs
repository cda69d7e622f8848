// Stand-in for Xamarin.Essentials' MediaPicker and FileResult: the phone's camera and gallery
// hand over the newest picture in the data folder's "Pictures" folder (none there: cancelled).
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Unlike Xamarin.Essentials, which opens the camera or gallery, both methods here at once
    /// return the newest .jpg, .jpeg or .png in AppDataDirectory/Pictures, or null if there is
    /// none.
    /// </summary>
    public static class MediaPicker
    {
        public static Task<FileResult> CapturePhotoAsync()
        {
            return Task.FromResult(Take_Picture("camera"));
        }

        public static Task<FileResult> PickPhotoAsync()
        {
            return Task.FromResult(Take_Picture("gallery"));
        }

        static FileResult Take_Picture(string Source)
        {
            string Folder = Path.Combine(FileSystem.AppDataDirectory, "Pictures");
            FileInfo Picture = null;
            if (Directory.Exists(Folder))
            {
                Picture = new DirectoryInfo(Folder).GetFiles()
                    .Where(f => f.Extension.ToLowerInvariant() == ".jpg" || f.Extension.ToLowerInvariant() == ".jpeg" || f.Extension.ToLowerInvariant() == ".png")
                    .OrderByDescending(f => f.LastWriteTimeUtc)
                    .FirstOrDefault();
            }
            if (Picture == null)
            {
                DeviceOutput.Show("[" + Source + "] no picture in " + Folder + ": cancelled");
                return null;
            }
            DeviceOutput.Show("[" + Source + "] " + Picture.FullName);
            return new FileResult(Picture.FullName);
        }
    }

    public class FileBase
    {
        public FileBase(string fullPath)
        {
            FullPath = fullPath;
            FileName = Path.GetFileName(fullPath);
        }

        public string FullPath { get; }

        public string FileName { get; set; }

        public Task<Stream> OpenReadAsync()
        {
            return Task.FromResult<Stream>(File.OpenRead(FullPath));
        }
    }

    public class FileResult : FileBase
    {
        public FileResult(string fullPath) : base(fullPath)
        {
        }
    }
}
