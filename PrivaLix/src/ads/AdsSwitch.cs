using System.Collections.Generic;

namespace PrivaLix.ads
{
    /// <summary>
    /// Chooses the ad service for a placement type: the first service of the type's allowed list
    /// (in priority order) that is switched on (settings Admob_Is_Active / InternalAds_Is_Active,
    /// which the remote config may change); "" when none is.
    /// </summary>
    public class AdsSwitch
    {
        public const string Type_Banner = "Banner";
        public const string Type_Interstitial = "Interstitial";

        public const string Service_Admob = "Admob";
        public const string Service_InternalAds = "InternalAds";

        public static List<string> Banner_Service_Allowed { get; set; } = new List<string>() { Service_InternalAds, Service_Admob };
        public static List<string> Interstitial_Service_Allowed { get; set; } = new List<string>() { Service_InternalAds, Service_Admob };

        public static string Load_With_Prio_Select(string Ads_Type)
        {
            List<string> Allowed = Ads_Type == Type_Interstitial ? Interstitial_Service_Allowed : Banner_Service_Allowed;
            foreach (string Service in Allowed)
            {
                if (CoreRun.Get<bool>(Service + "_Is_Active"))
                {
                    return Service;
                }
            }
            return "";
        }
    }
}
