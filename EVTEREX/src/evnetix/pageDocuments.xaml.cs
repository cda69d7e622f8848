/*
 * Builds a page of document links and manages its ads. The constructor adds a banner when the
 * "Ads_Allowed_Show" setting is true and hides the banner area otherwise. It then shows or hides
 * the text ad through Refresh_Ad_View, which runs again on every CrossCoreAds.On_NoAds_Change
 * event. Worker tasks send every layout change through the main thread. Button clicks record a
 * stat and open the link for the button that raised the event.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Design;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using EVTEREX.evnetix;
using EVTEREX.ic_viewmodel;
using Xamarin.Essentials;
using PrivaLix;
using PrivaLix.debug;
using PrivaLix.helper;
using PrivaLix.ads;
using PrivaLix.config;
using Newtonsoft.Json;

namespace EVTEREX.evnetix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageDocuments : ContentPage
    {
        internal ObservableCollection<viewmodelNews> Items;
        public pageDocuments()
        {
            // This is paired with the Track call with false at the end of the constructor, which
            // still runs when setup throws because the catch does not rethrow.
            CorePerformance.Track("pageDocuments");
            try
            {
                InitializeComponent();
                CoreRun.Call_Stats("New_Documents_Page");
                // The setting is read only once here, so the banner stays as decided at
                // construction; later ad changes refresh only the text ad.
                if (CoreRun.Get<bool>("Ads_Allowed_Show"))
                {
                    // The banner is created on a worker thread and added to AdBannerLayout through
                    // the main thread, as the text ad is added to its layout.
                    Task.Run(async () =>
                    {
                        var _banner = new AdsBanner
                        {
                            VerticalOptions = LayoutOptions.StartAndExpand,
                            HeightRequest = 75,
                            BackgroundColor = (Color)Application.Current.Resources["AppBackground"]
                        };
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            AdBannerLayout.Children.Add(_banner);
                        });
                    });

                }
                else
                {
                    AdBannerLayout.IsVisible = false;
                }
                // The text ad is set up right away rather than waiting for the first change event.
                Refresh_Ad_View();
                // Each later change of the ads state re-runs Refresh_Ad_View with the current
                // setting.
                CrossCoreAds.On_NoAds_Change += Ad_List_PropertyChanged;
            }
            catch (Exception e)
            {
                
                // Any setup exception is reported and swallowed, so the page is still returned,
                // possibly with part of its setup missing.
                CoreExceptionHandler.SentryException(e);
            }
            
            CorePerformance.Track("pageDocuments", false);
        }

        /// <summary>
        /// Sender and event arguments are ignored; every event triggers a full refresh.
        /// </summary>
        private void Ad_List_PropertyChanged(object sender, EventArgs e)
        {
            Refresh_Ad_View();
        }
        private void Refresh_Ad_View()
        {
            
            // The Textview is built and loaded on this worker task, and only the layout changes go
            // to the main thread.
            Task.Run(async () =>
                {
                    // The setting is read on every call, so the text ad follows the current value.
                    if (CoreRun.Get<bool>("Ads_Allowed_Show"))
                    {
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            Ad_Textlink_StackLayout.IsVisible = true;
                        });
                        var InternalAdsTextlinkView = new Textview
                        {
                            Placement_ID = CoreAdsConfig.InternalAds_Textlink_Placement_ID_iOS,
                            SubCode = "Documents"
                        };

                        // iOS gets the iOS placement, and any other platform gets the Android one.
                        if (Device.RuntimePlatform == Device.iOS)
                        {
                            InternalAdsTextlinkView.Placement_ID = CoreAdsConfig.InternalAds_Textlink_Placement_ID_iOS;
                        }
                        else
                        {
                            InternalAdsTextlinkView.Placement_ID = CoreAdsConfig.InternalAds_Textlink_Placement_ID_Android;
                        }

                        InternalAdsTextlinkView.LoadAd();
                        // Each call clears the layout before it adds the Textview, so repeated
                        // On_NoAds_Change events while ads are allowed keep one text ad.
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            Ad_Textlink_StackLayout.Children.Clear();
                            Ad_Textlink_StackLayout.Children.Add(InternalAdsTextlinkView);
                        });
                    }
                    else
                    {
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            // Existing children stay in the layout while it is hidden; a later
                            // allowed call clears them before adding a new Textview.
                            Ad_Textlink_StackLayout.IsVisible = false;
                        });

                    }
                });
        }

        /// <summary>
        /// One handler serves four buttons and matches the sender by reference. The stat is
        /// recorded for any sender, but an unmatched sender opens nothing.
        /// </summary>
        void Button_ButtonClicked(System.Object sender, System.EventArgs e)
        {
            CoreRun.Call_Stats("New_Documents_Page_Click");
            if (sender == Antrag_Geburt)
            {
                Launcher.OpenAsync("https://www.benefit-forms.example/app_link.php?link_to=kindergeld-geburt");
            }
            else if (sender == Antrag_Ab_18)
            {
                Launcher.OpenAsync("https://www.benefit-forms.example/app_link.php?link_to=kindergeld-ab-18");
            }
            else if (sender == Antrag_Change)
            {
                Launcher.OpenAsync("https://www.benefit-forms.example/app_link.php?link_to=veraenderungsmitteilung");
            }
            else if (sender == Kinderzuschlag)
            {
                Launcher.OpenAsync("https://www.benefit-forms.example/app_link.php?link_to=kinderzuschlag");
            }
        }
    }
}
