using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using PrivaLix.config;
using PrivaLix.debug;

namespace PrivaLix.ads
{
    /// <summary>
    /// Asks the in-house ad server (page "ads": Ads_Type, Placement_ID, Sub_Code, Ads_ID) for a
    /// banner, interstitial or text link. A reply with Status "1" carries the ad's fields (those
    /// of VM_Banner / VM_Interstitial / VM_Textlink) beside Status; the finish event then gets the ad and
    /// the listener OnAdLoaded, else the finish event gets null and the listener OnAdFailedToLoad.
    /// Requests run on a pool thread; the events are raised there.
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
                VM_Banner Ad = Load<VM_Banner>(AdsSwitch.Type_Banner, Placement_ID, Sub_Code, Listener, Ads_ID);
                On_Banner_Finish?.Invoke(null, Ad);
            });
        }

        public static void Load_Interstitial_Ads(string Placement_ID, string Sub_Code, AdsListener Listener, Int32 Ads_ID = 0)
        {
            Task.Run(() =>
            {
                VM_Interstitial Ad = Load<VM_Interstitial>(AdsSwitch.Type_Interstitial, Placement_ID, Sub_Code, Listener, Ads_ID);
                On_Interstitial_Finish?.Invoke(null, Ad);
            });
        }

        public static void Load_Textlink_Ads(string Placement_ID, string Sub_Code, AdsListener Listener, Int32 Ads_ID = 0)
        {
            Task.Run(() =>
            {
                VM_Textlink Ad = Load<VM_Textlink>("Textlink", Placement_ID, Sub_Code, Listener, Ads_ID);
                On_Textlink_Finish?.Invoke(null, Ad);
            });
        }

        private static T Load<T>(string Ads_Type, string Placement_ID, string Sub_Code, AdsListener Listener, Int32 Ads_ID) where T : class
        {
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
                    Listener?.OnAdLoaded();
                    return Ad;
                }
                CoreLog.debug("AdsLoader " + Ads_Type + " " + Placement_ID + " no ad");
                Listener?.OnAdFailedToLoad(new AdsEventArgs { ErrorCode = 3, ErrorMessage = "No fill" });
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
                Listener?.OnAdFailedToLoad(new AdsEventArgs { ErrorCode = 0, ErrorMessage = ex.Message });
            }
            return null;
        }
    }
}
