// Stands in for PCLStorage's enums (package PCLStorage): CreationCollisionOption, ExistenceCheckResult
// and FileAccess, with the values the app uses and the answers CheckExistsAsync gives.
namespace PCLStorage
{
    /// <summary>What a Create call does when the name is taken.</summary>
    public enum CreationCollisionOption
    {
        /// <summary>Replace the existing item with a new, empty one.</summary>
        ReplaceExisting,
        /// <summary>Return the existing item.</summary>
        OpenIfExists,
    }

    public enum ExistenceCheckResult
    {
        NotFound,
        FileExists,
        FolderExists,
    }

    public enum FileAccess
    {
        Read,
        ReadAndWrite,
    }
}
