/*
 * Reads the install referrer broadcast by the Play Store and stores it whole under App_Referral.
 * It then splits it into key=value pairs and saves the known campaign keys under Tracking_ names.
 * After the pairs are processed, it derives Counter_Sub from the saved source and medium. Any
 * exception is reported to CoreExceptionHandler and swallowed.
 */
using System;
using Android.App;
using Android.Content;
using PrivaLix.config;
using PrivaLix.debug;

namespace PrivaLix
{
    /// <summary>
    /// Exported so the Play Store can deliver the broadcast, but only senders holding
    /// INSTALL_PACKAGES may do so; Name fixes the Java class name of the receiver.
    /// </summary>
    [BroadcastReceiver(Exported = true, Permission = "android.permission.INSTALL_PACKAGES",
        Name = "de.b7.PrivaLix.CoreReferrerReceiver")]
    [IntentFilter(new[] {"com.android.vending.INSTALL_REFERRER"})]
    public class CoreReferrerReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            CoreLog.debug("CoreReferrerReceiver OnReceive");

            try
            {
                string referrer = intent.GetStringExtra("referrer");

                // The referrer may arrive percent-encoded; decoding first turns %26 and %3D back
                // into the & and = that the splits below rely on, and App_Referral then stores the
                // decoded form.
                if (CoreCoding.NeedsURLEncoding(referrer))
                {
                    referrer = System.Net.WebUtility.UrlDecode(referrer);
                }
            

                CoreRun.Save<string>("App_Referral", referrer);
                CoreLog.debug("CoreReferrerReceiver install referrer found " + referrer);

                if (referrer != null)
                {
                    // Example: "utm_source=google-play&utm_medium=organic" splits into two pairs.
                    // A piece without exactly one '=', such as "a=b=c" or "x", is skipped, as are
                    // keys not listed below.
                    String[] campaigns = referrer.Split("&");
                    if (campaigns.Length > 0)
                    {
                        foreach (String campaign1 in campaigns)
                        {
                            String[] campaign = campaign1.Split("=");

                            if (campaign.Length == 2)
                            {
                                String campaignKey = campaign[0];
                                String campaignValue = campaign[1];

                                CoreLog.debug(campaignKey + "-" + campaignValue);
                                switch (campaignKey)
                                {
                                    case "utm_source":

                                        // The Facebook source value is shortened to FB before
                                        // saving, so Counter_Sub also receives FB.
                                        if (campaignValue.Equals("apps.facebook.com")) campaignValue = "FB";

                                        CoreRun.Save<string>("Tracking_utm_source", campaignValue);

                                        // continue moves to the next pair of the foreach; a key
                                        // appearing twice is saved twice, and its later value is
                                        // the last one written.
                                        continue;
                                    case "utm_medium":
                                        CoreRun.Save<string>("Tracking_utm_medium", campaignValue);
                                        continue;
                                    case "utm_term":
                                        CoreRun.Save<string>("Tracking_utm_term", campaignValue);
                                        continue;
                                    case "utm_content":
                                        CoreRun.Save<string>("Tracking_utm_content", campaignValue);
                                        continue;
                                    case "utm_campaign":
                                        CoreRun.Save<string>("Tracking_utm_campaign", campaignValue);
                                        continue;
                                    case "campaigntype":
                                        CoreRun.Save<string>("Tracking_campaigntype", campaignValue);
                                        continue;
                                    case "network":
                                        CoreRun.Save<string>("Tracking_network", campaignValue);
                                        continue;
                                    case "campaignid":
                                        CoreRun.Save<string>("Tracking_campaignid", campaignValue);
                                        continue;
                                }
                            }
                        }

                        // Reads source and medium back from CoreRun. With the example above this
                        // gives Counter_Sub "google-play-organic"; otherwise Counter_Sub is the
                        // saved source value.
                        if (CoreRun.Get<string>("Tracking_utm_source").Equals("google-play") &&
                            CoreRun.Get<string>("Tracking_utm_medium").Equals("organic"))
                        {
                            CoreRun.Save<string>("Counter_Sub", "google-play-organic");
                        }
                        else
                        {
                            CoreRun.Save<string>("Counter_Sub", CoreRun.Get<string>("Tracking_utm_source"));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
        }
    }
}
