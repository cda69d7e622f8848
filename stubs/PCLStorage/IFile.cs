// Stands in for PCLStorage.IFile (package PCLStorage): a file; the members the app calls.
using System.IO;
using System.Threading.Tasks;

namespace PCLStorage
{
    public interface IFile
    {
        Task<Stream> OpenAsync(FileAccess fileAccess);

        Task DeleteAsync();
    }
}
