/*
 * Opens the app's store listing through Xamarin.Essentials. When Google Play services report
 * success it opens the Google Play page; otherwise it opens the alternative store page with the
 * selected language appended.
 */
using System;
using System.Threading.Tasks;
using Android.Gms.Common;
using PrivaLix.config;
using PrivaLix.interfaces;

namespace PrivaLix
{
//<ICoreView_App_Rating>   
    public static class CoreStore
    {
        //<ICoreStore public>
        public static async Task App_Rating()
        {
            Platform_App_Rating();
        }
        //</ICoreStore>
        //<ICorePlatform private>
        //<ICorePlatform_Content>
        private static async Task Platform_App_Rating()
        {
            String Store_String = "";

            // Any result other than Success, such as missing or outdated services, selects the
            // alternative store page.
            if (GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(Xamarin.Essentials.Platform.AppContext) == ConnectionResult.Success)
            {
                Store_String = "https://play.google.com/store/apps/details?id=" + CoreConfig.Play_Store_Name;
            }
            else
            {
                // The language value comes from CoreRun's saved "Language_Selected" entry.
                Store_String = "https://appgallery.huawei.com/#/app/C" + CoreConfig.AppGallary_Store_Name + " &hl=" + CoreRun.Get<String>("Language_Selected");
            }

            if (String.IsNullOrWhiteSpace(Store_String))
                return;

            await Xamarin.Essentials.Launcher.OpenAsync(new Uri(Store_String));
        }
        //</ICorePlatform_Content>
        //</ICorePlatform>

    }
//</ICoreView_App_Rating>
}
