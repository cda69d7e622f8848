// Stands in for Forms9Patch's AutoFit enum (package Forms9Patch): how a Forms9Patch.Label fits its
// text. The value the app uses and the default.
namespace Forms9Patch
{
    public enum AutoFit
    {
        /// <summary>The default: the font keeps its size.</summary>
        None,
        /// <summary>Shrink the font until the text fits the label's width within its Lines.</summary>
        Width,
    }
}
