/*
 * Starts the ad SDKs in the background when CrossCoreAds.LoadAdmob allows it, turning on AdMob and
 * the internal ads according to two CoreRun flags. Progress is published only through static
 * CrossCoreAds flags, set in start-then-finish order, so other code can poll them. The two ATT
 * methods have empty bodies.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Gms.Ads;
using PrivaLix.debug;







namespace PrivaLix
{
    public class CoreAdsHelper
    {
        public static void Start()
        {
            try
            {
                if (CrossCoreAds.LoadAdmob())
                {
                    // The body runs on a pool thread and Start returns without waiting for it, so
                    // the CrossCoreAds flags may still be false right after Start.
                    Task.Run(async () =>
                    {
                        if (CoreRun.Get<bool>("Admob_Is_Active"))
                        {
                            CrossCoreAds.Admob_Initialize_Start = true;
                            CorePerformance.Track("CoreAdsHelper Start Admob");
                            MobileAds.Initialize(Application.Context);
                            CorePerformance.Track("CoreAdsHelper Start Admob", false);
                            CrossCoreAds.Admob_Initialize_Finish = true;
                            CrossCoreAds.Ads_ATT_Requested = true;
                        }

                        if (CoreRun.Get<bool>("InternalAds_Is_Active"))
                        {
                            // Internal ads have no setup step here, so start and finish are set
                            // back to back.
                            CrossCoreAds.InternalAds_Initialize_Start = true;
                            CrossCoreAds.InternalAds_Initialize_Finish = true;
                            CrossCoreAds.Ads_ATT_Requested = true;
                        }
                
                    });
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
         
        }

        public static void Check_ATT_Request()
        {
         
        }

        public static void Start_ATT_Request()
        {
        
        }

    }
}
