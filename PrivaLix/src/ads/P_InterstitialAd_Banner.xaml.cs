using PrivaLix.debug;
using PrivaLix.helper;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.ads
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class P_InterstitialAd_Banner : LayerPage
    {
        /// <summary>
        /// Supplies the Interstitial_Model that the XAML binds to (title, banner, colours, close
        /// visibility) and the optional AdListener told of open and close.
        /// </summary>
        private InterstitialAd InterstitialAd_Model;

        public P_InterstitialAd_Banner(InterstitialAd InterstitialAd_In)
        {
            InterstitialAd_Model = InterstitialAd_In;

            InitializeComponent();
            // Set after InitializeComponent so the bindings resolve against Interstitial_Model
            // once the view exists.
            BindingContext = InterstitialAd_Model.Interstitial_Model;

            // Starts the close countdown; the close button binds to Close_Visible, so it can stay
            // hidden until this interval ends.
            InterstitialAd_Model.Interstitial_Model.Start_Close_Interval();

            //if called from IntertitialAd class then inform client

            if (InterstitialAd_Model.AdListener != null)
            {
                InterstitialAd_Model.AdListener.OnAdOpened();
            }
        }

        private void Close_Tapped(object sender, EventArgs e)
        {
            CoreLog.debug(nameof(P_InterstitialAd_Banner) + " " + nameof(Close_Tapped), false);

            //if called from IntertitialAd class then inform client

            if (InterstitialAd_Model.AdListener != null)
            {
                InterstitialAd_Model.AdListener.OnAdClosed();
            }

            CoreViewmodel.CoreLayerNavigation_Instance.Close(this);
        }

        private async void Open_Tapped(object sender, EventArgs e)
        {
            CoreLog.debug(nameof(P_InterstitialAd_Banner) + " " + nameof(Open_Tapped), false);

            // A blank or missing link makes the tap do nothing, so the page stays open and the
            // listener hears nothing.
            if (!string.IsNullOrWhiteSpace(InterstitialAd_Model.Interstitial_Model.Page_Link))
            {
                //if called from IntertitialAd class then inform client

                if (InterstitialAd_Model.AdListener != null)
                {
                    // The listener hears OnAdClosed before the link opens; if opening the link
                    // throws, the failure is reported and the page still closes.
                    InterstitialAd_Model.AdListener.OnAdClosed();
                }

                try
                {
                    await Launcher.OpenAsync(InterstitialAd_Model.Interstitial_Model.Page_Link);
                }
                catch (Exception ex)
                {
                    CoreExceptionHandler.SentryException(ex);
                }

                CoreViewmodel.CoreLayerNavigation_Instance.Close(this);
            }
        }
    }
}
