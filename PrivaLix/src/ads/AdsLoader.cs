using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using PrivaLix.config;
using PrivaLix.debug;
using Xamarin.Essentials;

namespace PrivaLix.ads
{
    /// <summary>
    /// Asks the in-house ad server (page "ads": Ads_Type, Placement_ID, Sub_Code, Ads_ID) for a
    /// banner, interstitial or text link. A reply with Status "1" carries the ad's fields (those
    /// of VM_Banner / VM_Interstitial / VM_Textlink) beside Status. A loaded banner or text link is
    /// kept as JSON in the cache its view reads ("IADSBanner", "IADSTextlink").
    /// The request runs on a pool thread; the answer comes on the main thread: first the finish
    /// event (the ad, or null), which fills the view's model, then the listener's OnAdLoaded or
    /// OnAdFailedToLoad, which may show it (an interstitial shows only once IsLoaded is set).
    /// </summary>
    internal class AdsLoader
    {
        public static event EventHandler<VM_Banner> On_Banner_Finish;
        public static event EventHandler<VM_Interstitial> On_Interstitial_Finish;
        public static event EventHandler<VM_Textlink> On_Textlink_Finish;

        public static void Load_Banner_Ads(string Placement_ID, string Sub_Code, AdsListener Listener, Int32 Ads_ID = 0)
        {
            Task.Run(() =>
            {
                VM_Banner Ad = Load<VM_Banner>(AdsSwitch.Type_Banner, Placement_ID, Sub_Code, Ads_ID, "IADSBanner", out AdsEventArgs Error);
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    On_Banner_Finish?.Invoke(null, Ad);
                    Report(Listener, Error);
                });
            });
        }

        public static void Load_Interstitial_Ads(string Placement_ID, string Sub_Code, AdsListener Listener, Int32 Ads_ID = 0)
        {
            Task.Run(() =>
            {
                VM_Interstitial Ad = Load<VM_Interstitial>(AdsSwitch.Type_Interstitial, Placement_ID, Sub_Code, Ads_ID, null, out AdsEventArgs Error);
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    On_Interstitial_Finish?.Invoke(null, Ad);
                    Report(Listener, Error);
                });
            });
        }

        public static void Load_Textlink_Ads(string Placement_ID, string Sub_Code, AdsListener Listener, Int32 Ads_ID = 0)
        {
            Task.Run(() =>
            {
                VM_Textlink Ad = Load<VM_Textlink>("Textlink", Placement_ID, Sub_Code, Ads_ID, "IADSTextlink", out AdsEventArgs Error);
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    On_Textlink_Finish?.Invoke(null, Ad);
                    Report(Listener, Error);
                });
            });
        }

        private static void Report(AdsListener Listener, AdsEventArgs Error)
        {
            if (Error == null)
            {
                Listener?.OnAdLoaded();
            }
            else
            {
                Listener?.OnAdFailedToLoad(Error);
            }
        }

        private static T Load<T>(string Ads_Type, string Placement_ID, string Sub_Code, Int32 Ads_ID, string Cache_Key, out AdsEventArgs Error) where T : class
        {
            Error = null;
            try
            {
                var Post_Data = new Dictionary<string, string>()
                {
                    { "page", "ads" },
                    { "Ads_Type", Ads_Type },
                    { "Placement_ID", Placement_ID ?? "" },
                    { "Sub_Code", Sub_Code ?? "" },
                    { "Ads_ID", Ads_ID.ToString() },
                };
                Dictionary<string, object> API_Result = CoreAPP_API.PostJSONObjectToURL(CoreConfig.API_URL, Post_Data);
                if (API_Result.ContainsKey("Status") && API_Result["Status"].ToString() == "1")
                {
                    T Ad = CoreCoding.Convert<T>(API_Result);
                    if (Cache_Key != null)
                    {
                        CoreRun.Save<String>(Cache_Key, JsonConvert.SerializeObject(Ad));
                    }
                    return Ad;
                }
                CoreLog.debug("AdsLoader " + Ads_Type + " " + Placement_ID + " no ad");
                Error = new AdsEventArgs { ErrorCode = 3, ErrorMessage = "No fill" };
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
                Error = new AdsEventArgs { ErrorCode = 0, ErrorMessage = ex.Message };
            }
            return null;
        }
    }
}
