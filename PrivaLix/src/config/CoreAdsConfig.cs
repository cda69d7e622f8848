namespace PrivaLix.config
{
    /// <summary>
    /// Ad unit and placement IDs per platform; the app sets its values in
    /// EVTEREX.Config.OverwriteMaster.
    /// </summary>
    public class CoreAdsConfig
    {
        public static string Admob_Banner_AdUnitId_Android { get; set; } = "";
        public static string Admob_Banner_AdUnitId_iOS { get; set; } = "";
        public static string Admob_Interstitial_AdUnitId_Android { get; set; } = "";
        public static string Admob_Interstitial_AdUnitId_iOS { get; set; } = "";

        public static string InternalAds_Banner_Placement_ID_Android { get; set; } = "";
        public static string InternalAds_Banner_Placement_ID_iOS { get; set; } = "";
        public static string InternalAds_Interstitial_Placement_ID_Android { get; set; } = "";
        public static string InternalAds_Interstitial_Placement_ID_iOS { get; set; } = "";
        public static string InternalAds_Textlink_Placement_ID_Android { get; set; } = "";
        public static string InternalAds_Textlink_Placement_ID_iOS { get; set; } = "";

        /// <summary>
        /// Extra style rules put into the HTML of web view ads.
        /// </summary>
        public static string WebView_CSS { get; set; } = "";
    }
}
