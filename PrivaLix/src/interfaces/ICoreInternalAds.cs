/*
 * Contract for the internal ad service: an enable switch, an ad ID, a personalization flag and
 * test devices. It also has a loading-allowed event with its raise method, and interstitial
 * display with loaded and failed events.
 */
using System;
using System.Collections.Generic;
using PrivaLix.ads;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Xamarin.Forms;
using PrivaLix.debug;

namespace PrivaLix.interfaces
{
    public interface ICoreInternalAds
	{
        #region Events
        event EventHandler On_InternalAds_Loading_Allowed;
		void MOn_InternalAds_Loading_Allowed();
		#endregion
		bool Is_Enabled { get; set; }
		String Ads_Id { get; set; }
		Boolean Ads_Personalized { get; set; }
		List<string> Test_Devices { get; set; }
		Task DisplayInterstitial(int Ads_ID = 0);

		event EventHandler OnInterstitialAdLoaded;
		event EventHandler<AdsEventArgs> OnInterstitialAdFailedToLoad;
	}
}
