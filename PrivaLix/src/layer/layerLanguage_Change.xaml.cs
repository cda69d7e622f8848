/*
 * Shows a searchable list of language entries taken from CoreConfig.Language_Possible and records
 * the one the user picks. The constructor builds the list once, and each search bar event rebuilds
 * it from the current search text. Picking an entry closes the layer and stores that entry's
 * value, while the general tap handler only closes it.
 */
using PrivaLix.config;
using PrivaLix.debug;
using PrivaLix.helper;
using PrivaLix.viewmodel;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.layer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class layerLanguage_Change : LayerPage
    {
        public layerLanguage_Change()
        {
            InitializeComponent();
            Refresh_View();
        }

        private void Refresh_View()
        {
            // A copy is filtered, so the shared config dictionary is never narrowed.
            Dictionary<string, string> ls = new Dictionary<string, string>(CoreConfig.Language_Possible); ;

            //Search
            if (!string.IsNullOrWhiteSpace(Language_Search.Text))
            {
                // Case-insensitive prefix match on either key or value, so "en" keeps a pair whose
                // key or value starts with "En".
                ls = ls.Where(x => x.Key.ToLower().StartsWith(Language_Search.Text.ToLower()) || x.Value.ToLower().StartsWith(Language_Search.Text.ToLower())).ToDictionary(p => p.Key, p => p.Value);
            }

            List<viewmodelCache> Source = new List<viewmodelCache>();
            foreach (KeyValuePair<string, string> d in ls)
            {
                Source.Add(new viewmodelCache()
                {
                    Cache_Key = d.Key,
                    Cache_Value = d.Value
                });
            }

            // Replaces the whole item source on every refresh instead of patching it.
            BindableLayout.SetItemsSource(Language_List, Source);
        }

        #region Interaction Via Methods
        private void OnTapped(object sender, EventArgs e)
        {
            CoreLog.debug("layerLanguage_Change click on " + sender?.ToString());
            CoreViewmodel.CoreLayerNavigation_Instance.Close(this);
        }

        private async void Language_ItemSelected(object sender, EventArgs e)
        {
            CoreLog.debugJSON("layerLanguage_Change Language_ItemSelected", e);
            try
            {
                // A sender that is not a StackLayout throws and is reported below; a
                // non-viewmodelCache binding context gives null and nothing changes.
                viewmodelCache p = ((StackLayout)sender).BindingContext as viewmodelCache;

                if (p == null)
                {
                    return;
                }

                //Close
                CoreViewmodel.CoreLayerNavigation_Instance.Close(this);

                // Stores the entry's value, not its key.
                CoreViewmodel.CoreRun_Instance.App_Cache_Data_Language_Selected = p.Cache_Value;
            }
            catch (Exception ex)
            {
                // Errors are reported here because an async void handler cannot pass them to a
                // caller.
                CoreExceptionHandler.SentryException(ex, true);
            }
        }
        #endregion
        #region Interaction Via Events
        private void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            Refresh_View();
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Runs on every keystroke, so clearing the text restores the full list.
            Refresh_View();
        }
        #endregion
    }
}
