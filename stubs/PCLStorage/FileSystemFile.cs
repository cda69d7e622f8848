// Stands in for PCLStorage.FileSystemFile (package PCLStorage): a file of the local file system.
using System;
using System.IO;
using System.Threading.Tasks;

namespace PCLStorage
{
    public class FileSystemFile : IFile
    {
        readonly string File_Path;

        public FileSystemFile(string path)
        {
            File_Path = path;
        }

        /// <summary>
        /// Read opens for reading; ReadAndWrite opens (creating when missing) for both. As on the
        /// phone, an open file doesn't lock out other opens or a delete.
        /// </summary>
        public Task<Stream> OpenAsync(FileAccess fileAccess)
        {
            try
            {
                Stream stream = fileAccess == FileAccess.Read
                    ? new FileStream(File_Path, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)
                    : new FileStream(File_Path, FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite, FileShare.ReadWrite | FileShare.Delete);
                return Task.FromResult(stream);
            }
            catch (Exception ex)
            {
                return Task.FromException<Stream>(ex);
            }
        }

        /// <summary>Fails with FileNotFoundException when the file is already gone.</summary>
        public Task DeleteAsync()
        {
            if (!File.Exists(File_Path))
            {
                return Task.FromException(new FileNotFoundException("No file " + File_Path, File_Path));
            }
            File.Delete(File_Path);
            return Task.CompletedTask;
        }
    }
}
