/*
 * Builds the row template for a cache list: each row shows a bold key and a type side by side,
 * above a read-only value entry. Each control is bound by property name to the row's item. Styles
 * come by key from the page, then the application's resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace PrivaLix.debug
{
    public partial class pageDebug_Cache : ContentPage
    {
        private DataTemplate CreateCacheItemTemplate()
        {
            // The factory runs once for each row it builds, so no controls are shared between
            // rows.
            return new DataTemplate(() =>
            {
                var item = new StackLayout();

                var header = new StackLayout { Orientation = StackOrientation.Horizontal };

                var keyLabel = new Label { FontAttributes = FontAttributes.Bold };
                keyLabel.SetBinding(Label.TextProperty, "Cache_Key");
                keyLabel.Style = FindStyle("Form_Label_Before_Entry");
                header.Children.Add(keyLabel);

                var typeLabel = new Label();
                typeLabel.SetBinding(Label.TextProperty, "Cache_Type");
                typeLabel.Style = FindStyle("Form_Label_Before_Entry");
                header.Children.Add(typeLabel);

                item.Children.Add(header);

                var valueEntry = new Entry();
                valueEntry.SetBinding(Entry.TextProperty, "Cache_Value");
                valueEntry.Style = FindStyle("Form_Entry");
                valueEntry.IsReadOnly = true;
                item.Children.Add(valueEntry);

                return item;
            });
        }

        private Style FindStyle(string key)
        {
            // A page-level match wins, and if that entry isn't a Style, null is returned without
            // checking the application.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value as Style;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as Style;
            return null;
        }
    }
}
