using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using PrivaLix.debug;

namespace PrivaLix.config
{
    /// <summary>
    /// The library's settings. The app sets its own values once at start (EVTEREX.Config.
    /// OverwriteMaster); what it leaves unset keeps the defaults here. Empty texts mean "not
    /// used" (e.g. an empty Sentry_DSN turns error reporting off).
    /// </summary>
    public class CoreConfig
    {
        public static bool Config_Is_Overwriten { get; set; } = false;

        // Device
        /// <summary>
        /// A CoreDevice value; this build is the library's Android flavour.
        /// </summary>
        public static int Operation_System { get; set; } = CoreDevice.Android;

        /// <summary>
        /// The platform's name as the backend knows it ("Android", "iOS"; "" when unknown).
        /// </summary>
        public static string Operation_System_String
        {
            get
            {
                if (Operation_System == CoreDevice.Android)
                {
                    return "Android";
                }
                if (Operation_System == CoreDevice.iOS)
                {
                    return "iOS";
                }
                return "";
            }
        }

        public static int APP_Version { get; set; } = 1;

        /// <summary>
        /// Short project name, used in table data and error reports.
        /// </summary>
        public static string Project { get; set; } = "";

        public static string Sentry_DSN { get; set; } = "";

        /// <summary>
        /// The error reporting address for a DSN text; null (reporting off) for an empty text, one
        /// that is no DSN (e.g. "YOUR_SENTRY_DSN") or one on a reserved example host (.example,
        /// .invalid, .test), which no service answers.
        /// </summary>
        public static Sentry.Dsn Sentry_Dsn(string Dsn_Text)
        {
            if (!Uri.TryCreate(Dsn_Text, UriKind.Absolute, out Uri Dsn_Uri) || Dsn_Uri.UserInfo == "")
            {
                return null;
            }
            string Host = Dsn_Uri.Host.ToLowerInvariant();
            foreach (string Reserved in new[] { "example", "invalid", "test" })
            {
                if (Host == Reserved || Host.EndsWith("." + Reserved) || Host.StartsWith("example."))
                {
                    return null;
                }
            }
            try
            {
                return new Sentry.Dsn(Dsn_Text);
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        // Stores
        public static string Play_Store_Name { get; set; } = "";
        public static string APP_Store_Name { get; set; } = "";
        public static string AppGallary_Store_Name { get; set; } = "";
        public static string APP_Website_Download_Url { get; set; } = "";
        public static string App_Icon { get; set; } = "";
        public static string Release_App_Hash { get; set; } = "";

        // Socials and contact
        public static string Facebook_ID { get; set; } = "";
        public static string Facebook_Page_Url { get; set; } = "";
        public static string Project_Url { get; set; } = "";
        public static string Project_Contact_Mail { get; set; } = "";
        public static string Project_Impress_Url { get; set; } = "";

        // API
        public static string API_URL { get; set; } = "";
        public static string API_URL_Hash { get; set; } = "";

        // Languages: lowercase two-letter codes and their display names
        public static string Language_Fallback { get; set; } = "en";
        public static Dictionary<string, string> Language_Possible { get; set; } = new Dictionary<string, string>()
        {
            { "en", "English" }
        };

        // Notification intervals: the codes behind the Notification_Interval_<code> and
        // Notification_Interval_Before_<code> texts ("D" days, "W" weeks, "M" months)
        public static List<string> Notification_Interval_List { get; set; } = new List<string>()
        {
            "1D", "2D", "3D", "4D", "5D", "6D", "1W", "2W", "3W", "4W", "1M"
        };
        public static List<string> Notification_Interval_Before_List { get; set; } = new List<string>()
        {
            "Today", "2D", "1W", "2W", "3W", "1M"
        };

        // Settings store: a Get of a key with no stored value answers its default; App values win
        // over Core values for the same key.
        public static int Cache_Version_Now { get; set; } = 1;
        public static Dictionary<string, object> App_Cache_Default { get; set; } = new Dictionary<string, object>();

        /// <summary>
        /// Defaults of the keys the library itself reads that are not false, 0, "" or
        /// DateTime.MinValue.
        /// </summary>
        public static Dictionary<string, object> Core_Cache_Default { get; set; } = new Dictionary<string, object>()
        {
            { "Admob_Is_Active", true },
            { "InternalAds_Is_Active", true },
            { "Notification_Show_General", true },
            { "Mobile_Device_Allowed_Commercial", true },
        };

        // Resources of the app (its own texts come before the library's)
        public static Assembly Project_Assembly { get; set; }
        public static Lazy<ResourceManager> ResourceManagerProject { get; set; }

        /// <summary>
        /// Debug devices only: logs every setting the app should have set but has not.
        /// </summary>
        public static void CheckMaster()
        {
            if (!Config_Is_Overwriten)
            {
                CoreLog.debug("CoreConfig CheckMaster the app has not set its config");
            }
            var Required = new Dictionary<string, string>()
            {
                { "Project", Project },
                { "API_URL", API_URL },
                { "API_URL_Hash", API_URL_Hash },
                { "Play_Store_Name", Play_Store_Name },
                { "Project_Url", Project_Url },
                { "Project_Contact_Mail", Project_Contact_Mail },
            };
            foreach (KeyValuePair<string, string> Setting in Required)
            {
                if (string.IsNullOrWhiteSpace(Setting.Value))
                {
                    CoreLog.debug("CoreConfig CheckMaster missing " + Setting.Key);
                }
            }
            if (Project_Assembly == null || ResourceManagerProject == null)
            {
                CoreLog.debug("CoreConfig CheckMaster missing Project_Assembly / ResourceManagerProject");
            }
        }
    }
}
