using Xamarin.Forms;

namespace EVTEREX.ic_helper
{
    /// <summary>
    /// A plain Picker of its own type, so the Android head can give it its own look
    /// (003's CustomPickerRenderer: text on up to three lines and a grey down arrow).
    /// </summary>
    public class CustomPicker : Picker
    {
    }
}
