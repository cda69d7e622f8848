// Stand-in for the renderer attach of Xamarin.Forms' Android platform: where Android creates a
// renderer for each element on screen, it marks the element platform-enabled, which Forms needs
// before it measures (GetNativeSize) and lays out children. Attach does that for an element and
// its descendants, and for descendants added later.
using Xamarin.Forms;

namespace Xamarin.Forms.Platform.Android
{
    public static class NativeViews
    {
        public static void Attach(Element root)
        {
            Enable(root);
            root.DescendantAdded -= OnDescendantAdded;
            root.DescendantAdded += OnDescendantAdded;
        }

        private static void OnDescendantAdded(object sender, ElementEventArgs e)
        {
            Enable(e.Element);
        }

        private static void Enable(Element element)
        {
            if (element is VisualElement visual)
            {
                visual.IsPlatformEnabled = true;
            }
            foreach (Element child in ((IElementController)element).LogicalChildren)
            {
                Enable(child);
            }
        }
    }
}
