/*
 * Xamarin.Forms page that shows the news list through a shared page model, hands the selected item
 * to the shared detail model before navigating there, and opens Facebook on a tap.
 */
using System;
using EVTEREX.evnetixmodel;
using EVTEREX.ic_viewmodel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PrivaLix;
using PrivaLix.manager;
using PrivaLix.debug;

namespace EVTEREX.evnetix
{
    /// <summary>
    /// Übersicht über alle News
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageNews : ContentPage
    {
        #region Constructors

        public pageNews()
        {
            // Starts performance tracking; exceptions below are caught and reported, so the
            // matching stop call always runs.
            CorePerformance.Track("pageNews", true);
            try
            {
                InitializeComponent();
                // News neu laden
                if (PrivaLix.CorePreferences.ContainsKey("News_List")) { PrivaLix.CoreRun.Remove("News_List"); }

                // Binds to a shared page model instance, so state persists across page instances.
                BindingContext = Pagemodel_Holder.Pagemodel_News_Instance;
            }
            catch (Exception ex) { CoreExceptionHandler.SentryException(ex, true); }
            CorePerformance.Track("pageNews", false);
        }
        #endregion

        #region Private Methods
        private async void OnNewsSelected(object sender, SelectedItemChangedEventArgs args)
        {
            // Also returns early on the null selection raised when the item is cleared below.
            if (!(args.SelectedItem is viewmodelNews newsData))
                return;

            // Set before navigating so the detail page already has the item.
            Pagemodel_Holder.Pagemodel_News_Detail_Instance.News_Data = newsData;
            // öffne Detailansicht News
            CoreMenu.Navigate_To("menu_news_detail");

            // manually deselect item
            ((ListView)sender).SelectedItem = null;
        }

        /// <summary>
        /// Logs the sender, then launches Facebook.
        /// </summary>
        private void OnTapped(object sender, EventArgs e) { CoreLog.debug("pageNews click on " + sender, false); CoreLayer_Manager.Launch_Facebook(); }

        #endregion
    }
}
