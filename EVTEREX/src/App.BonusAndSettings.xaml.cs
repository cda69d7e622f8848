/*
 * Keeps the three monthly bonus entries in the app's key-value store in step with the server, and
 * resyncs the affected notifications when a setting changes. Month_Bonus_Sync_DB reads and writes
 * the same keys whose defaults Config.OverwriteMaster places in CoreConfig.App_Cache_Default. When
 * those keys change, it resets the child payout cache and reloads the child list.
 * CoreRun_Instance_PropertyChanged takes the name of a changed key and hands it to one of three
 * paths: the user sync, the flyout page check or a per-type notification resync. Both methods
 * catch every exception and pass it to CoreExceptionHandler, so callers see no failure.
 */
using System;
using PrivaLix;
using System.Collections.Generic;
using System.Resources;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;
using System.ComponentModel;
using PrivaLix.interfaces;
using Xamarin.Forms;
using System.Globalization;
using PrivaLix.config;
using PrivaLix.debug;
using static EVTEREX.ConfigProject;
using PrivaLix.manager;

namespace EVTEREX
{
    public partial class App : Xamarin.Forms.Application
    {
        
        public static string Page_Open_Right_Now = "";

        /// <summary>
        /// Shared German culture instance, created once by the static field initializer.
        /// </summary>
        public static CultureInfo CultureInfoDE = new CultureInfo("de-DE");


        public static int Next_Pay_Month = 0;

        /// <summary>
        /// Because this method is async void, callers cannot await it or catch its exceptions, so
        /// the try block below is its only failure handling.
        /// </summary>
        public static async void Month_Bonus_Sync_DB()
        {
            try
            {
                // The default for this key is DateTime.MinValue, so an install that has never run
                // a check starts from the earliest possible timestamp.
                DateTime LastCheck = CoreRun.Get<DateTime>("Month_Bonus_Last_Check_DateTime");
                CoreLog.debug($"Month_Bonus_Last_Check_DateTime is {LastCheck.ToString()}");

                // 24 bzw. 48 Stunden check lieber 14 Tage
                if (CoreClock.checkDaysDiffs(LastCheck, CoreClock.Clock_Format_UTC, 14))
                {

                    // speichern
                    CoreRun.Save<DateTime>("Month_Bonus_Last_Check_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC));

                    // The new timestamp is already saved at this point. A request that fails or
                    // throws therefore still counts as a check, and the next attempt waits for the
                    // 14-day window again.
                    var API_Additional_Post_Data = new Dictionary<string, string>();
                    API_Additional_Post_Data["page"] = "kg_kinderbonus_check";
               
                    var API_Response = CoreAPP_API.PostJSONObjectToURL(CoreConfig.API_URL, API_Additional_Post_Data);

                    if (API_Response.ContainsKey("Status"))
                    {
                        string Status = API_Response["Status"].ToString();
                        // A reply is used only when its status is "1" and it carries the first
                        // amount; any other reply leaves the stored bonuses untouched.
                        if (Status == "1" && API_Response.ContainsKey("Month_Bonus_1_Amount"))
                        {
                            int API_Month_Bonus_1_Amount = int.Parse(API_Response["Month_Bonus_1_Amount"].ToString());
                           
                            
                            // Only a change in the first amount starts the update. With the
                            // default 150 stored, a reply of 150 does nothing, while 200 rewrites
                            // all six bonus keys even if the second and third pairs are the same.
                            // New values for only the second or third pair are not saved.
                            if (API_Month_Bonus_1_Amount != CoreRun.Get<int>("Month_Bonus_1_Amount"))
                            {
                                // Keys are saved one at a time. If a later key is missing or its
                                // amount fails int.Parse, the earlier keys stay saved, the
                                // exception goes to the catch block and the caches are not reset.
                                string API_Month_Bonus_1 = API_Response["Month_Bonus_1"].ToString();
                                CoreRun.Save<string>("Month_Bonus_1", API_Month_Bonus_1);
                                CoreRun.Save<int>("Month_Bonus_1_Amount", API_Month_Bonus_1_Amount);

                                string API_Month_Bonus_2 = API_Response["Month_Bonus_2"].ToString();
                                CoreRun.Save<string>("Month_Bonus_2", API_Month_Bonus_2);
                                int API_Month_Bonus_2_Amount = int.Parse(API_Response["Month_Bonus_2_Amount"].ToString());
                                CoreRun.Save<int>("Month_Bonus_2_Amount", API_Month_Bonus_2_Amount);

                                string API_Month_Bonus_3 = API_Response["Month_Bonus_3"].ToString();
                                CoreRun.Save<string>("Month_Bonus_3", API_Month_Bonus_3);
                                int API_Month_Bonus_3_Amount = int.Parse(API_Response["Month_Bonus_3_Amount"].ToString());
                                CoreRun.Save<int>("Month_Bonus_3_Amount", API_Month_Bonus_3_Amount);

                                // caches alle neu auslesen
                                App.Reset_Child_Payout_Cache();
                                // app.xaml.cs from outdated in memory lists 
                                App.Refresh_Child_List();
                            }
                        }
                    }

                }
            }
            catch (Exception Ex)
            {
                CoreExceptionHandler.SentryException(Ex);
            }


        }


        private void __InitComponentRuntime()
        {
            // Loads the markup tied to the App type into this instance at run time.
            this.LoadFromXaml(typeof(App));
        }

        





        /// <summary>
        /// The switch key is the name of the changed setting, which matches the key strings in
        /// CoreConfig.App_Cache_Default. Names not listed in the switch are ignored.
        /// </summary>
        private async void CoreRun_Instance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                CoreLog.debug("App CoreRun_Instance_PropertyChanged " + e.PropertyName );
                switch (e.PropertyName)
                {
                    case "Language_Selected":
                        Sync_User_And_Notification();
                        break;
                    // This is the only case that also calls the page manager: it rechecks the
                    // flyout's default page before resyncing Child_Benefit notifications.
                    case "Child_Benefit_End_Number":

                        DependencyService.Get<IPage_Manager>().Check_Flyout_Default_Page();
                        CoreNotification_Manager.Resync_Type_Notification("Child_Benefit");

                        break;
                    // Changes to language and to the device-wide notification style go through the
                    // full user and notification sync rather than a resync of one type.
                    case "Notification_Silence":
                    case "Notification_Vibrate":
                    case "Notification_LED":
                        Sync_User_And_Notification();
                        break;
                    case "Notification_Child_Benefit":
                    case "Notification_Hour_Child_Benefit":
                        CoreNotification_Manager.Resync_Type_Notification("Child_Benefit");
                        break;
                    // The type names passed to Resync_Type_Notification match entries of
                    // CorePushConfig.Notification_Type_Possible_List set in Config.
                    case "Notification_Child_Birthday":
                    case "Notification_Interval_Before_Child_Birthday":
                    case "Notification_Hour_Child_Birthday":
                        CoreNotification_Manager.Resync_Type_Notification("Child_Birthday");
                        break;
                }
            }
            catch (Exception Ex)
            {
                CoreExceptionHandler.SentryException(Ex);
            }
        }

    }
}
