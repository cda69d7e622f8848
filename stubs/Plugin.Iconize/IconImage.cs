// Stand-in for Plugin.Iconize's IconImage: a plain Xamarin.Forms Label that shows the icon
// name (Icon) in IconColor; gestures and bindings work as on any Label.
using Xamarin.Forms;

namespace Plugin.Iconize
{
    public class IconImage : Label
    {
        public static readonly BindableProperty IconProperty = BindableProperty.Create(
            nameof(Icon), typeof(string), typeof(IconImage), null,
            propertyChanged: (bindable, oldValue, newValue) => ((IconImage)bindable).Text = (string)newValue);

        public static readonly BindableProperty IconColorProperty = BindableProperty.Create(
            nameof(IconColor), typeof(Color), typeof(IconImage), Color.Default,
            propertyChanged: (bindable, oldValue, newValue) => ((IconImage)bindable).TextColor = (Color)newValue);

        public string Icon
        {
            get { return (string)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public Color IconColor
        {
            get { return (Color)GetValue(IconColorProperty); }
            set { SetValue(IconColorProperty, value); }
        }
    }
}
