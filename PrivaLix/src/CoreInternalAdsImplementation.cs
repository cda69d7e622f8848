/*
 * Loads an internal interstitial ad and shows it as soon as it has loaded, reporting the outcome
 * both as a task and as events. DisplayInterstitial wires an AdsListener to two kinds of handlers.
 * Lambdas complete a TaskCompletionSource. Private handlers show the ad held in _ad and raise the
 * result again on this class's public events.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PrivaLix.ads;
using PrivaLix.config;
using PrivaLix.debug;
using PrivaLix.interfaces;

namespace PrivaLix
{
    public class CoreInternalAdsImplementation : ICoreInternalAds
    {
        public bool Is_Enabled { get; set; } = true;

        public event EventHandler OnInterstitialAdLoaded;
        public event EventHandler<AdsEventArgs> OnInterstitialAdFailedToLoad;

        public event EventHandler On_InternalAds_Loading_Allowed;
        public virtual void MOn_InternalAds_Loading_Allowed()
        {
            On_InternalAds_Loading_Allowed?.Invoke(this, EventArgs.Empty);
        }

        public string Ads_Id { get; set; }
        public bool Ads_Personalized { get; set; }

        public List<string> Test_Devices { get; set; }

        public Task DisplayInterstitial(int Ads_ID = 0)
        {
            CoreLog.debug("Ads CoreInternalAds DisplayInterstitial");
            // The first TrySetResult wins: true on load, and false on a failed load, an exception
            // or an empty placement ID.
            var tcs = new TaskCompletionSource<bool>();

            if (CoreAdsConfig.InternalAds_Interstitial_Placement_ID_Android != "")
            {
                try
                {
                    AdsListener adsListener = new AdsListener();
                    adsListener.AdLoaded += (s, e) => tcs.TrySetResult(true);
                    adsListener.AdFailedToLoad += (s, e) => tcs.TrySetResult(false);
                    adsListener.AdLoaded += InterstitialListener_OnAdLoaded;
                    adsListener.AdFailedToLoad += InterstitialListener_OnAdFailedToLoad;

                    // Each call replaces _ad, and the loaded handler reads this field rather than
                    // its sender, so it acts on the most recently created ad.
                    _ad = new InterstitialAd();
                    _ad.Placement_ID = CoreAdsConfig.InternalAds_Interstitial_Placement_ID_Android;
                    _ad.AdListener = adsListener;
                    _ad.LoadAd(Ads_ID);
                } 
                catch (Exception ex)
                {
                    CoreExceptionHandler.SentryCoreB7Exception(ex);
                    tcs.TrySetResult(false);
                }
            }
            else
            {
                tcs.TrySetResult(false);
            }

            // WhenAll wraps the bool task as a plain Task, so callers can await the load outcome
            // but cannot read whether it succeeded.
            return Task.WhenAll(tcs.Task);
        }

        private InterstitialAd _ad;

        private void InterstitialListener_OnAdLoaded(object sender, EventArgs e)
        {
            if (_ad.IsLoaded)
            {
                _ad.Show();
            }

    
            if (OnInterstitialAdLoaded != null) { OnInterstitialAdLoaded?.Invoke(sender, e); }
        }

        private void InterstitialListener_OnAdFailedToLoad(object sender, AdsEventArgs e)
        {
            CoreLog.debug("Ads CoreInternalAds InterstitialListener_OnAdFailedToLoad");

            if (OnInterstitialAdFailedToLoad != null) { OnInterstitialAdFailedToLoad?.Invoke(sender, e); }
        }
    }
}
