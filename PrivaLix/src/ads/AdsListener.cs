using System;

namespace PrivaLix.ads
{
    /// <summary>
    /// Listener of the in-house ads (banner, interstitial, text link): their views and AdsLoader
    /// call the On* methods, which raise the matching events with this listener as sender.
    /// </summary>
    public class AdsListener
    {
        public event EventHandler AdLoaded;
        public event EventHandler AdOpened;
        public event EventHandler AdClosed;
        public event EventHandler<AdsEventArgs> AdFailedToLoad;

        public void OnAdLoaded()
        {
            AdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void OnAdOpened()
        {
            AdOpened?.Invoke(this, EventArgs.Empty);
        }

        public void OnAdClosed()
        {
            AdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void OnAdFailedToLoad(AdsEventArgs Error)
        {
            AdFailedToLoad?.Invoke(this, Error);
        }
    }
}
