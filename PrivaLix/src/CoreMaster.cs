/*
 * Collects static helpers: share text and store links built from CoreConfig and the selected
 * language, a tap counter that opens the debug menu, a list of loaded assembly versions, a random
 * ten-character token, debug-only checks, and the work done once the main page is shown. The debug
 * and start-up methods catch exceptions and pass them to CoreExceptionHandler instead of letting
 * them propagate.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using System.Globalization;
using PrivaLix.helper;
using PrivaLix.config;
using PrivaLix.debug;
using PrivaLix.interfaces;
using System.Security.Cryptography;
using System.Reflection;
using PrivaLix.manager;

namespace PrivaLix
{
    public class CoreMaster
    {
       /// <summary>
       /// The count is shared across all calls and never reset here, so once it passes 10, every
       /// further call to Show_Debug_Info navigates again.
       /// </summary>
       private static int Debug_Tapped_Count = 0;
       public static bool Debug_Open = false;

        /// <summary>
        /// SyncHash picks each output character from these 62 characters.
        /// </summary>
        const string AllowableCharacters = @"abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

        public static string App_Share_Text()
        {
            var Text = "";
            // A non-empty website URL replaces the store list completely. Otherwise, each store
            // whose name is configured adds its own line.
            if(CoreConfig.APP_Website_Download_Url != "")
            {
               Text = string.Format(Translator.Instance["App_Share_With_Website"],CoreConfig.APP_Website_Download_Url);
            }
            else
            {
                Text = Translator.Instance["App_Share_With_Store"] + System.Environment.NewLine;

                if(!string.IsNullOrWhiteSpace(CoreConfig.Play_Store_Name))
                {
                    Text = Text + System.Environment.NewLine + "Google-Play-Store: " + Play_Store_Url();
                }
                if(!string.IsNullOrWhiteSpace(CoreConfig.APP_Store_Name))
                {
                    Text = Text + System.Environment.NewLine + "Apple-Store: " + APP_Store_Url();
                }
                if(!string.IsNullOrWhiteSpace(CoreConfig.AppGallary_Store_Name))
                {
                    Text = Text + System.Environment.NewLine + "Huawei-AppGallary: " + Appgallary_Store_Url();
                }
            }
            return Text;
        }
        public static void InitCalendarCrashFix()
        {
            // call in language Change to init UmAlQuraCalendar On Android SDK 28 plus or and AD reporting is missing
            // tricking He32CalendarConverter
            var akt = CoreRun.System_Culture.ToString();
            if(akt == "ar_SA")
            {
                new UmAlQuraCalendar();
            }
            if(akt == "th_TH")
            {
                new ThaiBuddhistCalendar();
            }
        }
        public static string Play_Store_Url()
        {

            // The hl parameter carries the Language_Selected value stored in CoreRun.
            return "https://play.google.com/store/apps/details?id=" + CoreConfig.Play_Store_Name + "&hl=" + CoreRun.Get<string>("Language_Selected");
        }
        public static string Appgallary_Store_Url()
        {
            return "https://appgallery.huawei.com/#/app/APPGALLERY_APP_ID" + CoreConfig.Play_Store_Name + "&hl=" + CoreRun.Get<string>("Language_Selected");
        }
        public static string APP_Store_Url()
        {
            return "https://apps.apple.com/app/id" + CoreConfig.APP_Store_Name + "?l=" + CoreRun.Get<string>("Language_Selected");
        }
        public static bool Show_Debug_Info()
        {
            Debug_Tapped_Count++;
            // The eleventh tap and every later one navigate; the method returns true either way.
            if (Debug_Tapped_Count > 10)
            {
                // Navigation is posted to the main thread, so it runs after this method has
                // already returned.
                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                {
                    CoreMenu.Navigate_To("menu_debug");
                });
            }
            return true;
        }
        public static Dictionary<string, string> GetB7Assembly()
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            Assembly[] assemblies = System.Threading.Thread.GetDomain().GetAssemblies();
            for (int i = 0; i < assemblies.Length; i++)
            {
                // Only assemblies whose simple name ends with PrivaLix are listed, keyed by name
                // with the version as text. Dictionary.Add throws if two loaded assemblies share a
                // name.
                if (assemblies[i].GetName().Name.EndsWith("PrivaLix"))
                {
                    result.Add(assemblies[i].GetName().Name, assemblies[i].GetName().Version.ToString());
                }
            }
            return result;
        }
        public static string SyncHash()
        {
            // Each of ten random bytes from a cryptographic generator becomes one character
            // through its value modulo 62, so the token is always ten letters or digits. For
            // example, byte 200 gives index 14, the letter o.
            var bytes = new byte[10];
            using (var crypto = RandomNumberGenerator.Create())
            {
                crypto.GetBytes(bytes);
            }

            return new string(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(bytes, x => AllowableCharacters[x % AllowableCharacters.Length])));
        }
        public static void Do_Only_Debug()
        {
            // The three checks run in order, and the first exception skips the rest before being
            // reported.
            try
            {
                CoreLanguage.Language_Missing();
                CoreRelease.Release_Send();
                CoreRelease.Release_Check_Version_Equals();
            }
            catch (Exception e)
            {
                CoreExceptionHandler.SentryCoreB7Exception(e);
            }
        }
        public static void MainPageStarted()
        {
            // This catch guards only the synchronous steps. Exceptions inside the Task.Run body
            // never reach it, because Task.Run returns without waiting.
            try
            {
                // Request Att after Main Page is visible, only ios
                CoreAdsHelper.Check_ATT_Request();
                // load No Ads Product
                Task.Run(async () => {

                    // The check runs only while ads are not allowed and CoreClock.checkDaysDiffs
                    // accepts the stored time against a 30-day span. The new time is saved before
                    // Check_No_Ads is called, so even a failing check postpones the next one.
                    if (CoreRun.Get<bool>("Ads_Allowed_Show") == false && CoreClock.checkDaysDiffs(CoreRun.Get<DateTime>("Ads_Allowed_Show_Last_DateTime"), CoreClock.Clock_Format_UTC, 30))
                    {
                        // recheck every 30 Days
                        CoreRun.Save<DateTime>("Ads_Allowed_Show_Last_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC));
                        CoreBilling.Check_No_Ads(false);
                    }
                });

                // Show Pages from stack
                CoreViewmodel.CoreLayerNavigation_Instance.Move_Layer_Stack();

                // show dialog
                CoreAlert.Show_Stored_Dialog();
            }
            catch (Exception e)
            {
                CoreExceptionHandler.SentryCoreB7Exception(e);
            }
        }
    }
}
