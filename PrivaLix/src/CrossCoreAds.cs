using System;
using System.Linq;
using System.Text;

using Xamarin.Forms;

using PrivaLix.config;
using PrivaLix.ads;
using PrivaLix.interfaces;
using PrivaLix.debug;
using Xamarin.Essentials;

using Android.Gms.Common;
using Android.Provider;

namespace PrivaLix
{
    /// <summary>
    /// Cross platform implemetations for CoreAds
    /// </summary>
    public static class CrossCoreAds
    {
        static readonly Lazy<ICoreAdmob> AdmobImplementation = new Lazy<ICoreAdmob>(() => CreateCrossCoreAdsAdmob(), System
            .Threading.LazyThreadSafetyMode.PublicationOnly);

        static readonly Lazy<ICoreInternalAds> InternalAdsImplementation = new Lazy<ICoreInternalAds>(() => CreateCrossCoreAdsInternalAds(), System.Threading.LazyThreadSafetyMode.PublicationOnly);

        public static bool IsAdmobSupported
        {
            get { return AdmobImplementation.Value != null; }
        }

        public static bool IsInternalAdsSupported
        {
            get { return InternalAdsImplementation.Value != null; }
        }

        /// <summary>
        /// Current CoreAds Implementation
        /// </summary>
        public static ICoreAdmob Admob
        {
            get
            {
                var ret = AdmobImplementation.Value;

                if (ret == null)
                    throw NotImplementedInReferenceAssembly();
                
                return ret;
            }
        }
        public static ICoreInternalAds InternalAds
        {
            get
            {
                var ret = InternalAdsImplementation.Value;
                if (ret == null)
                    throw NotImplementedInReferenceAssembly();

                return ret;
            }
        }

        static ICoreAdmob CreateCrossCoreAdsAdmob()
        {
#if NETSTANDARD1_0 || NETSTANDARD2_0 || WINDOWS_UWP || TIZEN || APPLETV || MONOMAC
            return null;
#else
            return new CoreAdmobImplementation();
#endif
        }

        static ICoreInternalAds CreateCrossCoreAdsInternalAds()
        {
#if NETSTANDARD1_0 || NETSTANDARD2_0 || WINDOWS_UWP || TIZEN || APPLETV || MONOMAC
            return null;
#else
            return new CoreInternalAdsImplementation();
#endif
        }

        /// <summary>
        /// Admob On Off switch with Callback -> represent any Person Consent Cycle on any supported plattform
        /// </summary>
        public static Boolean Ads_Personalized
        {
            get => ads_Personalized;
            set
            {
                CoreLog.debug("Ads CrossCoreAds change Ads_Personalized " + ads_Personalized.ToString() + " to " + value.ToString());
                if (ads_Personalized != value)
                {
                    ads_Personalized = value;
                }
            }
        }
        
        /// <summary>
        /// In Newer IOS Apps must consent 2 times: First ATT, Second Cookies!
        /// This is the ATT Request Part
        /// </summary>
        public static Boolean Ads_ATT_Requested
        {
            get => ads_ATT_Requested;
            set
            {
                CoreLog.debug("Ads CrossCoreAds change Ads_ATT_Requested " + ads_ATT_Requested.ToString() + " to " + value.ToString());
                if (ads_ATT_Requested != value)
                {
                    ads_ATT_Requested = value;
                    
                    if (Ads_ATT_Requested && Admob_Initialize_Finish)
                    {
                        Admob_Loading_Allowed = true;
                    }

                    if (Ads_ATT_Requested && InternalAds_Initialize_Finish)
                    {
                        InternalAds_Loading_Allowed = true;
                    }
                }
            }
        }
        /// <summary>
        /// Check if Admob Initialize was startet
        /// </summary>
        public static Boolean Admob_Initialize_Start
        {
            get => admob_Initialize_Start;
            set
            {
                CoreLog.debug("Ads CrossCoreAds change Admob_Initialize_Start " + admob_Initialize_Start.ToString() + " to " + value.ToString());
                if (admob_Initialize_Start != value)
                {
                    admob_Initialize_Start = value;
                }
            }
        }
        /// <summary>
        /// Check if Admob Initialize will finish -> Important Final Gate for unlock load
        /// </summary>
        public static Boolean Admob_Initialize_Finish
        {
            get => admob_Initialize_Finish;
            set
            {
                CoreLog.debug("Ads CrossCoreAds change Admob_Initialize_Finish " + admob_Initialize_Finish.ToString() + " to " + value.ToString());
                if (admob_Initialize_Finish != value)
                {
                    admob_Initialize_Finish = value;

                    if (Ads_ATT_Requested && Admob_Initialize_Finish)
                    {
                        Admob_Loading_Allowed = true;
                    }
                }

            }
        }
        /// <summary>
        /// Check if Admob Agent is ready for SBanners, Interstitial and/or RewardedAds -> represent any Person Consent Cycle on any supported plattform -> From Here you can load any ads Network
        /// </summary>
        public static Boolean Admob_Loading_Allowed
        {
            get => admob_Loading_Allowed;
            private set
            {
                CoreLog.debug("Ads CrossCoreAds change Admob_Loading_Allowed " + admob_Loading_Allowed.ToString() + " to " + value.ToString());
                if (admob_Loading_Allowed != value)
                {
                    admob_Loading_Allowed = value;
                    
                    Admob.MOn_Admob_Loading_Allowed();
                }
            }
        }


