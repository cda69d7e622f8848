/*
 * Sets up the news detail page: the constructor loads the XAML, sends tapped web links to the
 * system browser, and either adds an ad banner or removes the banner row so the remaining content
 * fills the grid. It then binds the page to a shared model instance. Setup is timed between two
 * tracking calls, and any exception is caught and passed to the exception handler.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using PrivaLix;
using System.Threading.Tasks;
using PrivaLix.debug;
using PrivaLix.helper;

namespace EVTEREX.evnetix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageNewsDetail : ContentPage
    {
        /// <summary>
        /// Static, so each new page overwrites these and they refer to the most recently built
        /// instance.
        /// </summary>
        public static Grid Grid_Layout;
        public static StackLayout Banner_Layout;

    public pageNewsDetail()
        {
            CorePerformance.Track("pageNewsDetail", true);

            try
            {
                InitializeComponent();

                // The "http" prefix also matches "https"; cancelling keeps the web view from
                // loading the link itself. OpenAsync is not awaited, so the catch only sees
                // synchronous failures.
                webView.Navigating += (s, e) => { if (e.Url.StartsWith("http")) { try { Launcher.OpenAsync(e.Url); } catch (Exception) { } e.Cancel = true; } };

                Grid_Layout = Main_Grid;
                Banner_Layout = AdBannerLayout;

                if(CoreRun.Get<Boolean>("Ads_Allowed_Show", null, false))
                {
                    // The banner is built and added to AdBannerLayout on the UI thread.
                    Device.BeginInvokeOnMainThread(() => {
                       
                        AdsBanner mAdsBanner = new AdsBanner
                        {
                            VerticalOptions = LayoutOptions.StartAndExpand,
                            HeightRequest = 75,
                            BackgroundColor = ((Color)Application.Current.Resources["AppBackground"])
                        };

                        AdBannerLayout.Children.Add(mAdsBanner);

                    });
                }
                else
                {
                    //Remove Banner
                    Grid_Layout.Children.Remove(Banner_Layout);

                    // With the banner gone, one star row lets the remaining content take the full
                    // height.
                    Grid_Layout.RowDefinitions.Clear();

                    Grid_Layout.RowDefinitions.Add(
                    new RowDefinition
                    {
                        Height = GridLength.Star
                    });
                }

                this.BindingContext = evnetixmodel.Pagemodel_Holder.Pagemodel_News_Detail_Instance;
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex, true);
            }

            // Reached even after a caught exception, so the tracking pair is always closed.
            CorePerformance.Track("pageNewsDetail", false);
        }
    }
}
