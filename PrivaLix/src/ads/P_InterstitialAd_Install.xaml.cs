/*
 * Shows an install-style interstitial ad as a full-screen layer page bound to the ad's inner
 * model, and tells the ad's optional listener when it opens and closes. Construction starts the
 * model's close interval; a close tap reports closure and removes the layer, while an open tap
 * with a link reports closure, launches the link and then removes the layer.
 */
using System;
using PrivaLix.helper;

using Xamarin.Forms.Xaml;
using PrivaLix.debug;
using Xamarin.Essentials;
using Plugin.Iconize;
using Plugin.InAppBilling;
using Xamarin.Forms;
using Newtonsoft.Json;
using Forms9Patch;

namespace PrivaLix.ads
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class P_InterstitialAd_Install : LayerPage
	{

		private InterstitialAd InterstitialAd_Model;

		public P_InterstitialAd_Install (InterstitialAd InterstitialAd_In)
		{
			InterstitialAd_Model = InterstitialAd_In;
			InitializeComponent ();

			VerticalPosition = LayoutOptions.FillAndExpand;
			HorizontalPosition = LayoutOptions.FillAndExpand;

			// XAML bindings resolve against the inner model, not the wrapper ad.
			this.BindingContext = InterstitialAd_Model.Interstitial_Model;
			InterstitialAd_Model.Interstitial_Model.Start_Close_Interval ();

			if (InterstitialAd_Model.AdListener != null) {
				InterstitialAd_Model.AdListener.OnAdOpened ();
			}
		}


		void Close_Tapped (object sender, System.EventArgs e)
		{
			CoreLog.debug ("P_InterstitialAd_Install Close_Tapped", false);
			if (InterstitialAd_Model.AdListener != null) {
				InterstitialAd_Model.AdListener.OnAdClosed ();
			}
			// The listener is notified before the layer is removed.
			CoreViewmodel.CoreLayerNavigation_Instance.Close(this);
		}


		async void Open_Tapped (object sender, System.EventArgs e)
		{
			CoreLog.debug ("P_InterstitialAd_Install Open_Tapped", false);
			// A null, empty or whitespace link makes the tap do nothing, leaving the page open.
			if (!string.IsNullOrWhiteSpace (InterstitialAd_Model.Interstitial_Model.Page_Link)) {
				if (InterstitialAd_Model.AdListener != null) {
					// The listener hears OnAdClosed before the launch; if opening the link
					// throws, the failure is reported and the page still closes.
					InterstitialAd_Model.AdListener.OnAdClosed ();
				}
				try {
					await Launcher.OpenAsync (InterstitialAd_Model.Interstitial_Model.Page_Link);
				} catch (Exception ex) {
					CoreExceptionHandler.SentryException (ex);
				}
				CoreViewmodel.CoreLayerNavigation_Instance.Close(this);

			}
		}

	}
}
