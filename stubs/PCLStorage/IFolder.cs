// Stands in for PCLStorage.IFolder (package PCLStorage): a folder; the members the app calls.
using System.Threading.Tasks;

namespace PCLStorage
{
    public interface IFolder
    {
        /// <summary>The folder's full path.</summary>
        string Path { get; }

        Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option);

        Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option);

        /// <summary>The file of that name in this folder; throws FileNotFoundException when there is none.</summary>
        Task<IFile> GetFileAsync(string name);

        Task<ExistenceCheckResult> CheckExistsAsync(string name);
    }
}
