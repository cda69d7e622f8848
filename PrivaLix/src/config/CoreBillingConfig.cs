using System.Collections.Generic;

namespace PrivaLix.config
{
    /// <summary>
    /// In-app purchase of "no ads": whether offered per platform, and the product IDs.
    /// </summary>
    public class CoreBillingConfig
    {
        public static bool Billing_Android_Allowed { get; set; } = false;
        public static bool Billing_IOS_Allowed { get; set; } = false;

        /// <summary>
        /// Every product ID that counts as "no ads"; the preferred one is offered for sale.
        /// </summary>
        public static List<string> No_Ads_Billing_ID_Android_List { get; set; } = new List<string>();
        public static string No_Ads_Billing_ID_Android_Preferred { get; set; } = "";
        public static List<string> No_Ads_Billing_ID_iOS_List { get; set; } = new List<string>();
        public static string No_Ads_Billing_ID_iOS_Preferred { get; set; } = "";
    }
}
