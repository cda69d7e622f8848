/*
 * Android renderer that fills an AdsBanner element with a banner from one of two ad services. On
 * first attach it asks AdsSwitch which service has priority for banners and starts that one. Each
 * service waits on its CrossCoreAds loading gate: while the gate is closed it subscribes to the
 * gate's event and retries when the gate opens. A loaded ad becomes the renderer's native control.
 * If the priority service fails to load, the code falls back once to the other service, provided
 * the banner allow list contains it. Last_Load_With_Prio is the shared state that decides whether
 * a failure may fall back.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Gms.Ads;
using Android.Views;
using PrivaLix.ads;
using PrivaLix.debug;
using PrivaLix.Listeners;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(PrivaLix.AdsBanner), typeof(PrivaLix.AdsBannerRenderer))]

namespace PrivaLix
{
    class AdsBannerRenderer : ViewRenderer
    {
        //AdListener Register wiki
        //https://developers.google.com/android/reference/com/google/android/gms/ads/AdListener

        Context context;

        AdView AdmobAdView;

        /// <summary>
        /// Holds the service chosen on first attach. Both failure handlers compare against it, so
        /// only the priority service's failure triggers a fallback, and the two services cannot
        /// keep handing off to each other.
        /// </summary>
        String Last_Load_With_Prio = "";

        public AdsBannerRenderer(Context _context) : base(_context)
        {
            context = _context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.View> e)
        {
            base.OnElementChanged(e);

            // Runs only on first attach. When there is an old element, whatever control is already
            // set stays in place and no new ad is requested.
            if (e.OldElement == null)
            {
                Last_Load_With_Prio = AdsSwitch.Load_With_Prio_Select(AdsSwitch.Type_Banner);

                if (Last_Load_With_Prio == AdsSwitch.Service_Admob)
                {
                    Banner_Admob_Show();
                }
                if (Last_Load_With_Prio == AdsSwitch.Service_InternalAds)
                {
                    Banner_InternalAds_Show();
                }
            }
        }
        void Banner_Admob_Show()
        {
            if (CrossCoreAds.Admob_Loading_Allowed)
            {
                CoreLog.debug("Ads AdsBanner Banner_Admob_Show start");

                // The gate handler is removed before loading so a later gate event cannot start a
                // second load. Removing a handler that was never added does nothing.
                CrossCoreAds.Admob.On_Admob_Loading_Allowed -= On_Admob_Check_PropertyChanged;

                if (!String.IsNullOrWhiteSpace(PrivaLix.config.CoreAdsConfig.Admob_Banner_AdUnitId_Android))
                {
                    CoreLog.debug("Ads AdsBanner Banner_Admob_Show Admob_Loading_Allowed is true");

                    #region *** FORM CODE ***
                    // The AdView is built and loaded on the main thread because this method can
                    // also be reached from the gate event or from an ad failure callback.
                    Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                    {
                        AdmobAdListener listener = new AdmobAdListener();
                        listener.AdFailedToLoad += AdmobBannerListener_OnAdFailedToLoad;
                        listener.AdLoaded += AdmobBannerListener_OnAdLoaded;

                        AdmobAdView = new AdView(context);
                        AdmobAdView.AdSize = AdSize.SmartBanner;
                        AdmobAdView.AdUnitId = PrivaLix.config.CoreAdsConfig.Admob_Banner_AdUnitId_Android;
                        AdmobAdView.AdListener = listener;
                        // -2 is Android's WRAP_CONTENT, so the view takes the size of the ad it
                        // holds.
                        AdmobAdView.LayoutParameters = new Android.Widget.LinearLayout.LayoutParams(-2, -2);

                        AdmobAdView.LoadAd(CoreAdmobImplementation.GetRequest().Build());
                    });
                    #endregion
                }
            }
            else
            {
                // Until the gate opens, On_Admob_Check_PropertyChanged is the only route back into
                // this method.
                CrossCoreAds.Admob.On_Admob_Loading_Allowed += On_Admob_Check_PropertyChanged;
                CoreLog.debug("Ads AdsBanner Banner_Admob_Show Admob_Loading_Allowed is false");
            }
        }
        void On_Admob_Check_PropertyChanged(System.Object sender, EventArgs e)
        {
            CoreLog.debug("Ads AdsBanner On_Admob_Check_PropertyChanged");

            Banner_Admob_Show();
        }
        void AdmobBannerListener_OnAdFailedToLoad(object sender, AdsEventArgs e)
        {
            CoreLog.debugJSON("Ads AdsBanner AdmobBannerListener_OnAdFailedToLoad " + e.ErrorCode + " " + Last_Load_With_Prio, AdsSwitch.Banner_Service_Allowed);

            // Example: Admob has priority and fails, and InternalAds is in the allow list, so
            // InternalAds is tried. If InternalAds also fails, Last_Load_With_Prio is still Admob,
            // so its handler does not fall back to Admob again.
            if (Last_Load_With_Prio == AdsSwitch.Service_Admob)
            {
                if (AdsSwitch.Banner_Service_Allowed.Contains(AdsSwitch.Service_InternalAds))
                {
                    Banner_InternalAds_Show();
                }
            }
        }
        void AdmobBannerListener_OnAdLoaded(object sender, EventArgs e)
        {
            CoreLog.debug("Ads AdsBanner AdmobBannerListener_OnAdLoaded");
            // The AdView replaces the native control only after an ad has arrived, so a failed
            // load leaves no control set by this path.
            SetNativeControl(AdmobAdView);
        }

        #region *** InternalAds ***
        Adview InternalAdsBannerView;
        internal void Banner_InternalAds_Show()
        {
            if (CrossCoreAds.InternalAds_Loading_Allowed)
            {
                CoreLog.debug("Ads AdsBanner Banner_InternalAds_Show start");

                CrossCoreAds.InternalAds.On_InternalAds_Loading_Allowed -= On_InternalAds_Check_PropertyChanged;

                if (!String.IsNullOrWhiteSpace(PrivaLix.config.CoreAdsConfig.InternalAds_Banner_Placement_ID_Android))
                {
                    CoreLog.debug("Ads AdsBanner Banner_InternalAds_Show InternalAds_Loading_Allowed is true");

                    InternalAdsBannerView = new Adview(75)
                    {
                        Placement_ID = PrivaLix.config.CoreAdsConfig.InternalAds_Banner_Placement_ID_Android
                    };

                    AdsListener Listener = new AdsListener();
                    Listener.AdFailedToLoad += InternalAdsBannerListener_OnAdFailedToLoad;
                    Listener.AdLoaded += InternalAdsBannerListener_OnAdLoaded;
                    InternalAdsBannerView.AdListener = Listener;

                    InternalAdsBannerView.LoadAd(0);
                }
            }
            else
            {
                CrossCoreAds.InternalAds.On_InternalAds_Loading_Allowed += On_InternalAds_Check_PropertyChanged;
                CoreLog.debug("Ads AdsBanner Banner_InternalAds_Show InternalAds_Loading_Allowed is false");
            }
        }
        void On_InternalAds_Check_PropertyChanged(System.Object sender, EventArgs e)
        {
            CoreLog.debug("Ads AdsBanner On_InternalAds_Check_PropertyChanged");

            // Unlike the Admob path, this show method does not dispatch view creation itself, so
            // the retry is marshalled to the main thread here.
            MainThread.BeginInvokeOnMainThread(Banner_InternalAds_Show);
        }
        void InternalAdsBannerListener_OnAdFailedToLoad(object sender, AdsEventArgs e)
        {
            CoreLog.debugJSON("Ads AdsBanner InternalAdsBannerListener_OnAdFailedToLoad " + e.ErrorCode + " " + Last_Load_With_Prio, AdsSwitch.Banner_Service_Allowed);

            if (Last_Load_With_Prio == AdsSwitch.Service_InternalAds)
            {
                if (AdsSwitch.Banner_Service_Allowed.Contains(AdsSwitch.Service_Admob))
                {
                    Banner_Admob_Show();
                }
            }
        }
        void InternalAdsBannerListener_OnAdLoaded(object sender, EventArgs e)
        {
            CoreLog.debug("Ads AdsBanner InternalAdsBannerListener_OnAdLoaded");

            var MainInfo = DeviceDisplay.MainDisplayInfo;
            // Converts pixels to device-independent units. For example, 1080 px wide at density
            // 2.75 gives 392, because the cast truncates 392.7.
            Size size = new Size((Int32)(MainInfo.Width / MainInfo.Density), (Int32)(MainInfo.Height / MainInfo.Density));

            CoreLog.debug("Ads AdsBanner InternalAdsBannerListener_OnAdLoaded show now " + size.Width.ToString() + " " + InternalAdsBannerView.Height_Requested.ToString());

            // The banner spans the full screen width and uses the banner's own requested height.
            SetNativeControl(ConvertFormsToNative(InternalAdsBannerView, new Rectangle(0, 0, size.Width, InternalAdsBannerView.Height_Requested)));
        }

        public static ViewGroup ConvertFormsToNative(ContentView view, Rectangle rectangle)
        {
            // Gets a Forms renderer for the view, sizes the native layout from the rectangle, then
            // lays out both the Forms view and the native view. The native view's final layout
            // uses WidthRequest and HeightRequest, not the rectangle.
            var renderer = RendererFactory.GetRenderer(view);
            var nativeView = renderer.ViewGroup;
            renderer.Tracker.UpdateLayout();

            var layoutParams = new ViewGroup.LayoutParams((int)rectangle.Width, (int)rectangle.Height);
            nativeView.LayoutParameters = layoutParams;
            view.Layout(rectangle);
            nativeView.Layout(0, 0, (int)view.WidthRequest, (int)view.HeightRequest);

            return nativeView;
        }
        #endregion
    }
}
