// Stand-in for the ISystemResourcesProvider of Xamarin.Forms' Android platform, which
// Application's constructor reads: the Device.Styles label styles with Android's text sizes.
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Builds the six Device.Styles label styles with fixed font sizes, while Xamarin.Forms'
    /// Android provider takes them from the theme's text appearances.
    /// </summary>
    internal class ResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var resources = new ResourceDictionary();
            resources[Device.Styles.TitleStyleKey] = LabelStyle(20, FontAttributes.Bold);
            resources[Device.Styles.SubtitleStyleKey] = LabelStyle(16, FontAttributes.None);
            resources[Device.Styles.BodyStyleKey] = LabelStyle(14, FontAttributes.None);
            resources[Device.Styles.CaptionStyleKey] = LabelStyle(12, FontAttributes.None);
            resources[Device.Styles.ListItemTextStyleKey] = LabelStyle(16, FontAttributes.None);
            resources[Device.Styles.ListItemDetailTextStyleKey] = LabelStyle(14, FontAttributes.None);
            return resources;
        }

        private static Style LabelStyle(double fontSize, FontAttributes attributes)
        {
            var style = new Style(typeof(Label));
            style.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = fontSize });
            style.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = attributes });
            return style;
        }
    }
}
