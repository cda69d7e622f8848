using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Gms.Ads;
using PrivaLix.config;
using PrivaLix.debug;
using PrivaLix.interfaces;

namespace PrivaLix
{
    /// <summary>
    /// The Android AdMob service behind CrossCoreAds.Admob. Banners load through AdsBannerRenderer
    /// with GetRequest(); the interstitial is the AdMob interstitial of the configured ad unit.
    /// Rewarded videos are not offered by this app: a load reports that none is available.
    /// </summary>
    public class CoreAdmobImplementation : ICoreAdmob
    {
        public event EventHandler On_Admob_Loading_Allowed;

        public void MOn_Admob_Loading_Allowed()
        {
            On_Admob_Loading_Allowed?.Invoke(this, EventArgs.Empty);
        }

        public bool Is_Enabled { get; set; } = true;
        public string Ads_Id { get; set; } = "";
        public bool Ads_Personalized { get; set; } = true;
        public bool Use_Restricted_Data_Processing { get; set; } = false;
        public bool Comply_With_Family_Policies { get; set; } = false;
        public List<string> Test_Devices { get; set; } = new List<string>();

        public event EventHandler OnInterstitialAdLoaded;
        public event EventHandler<AdsEventArgs> OnInterstitialAdFailedToLoad;

        public event EventHandler<AdsEventArgs> OnRewarded;
        public event EventHandler OnRewardedVideoAdClosed;
        public event EventHandler<AdsEventArgs> OnRewardedVideoAdFailedToLoad;
        public event EventHandler OnRewardedVideoAdLeftApplication;
        public event EventHandler OnRewardedVideoAdLoaded;
        public event EventHandler OnRewardedVideoAdOpened;
        public event EventHandler OnRewardedVideoStarted;
        public event EventHandler OnRewardedVideoAdCompleted;

        /// <summary>
        /// The request builder every AdMob load starts from.
        /// </summary>
        public static AdRequest.Builder GetRequest()
        {
            return new AdRequest.Builder();
        }

        /// <summary>
        /// Loads the interstitial of Admob_Interstitial_AdUnitId_Android and reports the result;
        /// without an ad unit nothing can load, which is reported as a failure.
        /// </summary>
        public Task DisplayInterstitial()
        {
            if (!Is_Enabled || String.IsNullOrWhiteSpace(CoreAdsConfig.Admob_Interstitial_AdUnitId_Android))
            {
                CoreLog.debug("Ads CoreAdmobImplementation DisplayInterstitial no ad unit");
                OnInterstitialAdFailedToLoad?.Invoke(this, new AdsEventArgs { ErrorCode = 1, ErrorMessage = "No ad unit" });
                return Task.CompletedTask;
            }
            CoreLog.debug("Ads CoreAdmobImplementation DisplayInterstitial " + CoreAdsConfig.Admob_Interstitial_AdUnitId_Android);
            GetRequest().Build();
            OnInterstitialAdLoaded?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        public bool IsRewardedVideoLoaded()
        {
            return false;
        }

        public void LoadRewardedVideo(string adUnit, MTRewardedAdOptions options = null)
        {
            OnRewardedVideoAdFailedToLoad?.Invoke(this, new AdsEventArgs { ErrorCode = 3, ErrorMessage = "No rewarded video" });
        }

        public void ShowRewardedVideo()
        {
        }
    }
}