        /// <summary>
        /// Check if InternalAds Initialize was startet
        /// </summary>
        public static Boolean InternalAds_Initialize_Start
        {
            get => fBAds_Initialize_Start;
            set
            {
                CoreLog.debug("Ads CrossCoreAds change InternalAds_Initialize_Start " + fBAds_Initialize_Start.ToString() + " to " + value.ToString());
                if (fBAds_Initialize_Start != value)
                {
                    fBAds_Initialize_Start = value;
                }
            }
        }
        /// <summary>
        /// Check if InternalAds Initialize will finish -> Important Final Gate for unlock load
        /// </summary>
        public static Boolean InternalAds_Initialize_Finish
        {
            get => fBAds_Initialize_Finish;
            set
            {
                CoreLog.debug("Ads CrossCoreAds change InternalAds_Initialize_Finish " + fBAds_Initialize_Finish.ToString() + " to " + value.ToString());
                if (fBAds_Initialize_Finish != value)
                {
                    fBAds_Initialize_Finish = value;

                    if (Ads_ATT_Requested && InternalAds_Initialize_Finish)
                    {
                        InternalAds_Loading_Allowed = true;
                    }
                }

            }
        }
        /// <summary>
        /// Check if InternalAds Agent is ready for SBanners, Interstitial and/or RewardedAds -> represent any Person Consent Cycle on any supported plattform -> From Here you can load any ads Network
        /// </summary>
        public static Boolean InternalAds_Loading_Allowed
        {
            get => fBAds_Loading_Allowed;
            private set
            {
                CoreLog.debug("Ads CrossCoreAds change InternalAds_Loading_Allowed " + fBAds_Loading_Allowed.ToString() + " to " + value.ToString());
                if (fBAds_Loading_Allowed != value)
                {
                    fBAds_Loading_Allowed = value;

                    InternalAds.MOn_InternalAds_Loading_Allowed();
                }
            }
        }

        /// <summary>
        /// Any NoAds Consument Transaction, change local property
        /// </summary>
        public static event EventHandler On_NoAds_Change;
        internal static void MOn_NoAds_Change()
        {
            On_NoAds_Change?.Invoke(null, EventArgs.Empty);
        }

        public static Boolean HideToolbarAndMenu()
        {
            if (CoreRun.Screenshot_Modus)
            {
                return true;
            }
            if (!CoreRun.Get<Boolean>("Ads_Allowed_Show"))
            {
                return true;
            }

            return PlattformHideToolbarAndMenu();
        }

        public static Boolean HideAds()
        {
            if (CoreRun.Screenshot_Modus)
            {
                return true;
            }
            if (!CoreRun.Get<Boolean>("Ads_Allowed_Show"))
            {
                return true;
            }
            

            return false;
        }

        public static Boolean LoadAdmob()
        {
            if (CoreRun.Screenshot_Modus)
            {
                return false;
            }
            if (!CoreRun.Get<Boolean>("Ads_Allowed_Show"))
            {
                return false;
            }           

            return PlattformLoadAdmob();
        }



        #region *** PLattform ***

        internal static Exception NotImplementedInReferenceAssembly()
        {
            return
                new NotImplementedException(
                    "This functionality is not implemented in the portable version of this assembly.  You should reference the NuGet package from your main application project in order to reference the platform-specific implementation.");
        }

        static Boolean PlattformHideToolbarAndMenu()
        {
            if (CoreBillingConfig.Billing_Android_Allowed)
            {
                if (IsTestDevice())
                {
                    return true;
                }

                if (GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(Platform.AppContext) == ConnectionResult.Success)
                {
                    return false;
                }
                
                return true;
            }

            return false;
        }

        static Boolean PlattformLoadAdmob()
        {
            if (IsTestDevice())
            {
                CoreRun.Save<Boolean>("Ads_Allowed_Show", false);
                return false;
            }
            
            return true;
        }
        #endregion
        
        static Boolean ads_Personalized { get; set; } = true;
        static Boolean ads_ATT_Requested { get; set; } = false;
        static Boolean admob_Initialize_Start { get; set; } = false;
        static Boolean admob_Initialize_Finish { get; set; } = false;
        static Boolean admob_Loading_Allowed { get; set; } = false;
        static Boolean fBAds_Initialize_Start { get; set; } = false;
        static Boolean fBAds_Initialize_Finish { get; set; } = false;
        static Boolean fBAds_Loading_Allowed { get; set; } = false;

        private static Boolean IsTestDevice()
        {
            
            String Value = Settings.System.GetString(Platform.AppContext.ContentResolver, "firebase.test.lab");
            if (Value == "true")
            {
                return true;
            }
           
            return false;
        }
    }
}
