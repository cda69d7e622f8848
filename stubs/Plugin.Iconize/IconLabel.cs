// Stand-in for Plugin.Iconize's IconLabel: a plain Xamarin.Forms Label whose Text is the icon
// name (e.g. "fas-forward"); gestures and bindings work as on any Label.
using Xamarin.Forms;

namespace Plugin.Iconize
{
    public class IconLabel : Label
    {
    }
}
