using System;
using System.Collections.Generic;

namespace PrivaLix.config
{
    /// <summary>
    /// User account settings; the app sets its values in EVTEREX.Config.OverwriteMaster.
    /// </summary>
    public class CoreUserConfig
    {
        public static bool User_Can_Register { get; set; } = true;
        public static bool User_Newsletter_Show { get; set; } = false;
        public static string User_Condition_Url { get; set; } = "";

        /// <summary>
        /// Raising it makes every device sync all its user data once more.
        /// </summary>
        public static int User_Sync_Version_Now { get; set; } = 1;

        /// <summary>
        /// The app's settings that follow the user across devices, with their types.
        /// </summary>
        public static Dictionary<string, Type> User_App_Cache_Sync_Possible { get; set; } = new Dictionary<string, Type>();

        /// <summary>
        /// The library's own settings that the user sync may set on the device (from the server).
        /// </summary>
        public static Dictionary<string, Type> User_System_App_Cache_Sync_Possible { get; set; } = new Dictionary<string, Type>()
        {
            { "Login_Cache_User_Picture_Path_Local", typeof(string) },
            { "Login_Cache_User_Mail", typeof(string) },
        };

        /// <summary>
        /// Tables (keys of CoreDB.App_Databases) whose rows follow the user.
        /// </summary>
        public static List<string> Table_List_Sync_Possible { get; set; } = new List<string>();
    }
}
