using System.Collections.Generic;

namespace PrivaLix.config
{
    /// <summary>
    /// Notification settings: channels / topics, look, and the app's notification types.
    /// </summary>
    public class CorePushConfig
    {
        /// <summary>
        /// Raising it makes the app's scheduled notifications be built anew.
        /// </summary>
        public static int App_Notification_List_Version_Now { get; set; } = 1;
        public static int Core_Notification_List_Version_Now { get; set; } = 1;

        public static string Notification_Icon { get; set; } = "notification_icon";
        public static int Notification_Color { get; set; } = System.Drawing.Color.Black.ToArgb();
        public static int Notification_LED_Color { get; set; } = System.Drawing.Color.White.ToArgb();

        // Channel / topic IDs; CoreNotification_Center switches to the iOS ones on iOS.
        public static string Notification_ID_Global { get; set; } = "global";
        public static string Notification_ID_Advertise { get; set; } = "advertise";
        public static string Notification_ID_DEBUG { get; set; } = "debug";
        public static string Notification_ID_DROID_Global { get; set; } = "global";
        public static string Notification_ID_IOS_Global { get; set; } = "ios_global";
        public static string Notification_ID_IOS_Advertise { get; set; } = "ios_advertise";
        public static string Notification_ID_IOS_DEBUG { get; set; } = "ios_debug";

        // Channel names shown in the phone's settings
        public static string Notification_Name_Global { get; set; } = "General";
        public static string Notification_Name_Advertise { get; set; } = "Offers";
        public static string Notification_Name_Debug { get; set; } = "Debug";

        // The app's notification types
        public static List<string> Notification_Type_Possible_List { get; set; } = new List<string>();
        public static List<string> Notification_Type_Prefilled_List { get; set; } = new List<string>();
        public static List<string> Notification_Type_With_Interval_List { get; set; } = new List<string>();
    }
}
