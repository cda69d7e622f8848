using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Newtonsoft.Json;
using PrivaLix.helper;
using PrivaLix.debug;


namespace PrivaLix.interfaces
{
    /// <summary>
    /// Contract for the platform AdMob service, covering consent flags, interstitials and rewarded
    /// video events.
    /// </summary>
    public interface ICoreAdmob
    {
        #region Events
        event EventHandler On_Admob_Loading_Allowed;
		void MOn_Admob_Loading_Allowed();
		#endregion

		bool Is_Enabled { get; set; }
        string Ads_Id { get; set; }
        bool Ads_Personalized { get; set; }
        bool Use_Restricted_Data_Processing { get; set; }
        bool Comply_With_Family_Policies { get; set; }
        List<string> Test_Devices { get; set; }

        /// <summary>
        /// Shows an interstitial ad. Its outcome is reported through OnInterstitialAdLoaded and
        /// OnInterstitialAdFailedToLoad.
        /// </summary>
        Task DisplayInterstitial();

        event EventHandler OnInterstitialAdLoaded;
        event EventHandler<AdsEventArgs> OnInterstitialAdFailedToLoad;


        /// <summary>
        /// checks if rewarded video is loaded
        /// </summary>
        /// <returns></returns>
        bool IsRewardedVideoLoaded();
        
        /// <summary>
        /// Load rewarded video
        /// </summary>
        /// <param name="adUnit">AdmobUnitId</param>
        /// <param name="options">Setup Options</param>
        void LoadRewardedVideo(string adUnit,  MTRewardedAdOptions options = null);

        /// <summary>
        /// Show rewarded video
        /// </summary>
        void ShowRewardedVideo();


        /// <summary>
        /// On rewarded video watching complete
        /// </summary>
        event EventHandler<AdsEventArgs> OnRewarded;
        /// <summary>
        /// User closed the rewarded video
        /// </summary>
        event EventHandler OnRewardedVideoAdClosed;
        /// <summary>
        /// On rewarded video faild to load
        /// </summary>
        event EventHandler<AdsEventArgs> OnRewardedVideoAdFailedToLoad;
        /// <summary>
        /// On rewarded video left the application for any action
        /// </summary>
        event EventHandler OnRewardedVideoAdLeftApplication;
        /// <summary>
        /// On rewarded video is loaded
        /// </summary>
        event EventHandler OnRewardedVideoAdLoaded;
        /// <summary>
        /// On rewarded video open
        /// </summary>
        event EventHandler OnRewardedVideoAdOpened;
        /// <summary>
        /// On rewarded video starts playing
        /// </summary>
        event EventHandler OnRewardedVideoStarted;
        /// <summary>
        /// On rewarded video playing completed
        /// </summary>
        event EventHandler OnRewardedVideoAdCompleted;
    }
}
