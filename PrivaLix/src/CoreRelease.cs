using System;
using System.Collections.Generic;
using PrivaLix.config;
using PrivaLix.debug;
using Xamarin.Essentials;

namespace PrivaLix
{
    /// <summary>
    /// Release checks run on debug devices (CoreMaster.Do_Only_Debug).
    /// </summary>
    public class CoreRelease
    {
        /// <summary>
        /// Tells the backend about this build (page "release": hash, version, system, project).
        /// </summary>
        public static void Release_Send()
        {
            var Post_Data = new Dictionary<string, string>()
            {
                { "page", "release" },
                { "Release_App_Hash", CoreConfig.Release_App_Hash },
                { "APP_Version", CoreConfig.APP_Version.ToString() },
                { "OS", CoreConfig.Operation_System_String },
                { "Project", CoreConfig.Project },
            };
            CoreAPP_API.PostJSONObjectToURL(CoreConfig.API_URL, Post_Data);
        }

        /// <summary>
        /// Logs whether the app's version name (AppInfo) carries the configured APP_Version as its
        /// last part, as a release build must.
        /// </summary>
        public static bool Release_Check_Version_Equals()
        {
            string[] Version_Parts = AppInfo.VersionString.Split('.');
            bool Equals = Version_Parts[Version_Parts.Length - 1] == CoreConfig.APP_Version.ToString();
            CoreLog.debug("CoreRelease Release_Check_Version_Equals " + AppInfo.VersionString + " " + CoreConfig.APP_Version + " " + Equals);
            return Equals;
        }
    }
}
