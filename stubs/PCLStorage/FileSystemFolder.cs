// Stands in for PCLStorage.FileSystemFolder (package PCLStorage): a folder of the local file system.
// The work is done at once and the returned tasks are complete (a failure is a faulted task, as from an
// async method), so callers that block on .Result on the main thread cannot deadlock.
using System;
using System.IO;
using System.Threading.Tasks;

namespace PCLStorage
{
    /// <summary>
    /// Joins each child name onto Path and works on that entry of the local file system directly.
    /// </summary>
    public class FileSystemFolder : IFolder
    {
        public FileSystemFolder(string path)
        {
            Path = path;
        }

        public string Path { get; }

        string Child_Path(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("A name is needed.", nameof(name));
            }
            return System.IO.Path.Combine(Path, name);
        }

        public Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option)
        {
            try
            {
                string path = Child_Path(desiredName);
                // Under any option but ReplaceExisting an existing folder is opened, and
                // CreateFileAsync keeps an existing file likewise; PCLStorage throws for
                // FailIfExists and picks a new name for GenerateUniqueName.
                if (Directory.Exists(path) && option == CreationCollisionOption.ReplaceExisting)
                {
                    Directory.Delete(path, true);
                }
                Directory.CreateDirectory(path);
                return Task.FromResult<IFolder>(new FileSystemFolder(path));
            }
            catch (Exception ex)
            {
                return Task.FromException<IFolder>(ex);
            }
        }

        public Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option)
        {
            try
            {
                string path = Child_Path(desiredName);
                if (!File.Exists(path) || option == CreationCollisionOption.ReplaceExisting)
                {
                    new FileStream(path, FileMode.Create, System.IO.FileAccess.Write, FileShare.ReadWrite | FileShare.Delete).Dispose();
                }
                return Task.FromResult<IFile>(new FileSystemFile(path));
            }
            catch (Exception ex)
            {
                return Task.FromException<IFile>(ex);
            }
        }

        public Task<IFile> GetFileAsync(string name)
        {
            string path = Child_Path(name);
            if (!File.Exists(path))
            {
                return Task.FromException<IFile>(new FileNotFoundException("No file " + name + " in " + Path, path));
            }
            return Task.FromResult<IFile>(new FileSystemFile(path));
        }

        public Task<ExistenceCheckResult> CheckExistsAsync(string name)
        {
            string path = Child_Path(name);
            if (File.Exists(path))
            {
                return Task.FromResult(ExistenceCheckResult.FileExists);
            }
            if (Directory.Exists(path))
            {
                return Task.FromResult(ExistenceCheckResult.FolderExists);
            }
            return Task.FromResult(ExistenceCheckResult.NotFound);
        }
    }
}
