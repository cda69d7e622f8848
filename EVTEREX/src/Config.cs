/*
 * Fills the shared static configuration holders CoreConfig, CoreDB, CoreUserConfig, CoreAdsConfig,
 * CorePushConfig and CoreBillingConfig with this app's values in one call to OverwriteMaster. The
 * body runs only while CoreConfig.Config_Is_Overwriten is false, and it sets that flag to true
 * before anything else, so later calls only log. App_Cache_Default supplies fallback values for
 * the setting keys that App reads and watches. User_App_Cache_Sync_Possible marks a subset of
 * those keys, each with its stored type, for user sync. Tables and notification types are named by
 * string, and the same strings recur across several lists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PrivaLix;
using PrivaLix.config;
using PrivaLix.debug;
using EVTEREX.ic_db;
using Xamarin.Forms;
using System.Reflection;
using System.Resources;

namespace EVTEREX
{
    /// <summary>
    /// Are the App Configs for the Project/Codebase and the Core Methodes & Classes
    /// </summary>
    public class Config
    {

        /// <summary>
        /// An Operation_System of 0 means the platform is detected from Device.RuntimePlatform. Any
        /// other value is stored as given and is not checked against the CoreDevice constants.
        /// </summary>
        public static void OverwriteMaster(int Operation_System = 0)
        {
            CoreLog.debug("Config Overwrite Master Config_Is_Overwriten " + CoreConfig.Config_Is_Overwriten );
            // The flag is set before any other assignment, so a second call changes nothing, even
            // one that passes a different Operation_System.
            if(!CoreConfig.Config_Is_Overwriten)
            {
                CoreConfig.Config_Is_Overwriten = true;

                // Detection knows only Android and iOS. On any other platform string neither
                // branch matches, and CoreConfig.Operation_System keeps its earlier value.
                if (Operation_System == 0)
                {
                    if (Device.RuntimePlatform == "Android")
                    {
                        CoreConfig.Operation_System = CoreDevice.Android;
                    }

                    if (Device.RuntimePlatform == "iOS")
                    {
                        CoreConfig.Operation_System = CoreDevice.iOS;
                    }
                }
                else
                {
                    CoreConfig.Operation_System = Operation_System;
                }
                CoreLog.debug("Operation_System " + CoreConfig.Operation_System.ToString());

                // Device Info
                CoreConfig.APP_Version = 1298;

                // Interner Projektname wird in Tabelle / DB benutzt
                CoreConfig.Project = "KG";

                // MASTER AND PROJECT CONFIG
                // ########################

                CoreConfig.Sentry_DSN = "YOUR_SENTRY_DSN";


                // https://play.google.com/store/apps/details?id=
                CoreConfig.Play_Store_Name = "YOUR_PLAY_STORE_PACKAGE_NAME";

                // itunes URL https://itunes.com/apps/<AppName>/idXXXXXXXXXX
                // Usage: devices will open this URL to goto App
                CoreConfig.APP_Store_Name = "YOUR_APP_STORE_ID";
                CoreConfig.App_Icon = "kg_launcher_icon.png";

                // FB and Socials
                CoreConfig.Facebook_ID = "YOUR_FACEBOOK_APP_ID";
                CoreConfig.Facebook_Page_Url = "https://facebook.com/ExampleProductPage";
                CoreConfig.Project_Url = "https://www.product.example/"; 
                CoreConfig.Project_Contact_Mail = "app@product.example";
                CoreConfig.Project_Impress_Url = "https://www.product.example/contact.html";

                // API
                CoreConfig.API_URL = "https://appv2.product.example/1.0/";
                // A non-blank EVTEREX_API_URL environment variable replaces the built-in API
                // address; an unset, empty or whitespace-only variable keeps it.
                // Month_Bonus_Sync_DB posts to whichever value ends up here.
                if (!String.IsNullOrWhiteSpace(Environment.GetEnvironmentVariable("EVTEREX_API_URL"))) CoreConfig.API_URL = Environment.GetEnvironmentVariable("EVTEREX_API_URL");
                CoreConfig.API_URL_Hash = "YOUR_API_URL_HASH";

                // Languages
                CoreConfig.Language_Fallback = "en";
                // Maps 28 language codes to display names, and the fallback "en" is one of them. A
                // repeated code would make the collection initializer throw ArgumentException.
                CoreConfig.Language_Possible = new Dictionary<string, string>() {

                    // names https://www.loc.gov/standards/iso639-2/php/code_list.php
                    { "ar", CoreLanguage.Lang_Name_ar }, // arabic
                    { "bg", CoreLanguage.Lang_Name_bg }, // bulgarian
                    { "cs", CoreLanguage.Lang_Name_cs }, // czech
                    { "da", CoreLanguage.Lang_Name_da }, // danish
                    { "de", CoreLanguage.Lang_Name_de }, // german
                    { "el", CoreLanguage.Lang_Name_el }, // greek
                    { "en", CoreLanguage.Lang_Name_en }, // english
                    { "es", CoreLanguage.Lang_Name_es }, // spanish
                    { "et", CoreLanguage.Lang_Name_et }, // estonian
                    { "fi", CoreLanguage.Lang_Name_fi }, // finnish

                    { "fr", CoreLanguage.Lang_Name_fr }, // french 
                    { "ga", CoreLanguage.Lang_Name_ga }, // irish
                    { "hr", CoreLanguage.Lang_Name_hr }, // croatian
                    { "hu", CoreLanguage.Lang_Name_hu }, // hungarian
                    { "it", CoreLanguage.Lang_Name_it }, // italian
                    { "lt", CoreLanguage.Lang_Name_lt }, // lithuanian
                    { "lv", CoreLanguage.Lang_Name_lv }, // latvian
                    { "mt", CoreLanguage.Lang_Name_mt }, // maltese
                    { "nl", CoreLanguage.Lang_Name_nl }, // dutch
                    { "pl", CoreLanguage.Lang_Name_pl }, // polish

                    { "pt", CoreLanguage.Lang_Name_pt }, // portuguese
                    { "ro", CoreLanguage.Lang_Name_ro }, // romanian
                    { "ru", CoreLanguage.Lang_Name_ru }, // russian
                    { "sk", CoreLanguage.Lang_Name_sk }, // slovak
                    { "sl", CoreLanguage.Lang_Name_sl }, // slovenian
                    { "sv", CoreLanguage.Lang_Name_sv }, // swedish
                    { "tr", CoreLanguage.Lang_Name_tr }, // turkish
                    { "uk", CoreLanguage.Lang_Name_uk }, // ukrainian
                };

                // Cache Version in AppConfig
                CoreConfig.Cache_Version_Now = 22;

                // Preset Form Values and Default Values in AppConfig
                CoreConfig.App_Cache_Default = new Dictionary<string, object>();

                // Fallback values by setting key. The stored object types matter:
                // Month_Bonus_Last_Check_DateTime holds a DateTime and the amounts hold int,
                // matching the Get<DateTime> and Get<int> calls in App.Month_Bonus_Sync_DB.
                CoreConfig.App_Cache_Default["Ads_Allowed_Show"] = true;

                // General Notification - Turn off all Notifications
                CoreConfig.App_Cache_Default["Notification_Show_General"] = true;

                // Starts as an empty string. Changing it triggers the flyout page check and the
                // Child_Benefit resync in App.CoreRun_Instance_PropertyChanged.
                CoreConfig.App_Cache_Default["Child_Benefit_End_Number"] = "";

                // Both stored versions start at 0, while ConfigProject holds the code-side values
                // 1 and 1021 under the same names.
                CoreConfig.App_Cache_Default["Child_Payout_Cache_Version"] = 0;
                CoreConfig.App_Cache_Default["Termin_Version"] = 0;

                // Mobile ID
                CoreConfig.App_Cache_Default["Mobile_Device_ID"] = 0;

                // Stored in upper case, unlike the lower-case codes in Language_Possible and in
                // Language_Selected.
                CoreConfig.App_Cache_Default["Mobile_Device_Language"] = "EN";

                CoreConfig.App_Cache_Default["Mobile_Device_Allowed_Commercial"] = true;

                // Notifications per Type
                CoreConfig.App_Cache_Default["Notification_Silence"] = false;
                // Together with Notification_Silence above, these style keys send App down the
                // full Sync_User_And_Notification path when they change.
                CoreConfig.App_Cache_Default["Notification_Vibrate"] = true;
                CoreConfig.App_Cache_Default["Notification_LED"] = true;

                // Defaults to the two-letter code of the device culture at the moment this runs,
                // which need not be one of the Language_Possible keys; a Japanese device yields
                // "ja".
                CoreConfig.App_Cache_Default["Language_Selected"] = System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName;

                CoreConfig.App_Cache_Default["Notification_Child_Benefit"] = true;
                CoreConfig.App_Cache_Default["Notification_Hour_Child_Benefit"] = "10:00";

                CoreConfig.App_Cache_Default["Notification_Child_Birthday"] = true;
                CoreConfig.App_Cache_Default["Notification_Interval_Before_Child_Birthday"] = "2W";
                CoreConfig.App_Cache_Default["Notification_Hour_Child_Birthday"] = "10:00";

                CoreConfig.App_Cache_Default["Month_Bonus_Last_Check_DateTime"] = DateTime.MinValue; // datetime


                // Three month and amount pairs that Month_Bonus_Sync_DB overwrites once the server
                // reports a first amount other than the stored one, which is 150 here. The second
                // and third month strings are the two keys of
                // ConfigProject.Child_Bonus_Payout_List, and 2021-05 has no entry there.
                CoreConfig.App_Cache_Default["Month_Bonus_1"] = "2021-05";
                CoreConfig.App_Cache_Default["Month_Bonus_1_Amount"] = 150;

                CoreConfig.App_Cache_Default["Month_Bonus_2"] = "2020-09";
                CoreConfig.App_Cache_Default["Month_Bonus_2_Amount"] = 200;

                CoreConfig.App_Cache_Default["Month_Bonus_3"] = "2020-10";
                CoreConfig.App_Cache_Default["Month_Bonus_3_Amount"] = 100;

                // Wo holen die Ressourcen im Projekt (XML)
                CoreConfig.Project_Assembly = Assembly.GetExecutingAssembly();

                // The lambda reads CoreConfig.Project_Assembly when Value is first accessed, not
                // at this line, and the ResourceManager is built only at that point.
                CoreConfig.ResourceManagerProject = new System.Lazy<ResourceManager>(() => new ResourceManager("EVTEREX.Resources.AppResources", CoreConfig.Project_Assembly));

                CoreDB.DB_Connection_Run_In_Task = false;
                // Database connection
                CoreDB.DB_Name = "kindergeld.db3";
                CoreDB.DB_Version_Now = 69;

                // Maps each app table name to its row type. Dictionary.Add throws on a repeated
                // name.
                var Create_Append_DBList = new Dictionary<string, Type>();
                Create_Append_DBList.Add("child_list", typeof(table_child_list));
                Create_Append_DBList.Add("news_list", typeof(table_news_list));
                Create_Append_DBList.Add("pay_date_list", typeof(table_pay_date_list));

                CoreDB.App_Databases = Create_Append_DBList;
                // pay_date_list is the only prefilled table and is also a key of App_Databases.
                CoreDB.App_Databases_Prefilled = new List<string>()
                {
                    "pay_date_list"
                };


                // Specific App Actions for the Base App Template
                // ################################################
            
                
                
                CoreUserConfig.User_Condition_Url = "https://www.product.example/conditions.html";


                CoreUserConfig.User_Newsletter_Show = true;

                // and USER CONFIG out of app cache config dictionary
                var Create_Append_UserAppCache = new Dictionary<string, Type>();
                // Twelve setting keys with their stored types. Each has a default of the same type
                // in App_Cache_Default above; for example, Notification_Hour_Child_Benefit is a
                // string and defaults to "10:00". Language_Selected, the Month_Bonus entries and
                // the version keys are not in this list.
                Create_Append_UserAppCache.Add("Ads_Allowed_Show", typeof(bool));
                // General Notification - Turn off all Notifications
                Create_Append_UserAppCache.Add("Notification_Show_General", typeof(bool));

                Create_Append_UserAppCache.Add("Child_Benefit_End_Number", typeof(string));

                Create_Append_UserAppCache.Add("Mobile_Device_Allowed_Commercial", typeof(bool));

                Create_Append_UserAppCache.Add("Notification_Silence", typeof(bool));
                Create_Append_UserAppCache.Add("Notification_Vibrate", typeof(bool));
                Create_Append_UserAppCache.Add("Notification_LED", typeof(bool));

                Create_Append_UserAppCache.Add("Notification_Child_Benefit", typeof(bool));
                Create_Append_UserAppCache.Add("Notification_Hour_Child_Benefit", typeof(string));

                Create_Append_UserAppCache.Add("Notification_Child_Birthday", typeof(bool));
                Create_Append_UserAppCache.Add("Notification_Interval_Before_Child_Birthday", typeof(string));
                Create_Append_UserAppCache.Add("Notification_Hour_Child_Birthday", typeof(string));

                CoreUserConfig.User_App_Cache_Sync_Possible = Create_Append_UserAppCache;


                // child_list is the only synced table out of the three in App_Databases.
                CoreUserConfig.Table_List_Sync_Possible = new List<string>() {
                    "child_list"
                };
                
                // Google Admob IDs
                CoreAdsConfig.Admob_Banner_AdUnitId_Android = "YOUR_ADMOB_BANNER_AD_UNIT_ID_ANDROID";
                CoreAdsConfig.Admob_Interstitial_AdUnitId_Android = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID_ANDROID";

                CoreAdsConfig.Admob_Banner_AdUnitId_iOS = "YOUR_ADMOB_BANNER_AD_UNIT_ID_IOS";
                CoreAdsConfig.Admob_Interstitial_AdUnitId_iOS = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID_IOS";

                // InternalAds Connect IDs
                CoreAdsConfig.InternalAds_Banner_Placement_ID_Android = "YOUR_INTERNALADS_BANNER_PLACEMENT_ID_ANDROID";
                CoreAdsConfig.InternalAds_Interstitial_Placement_ID_Android = "YOUR_INTERNALADS_INTERSTITIAL_PLACEMENT_ID_ANDROID";

                CoreAdsConfig.InternalAds_Banner_Placement_ID_iOS = "YOUR_INTERNALADS_BANNER_PLACEMENT_ID_IOS";
                CoreAdsConfig.InternalAds_Interstitial_Placement_ID_iOS = "YOUR_INTERNALADS_INTERSTITIAL_PLACEMENT_ID_IOS";

                CoreAdsConfig.InternalAds_Textlink_Placement_ID_Android = "YOUR_INTERNALADS_TEXTLINK_PLACEMENT_ID_ANDROID";
                CoreAdsConfig.InternalAds_Textlink_Placement_ID_iOS = "YOUR_INTERNALADS_TEXTLINK_PLACEMENT_ID_IOS";

                // Notification Settings für Push Notifications
                CorePushConfig.App_Notification_List_Version_Now = 2;
                CorePushConfig.Notification_Icon = "notification_icon";

                // ToArgb packs the named color into an ARGB int, the form these two settings hold.
                CorePushConfig.Notification_Color = System.Drawing.Color.Green.ToArgb();
                CorePushConfig.Notification_LED_Color = System.Drawing.Color.Green.ToArgb();


                // nach dem initial load prüfen ob geladen und alles in den Basic Ordner holen etc
                CorePushConfig.Notification_Type_Possible_List = new List<string>()
                    {
                        "Child_Benefit",
                        "Child_Birthday",
                        "KGZAlarm"
                    };

                // Child_Benefit is the only prefilled type, and it is also in the possible list
                // above.
                CorePushConfig.Notification_Type_Prefilled_List = new List<string>()
                    {
                        "Child_Benefit"
                    };


                // No notification type uses an interval.
                CorePushConfig.Notification_Type_With_Interval_List = new List<string>()
                    {
                    };

                CoreConfig.Release_App_Hash = "YOUR_RELEASE_APP_HASH";


                // Android billing offers two no-ads product IDs, and the preferred one is also the
                // first entry of the list.
                CoreBillingConfig.Billing_Android_Allowed = true;
                // alle Angebotenen Typ ids
                CoreBillingConfig.No_Ads_Billing_ID_Android_List = new List<string>()
                    {
                        // list this as first el!
                        "noadskg1",
                        "noads1"
                    };

                CoreBillingConfig.No_Ads_Billing_ID_Android_Preferred = "noadskg1";

                // billing ios
                CoreBillingConfig.Billing_IOS_Allowed = true;

                // alle Angebotenen Typ ids
                CoreBillingConfig.No_Ads_Billing_ID_iOS_List = new List<string>()
                    {
                        "noadskg1"
                    };

                // iOS offers a single product, which is also the preferred one.
                CoreBillingConfig.No_Ads_Billing_ID_iOS_Preferred = "noadskg1";
            }
        }
    }
}
