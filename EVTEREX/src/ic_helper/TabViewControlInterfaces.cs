/*
 * Declares the event delegates for tab position changes and the contract a tab item implements: a
 * title, an icon source and a focus hook.
 */
using Xamarin.Forms;

namespace EVTEREX.ic_helper
{
    public delegate void PositionChangedEventHandler(object sender, PositionChangedEventArgs e);

    public delegate void PositionChangingEventHandler(object sender, PositionChangingEventArgs e);
    public interface ITabViewControlTabItem
    {
        string TabViewControlTabItemTitle { get; set; }
        ImageSource TabViewControlTabItemIconSource { get; set; }
        void TabViewControlTabItemFocus();
    }
}
