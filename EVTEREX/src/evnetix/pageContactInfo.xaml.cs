/*
 * Builds a contact-information page that shows optional ads and reacts to three buttons. The
 * constructor loads the XAML layout. It then adds a banner on the main thread when the
 * "Ads_Allowed_Show" setting is true, or hides the banner area otherwise. Next it fills the
 * text-link ad slot and subscribes to the ad-availability event so that slot is refreshed on later
 * changes. Button clicks open an external page, start a phone call or navigate to the contact
 * menu, and the first two also log a statistics event.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using PrivaLix;
using PrivaLix.ads;
using PrivaLix.config;
using PrivaLix.viewmodel;
using PrivaLix.config;
using EVTEREX.ic_viewmodel;
using PrivaLix.helper;
using Xamarin.Essentials;
using System.Threading.Tasks;
using Page = Xamarin.Forms.Page;
using PrivaLix.debug;
using Xamarin.Forms.Xaml;

namespace EVTEREX.evnetix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageContactInfo : ContentPage
    {
        internal ObservableCollection<viewmodelNews> Items;

        public pageContactInfo()
        {
            // Tracking starts here and stops at the end of the constructor with false, so the span
            // covers layout loading and ad setup, even when the catch block runs.
            CorePerformance.Track("pageContactInfo", true);
            CoreRun.Call_Stats("New_Contact_Info_Page");
            try
            {
                // This must run first, because AdBannerLayout and Ad_Textlink_StackLayout are only
                // set once the layout is loaded.
                InitializeComponent();

                // Ads
                if (CoreRun.Get<bool>("Ads_Allowed_Show"))
                {
                    // The banner is built inside the main-thread callback, so it may be added
                    // after the constructor has already returned.
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        // Banner
                        AdsBanner BottomBannerView = new AdsBanner
                        {
                            VerticalOptions = LayoutOptions.StartAndExpand,
                            HeightRequest = 75,
                            BackgroundColor = (Color)Application.Current.Resources["AppBackground"],
                        };
                        this.AdBannerLayout.Children.Add(BottomBannerView);
                    });
                }
                else
                {
                    AdBannerLayout.IsVisible = false;
                }
                // This runs whatever the ad setting is, because the refresh itself hides the
                // text-link slot when ads are not allowed.
                Refresh_Ad_View();
                // Each ad-availability change re-runs the same refresh through this handler.
                CrossCoreAds.On_NoAds_Change += Ad_List_PropertyChanged;

            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
            CorePerformance.Track("pageContactInfo", false);
        }

        void Ad_List_PropertyChanged(object sender, EventArgs e)
        {
            Refresh_Ad_View();
        }

        private void Refresh_Ad_View()
        {
            // The setting check and the ad load run off the UI thread, and only the IsVisible and
            // Children changes are sent back through MainThread.
            Task.Run(async () =>
            {
                if (CoreRun.Get<bool>("Ads_Allowed_Show"))
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        Ad_Textlink_StackLayout.IsVisible = true;
                    });
                    Textview InternalAdsTextlinkView = new Textview {
                        Placement_ID = CoreAdsConfig.InternalAds_Textlink_Placement_ID_iOS,
                        SubCode = "Contact_Info",
                        };
                    if (Device.RuntimePlatform == "iOS")
                    {
                        InternalAdsTextlinkView.Placement_ID = CoreAdsConfig.InternalAds_Textlink_Placement_ID_iOS;
                    }
                    else {
                        InternalAdsTextlinkView.Placement_ID = CoreAdsConfig.InternalAds_Textlink_Placement_ID_Android;
                    }

                    InternalAdsTextlinkView.LoadAd();
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        // Clearing before adding keeps at most one text-link view in the slot when
                        // the refresh runs repeatedly, for example after several ad-availability
                        // changes.
                        Ad_Textlink_StackLayout.Children.Clear();
                        Ad_Textlink_StackLayout.Children.Add(InternalAdsTextlinkView);
                    });
                }
                else
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        Ad_Textlink_StackLayout.IsVisible = false;
                    });
                }
            });
        }

        /// <summary>
        /// The sender is compared by reference against the named buttons, and a sender that matches
        /// none of them does nothing.
        /// </summary>
        void Button_ButtonClicked(object sender, EventArgs e2)
        {
            try
            {
                if (sender == All_Familienkassen)
                {
                    Launcher.OpenAsync("https://www.family-offices.example/adressen.html");
                    CoreRun.Call_Stats("New_Contact_Info_Page_Familienkasse_See");
                }
                else if (sender == Familienkassen_Call)
                {
                    PlacePhoneCall("08004555530");
                    CoreRun.Call_Stats("New_Contact_Info_Page_Familienkasse_Call");
                }
                else if (sender == Question_App)
                {
                    CoreMenu.Navigate_To("menu_contact");
                    // After navigation to the contact menu is requested, this page is removed
                    // through the shared navigation instance.
                    CoreViewmodel.CoreNavigation_Instance.Remove_Page(this);
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
        }

        /// <summary>
        /// Every exception from the dialer is caught and dropped here, so a failed dial shows
        /// nothing to the user and never reaches the click handler's catch.
        /// </summary>
        public void PlacePhoneCall(string number)
        {
            try
            {
                PhoneDialer.Open(number);
            }
            catch (ArgumentNullException anEx)
            {
                // Number was null or white space
            }
            catch (FeatureNotSupportedException ex)
            {
                // Phone Dialer is not supported on this device.
            }
            catch (Exception ex)
            {
                // Other error has occurred.
            }
        }
    }
}
