using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace PrivaLix.debug
{
    public partial class pageDebug_Cache : ContentPage
    {
        // The controls InitializeComponent (pageDebug_Cache.2.xaml.cs) builds and the page fills.
        Entry MDID, Topic, Lang, First_Start;
        Label Assamblies;
        Entry App_Rating, App_Rating_Ago, User_Reg, User_Reg_Ago, Facebook, Facebook_Ago;
        Entry App_Recommendations, App_Recommendations_Ago, Interstitial, Interstitial_Ago, Remote_Config, Remote_Config_Ago;
        Button App_Rating_Reset, User_Reg_Reset, Facebook_Reset, App_Recommendations_Reset, Interstitial_Reset, Remote_Config_Reset;
        Entry Key_For_Search, Value_For_Search;
        Button Search_Button;
        StackLayout cache_list;

        /// <summary>
        /// The cache list's row template: the page's CreateCacheItemTemplate, one row per call.
        /// </summary>
        private class CacheItemTemplate
        {
            public pageDebug_Cache root;

            public object LoadDataTemplate()
            {
                return root.CreateCacheItemTemplate().CreateContent();
            }
        }

        private DataTemplate CreateCacheItemTemplate()
        {
            // The factory runs once per row, so each row gets its own controls; bindings resolve
            // against that row's cache item.
            return new DataTemplate(() =>
            {
                var item = new StackLayout();

                var header = new StackLayout { Orientation = StackOrientation.Horizontal };

                var keyLabel = new Label { FontAttributes = FontAttributes.Bold };
                keyLabel.SetBinding(Label.TextProperty, "Cache_Key");
                // Assigning Style after FontAttributes lets a style setter for font attributes
                // replace the bold.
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
                // Read-only so the page only shows cached values and edits never write back
                // through the binding.
                valueEntry.IsReadOnly = true;
                item.Children.Add(valueEntry);

                return item;
            });
        }

        /// <summary>
        /// Looks in the page's own resources first, then the application's, so a page-level style
        /// overrides the shared one. Returns null when the key is missing in both or the value is
        /// not a Style, leaving the control unstyled.
        /// </summary>
        private Style FindStyle(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value as Style;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as Style;
            return null;
        }
    }
}
