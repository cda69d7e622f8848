/*
 * Shows an interstitial ad as an HTML page in a web view layer, bound to the ad's
 * Interstitial_Model. The constructor starts the model's close interval, reports the opening to
 * the listener, and wraps the model's WebView_Html in nested divs styled by inline CSS plus the
 * configured WebView_CSS. Focus on the web view, or Open_Tapped, opens Page_Link and closes the
 * layer, while Close_Tapped closes it without opening anything. Each closing path sends OnAdClosed
 * before asking the layer navigation to close this page.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;
using PrivaLix.debug;

namespace PrivaLix.ads
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class P_InterstitialAd_WebView : PrivaLix.helper.LayerPage
    {

        /// <summary>
        /// The ad being shown; its Interstitial_Model supplies binding data, HTML, colour and link,
        /// and its AdListener, which may be null, receives open and close events.
        /// </summary>
        InterstitialAd InterstitialAd_Model;

        public P_InterstitialAd_WebView(InterstitialAd InterstitialAd_In)
        {
            InterstitialAd_Model = InterstitialAd_In;

            // InitializeComponent sits outside the try, so a failure here propagates; failures
            // after it are only reported, leaving the page without its HTML.
            InitializeComponent();

            try
            {
                BindingContext = InterstitialAd_Model.Interstitial_Model;

                InterstitialAd_Model.Interstitial_Model.Start_Close_Interval();
                if (InterstitialAd_Model.AdListener != null)
                    InterstitialAd_Model.AdListener.OnAdOpened();

                Xamarin.Forms.HtmlWebViewSource _Source = new Xamarin.Forms.HtmlWebViewSource();
                string Content = "";
                // Full_BackgroundColor is written after "#" as its RGB hex digits.
                Content += "<html><head><meta charset=\"UTF-8\"><meta name=\"viewport\" content=\"width=device-width\" /><style>body,html{height:100%;margin:0px;padding:0px;color:black;font-size:17px;background-color: #" + Adview.ToCssHex(InterstitialAd_Model.Interstitial_Model.Full_BackgroundColor) + ";}" + config.CoreAdsConfig.WebView_CSS + "</style></head>";
                // The model's HTML is inserted as it stands inside the three wrapper divs.
                Content += "<body><div class=\"Ads_Div_Main6\"><div class=\"Ads_Div_Main_Outer6\"><div class=\"Ads_Div_Main_Inner6\">" + InterstitialAd_Model.Interstitial_Model.WebView_Html + "</div></div></div></body></html>";
                _Source.Html = Content;
                WebContent.Source = _Source;
                // Focus on the web view acts as a tap on the ad content. Unfocus runs whether or
                // not a link exists, so that the view can gain focus again.
                WebContent.Focused += (s, e) =>
                {
                    CoreLog.debug("P_InterstitialAd_WebView Open_Tapped");
                    if (!string.IsNullOrWhiteSpace(InterstitialAd_Model.Interstitial_Model.Page_Link))
                    {
                        if (InterstitialAd_Model.AdListener != null)
                            InterstitialAd_Model.AdListener.OnAdClosed();

                        try
                        {
                            // The launch is not awaited here, so the page closes without waiting
                            // for the launcher.
                            Xamarin.Essentials.Launcher.OpenAsync(InterstitialAd_Model.Interstitial_Model.Page_Link);
                        }
                        catch (Exception ex)
                        {
                            CoreExceptionHandler.SentryException(ex);
                        }
                        PrivaLix.CoreViewmodel.CoreLayerNavigation_Instance.Close(this);
                    }
                    WebContent.Unfocus();
                };
            }
            catch (Exception e)
            {
                CoreExceptionHandler.SentryException(e);
            }
        }

        /// <summary>
        /// Closes unconditionally, sending OnAdClosed first and then removing the layer.
        /// </summary>
        private void Close_Tapped(object sender, EventArgs e)
        {
            CoreLog.debug("P_InterstitialAd_WebView Close_Tapped");
            if (InterstitialAd_Model.AdListener != null)
                InterstitialAd_Model.AdListener.OnAdClosed();
            PrivaLix.CoreViewmodel.CoreLayerNavigation_Instance.Close(this);
        }

        private async void Open_Tapped(object sender, EventArgs e)
        {
            CoreLog.debug("P_InterstitialAd_Banner Open_Tapped");
            // A null, empty or whitespace link makes the tap do nothing, and the page stays open.
            if (!string.IsNullOrWhiteSpace(InterstitialAd_Model.Interstitial_Model.Page_Link))
            {
                if (InterstitialAd_Model.AdListener != null)
                    InterstitialAd_Model.AdListener.OnAdClosed();

                // The link is opened before the page is closed; if OpenAsync throws, the failure is
                // reported and the page is still closed, since OnAdClosed was already sent.
                try
                {
                    await Launcher.OpenAsync(InterstitialAd_Model.Interstitial_Model.Page_Link);
                }
                catch (Exception ex)
                {
                    CoreExceptionHandler.SentryException(ex);
                }
                PrivaLix.CoreViewmodel.CoreLayerNavigation_Instance.Close(this);
            }
        }
    }
}
