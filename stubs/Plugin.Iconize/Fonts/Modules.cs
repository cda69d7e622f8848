// Stand-in for Plugin.Iconize's font modules (Plugin.Iconize.Fonts.*): each names the prefix of
// its icon names; no font is loaded, the icon name itself is what the views show.
namespace Plugin.Iconize.Fonts
{
    public sealed class FontAwesomeRegularModule : IIconModule
    {
        public string Prefix { get { return "far"; } }
    }

    public sealed class FontAwesomeSolidModule : IIconModule
    {
        public string Prefix { get { return "fas"; } }
    }

    public sealed class FontAwesomeBrandsModule : IIconModule
    {
        public string Prefix { get { return "fab"; } }
    }

    public sealed class MaterialDesignIconsModule : IIconModule
    {
        public string Prefix { get { return "mdi"; } }
    }
}
