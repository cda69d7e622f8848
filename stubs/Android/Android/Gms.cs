// Stand-in for Google Play services on the phone: Android.Gms.Ads (Google Mobile Ads: MobileAds,
// AdView, AdSize, AdRequest, AdListener, AdError, LoadAdError) and Android.Gms.Common
// (GoogleApiAvailability, ConnectionResult). No ad network is reached: a load delivers a blank ad
// and reports it as loaded, so the app's own ad paths run. Play services are reported present.
using System;
using Android.App;
using Android.Content;

namespace Android.Gms.Ads
{
    public static class MobileAds
    {
        public static bool IsInitialized { get; private set; }

        public static void Initialize(Context context)
        {
            IsInitialized = true;
        }
    }

    public sealed class AdSize : Java.Lang.Object
    {
        public static readonly AdSize SmartBanner = new AdSize(-1, -2);

        public AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }
        public int Height { get; }
    }

    public class AdRequest : Java.Lang.Object
    {
        AdRequest()
        {
        }

        public class Builder : Java.Lang.Object
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdError : Java.Lang.Object
    {
        public int Code { get; }
    }

    public class LoadAdError : AdError
    {
    }

    public abstract class AdListener : Java.Lang.Object
    {
        public virtual void OnAdLoaded()
        {
        }

        public virtual void OnAdOpened()
        {
        }

        public virtual void OnAdClosed()
        {
        }

        public virtual void OnAdFailedToLoad(LoadAdError p0)
        {
        }
    }

    /// <summary>A banner view; LoadAd fills it with a blank ad and tells the listener on the main thread.</summary>
    public class AdView : Android.Views.ViewGroup
    {
        public AdView(Context context) : base(context)
        {
        }

        public AdSize AdSize { get; set; }
        public string AdUnitId { get; set; }
        public AdListener AdListener { get; set; }
        public bool IsLoaded { get; private set; }

        public void LoadAd(AdRequest request)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));
            if (AdSize == null || string.IsNullOrEmpty(AdUnitId))
                throw new InvalidOperationException("The ad size and ad unit ID must be set before loadAd is called.");
            Action loaded = () =>
            {
                IsLoaded = true;
                AdListener?.OnAdLoaded();
            };
            if (ActivityHost.Current != null)
                ActivityHost.Current.RunOnUiThread(loaded);
            else
                loaded();
        }
    }
}

namespace Android.Gms.Common
{
    public static class ConnectionResult
    {
        public const int Success = 0;
    }

    public class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        /// <summary>The stand-in phone has Google Play services.</summary>
        public virtual int IsGooglePlayServicesAvailable(Context context)
        {
            return ConnectionResult.Success;
        }
    }
}
