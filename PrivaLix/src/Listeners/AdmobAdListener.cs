/*
 * Turns the ad SDK's listener callbacks into .NET events. Each override first runs the base
 * behaviour, then raises its event with a null sender, then writes a debug log line. Because the
 * raise uses a null-conditional call, nothing happens when no handler is attached.
 */
using Android.Gms.Ads;
using System;
using PrivaLix.debug;

namespace PrivaLix.Listeners
{
    public class AdmobAdListener : AdListener
    {
        public event EventHandler AdLoaded;
        public event EventHandler AdOpened;
        public event EventHandler AdClosed;
        public event EventHandler<AdsEventArgs> AdFailedToLoad;

        public override void OnAdLoaded()
        {
            base.OnAdLoaded();

            AdLoaded?.Invoke(null, null);
            CoreLog.debug("Ads AdmobAdListener OnAdLoaded");
        }

        public override void OnAdOpened()
        {
            base.OnAdOpened();

            AdOpened?.Invoke(null, null);
            CoreLog.debug("Ads AdmobAdListener OnAdOpened");
        }

        public override void OnAdClosed()
        {
            base.OnAdClosed();

            AdClosed?.Invoke(null, null);
            CoreLog.debug("Ads AdmobAdListener OnAdClosed");
        }

        public override void OnAdFailedToLoad(LoadAdError adError)
        {
            base.OnAdFailedToLoad(adError);

            // Handlers receive only the numeric error code, read through the AdError base of the
            // load error.
            AdFailedToLoad?.Invoke(null, new AdsEventArgs() { ErrorCode = ((AdError)adError).Code });
            CoreLog.debug("Ads AdmobAdListener OnAdFailedToLoad");
        }
    }
}
