/*
 * Handles the user opening a local notification. It reads the JSON dictionary that
 * CoreNotification.Send stored in ReturningData and launches its Link, if there is one, through
 * the system launcher.
 */
using PrivaLix.debug;
using Newtonsoft.Json;
using Plugin.LocalNotification;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
namespace PrivaLix
{
    public class CoreNotification_Open
    {
        public static bool Delegate(NotificationEventArgs e)
        {

            CoreLog.debugJSON("PushB7 CoreNotification_Open Delegate start", e);
            Dictionary<string, string> NoficationRequestData_Dictionary = new Dictionary<string, string>();
            // Returns true only when no data is attached; every other case returns false, whether
            // or not a link was opened.
            if (string.IsNullOrWhiteSpace(e.Request.ReturningData))
            {
                return true;
            }
            // Data that is not valid JSON leaves the dictionary empty, so it opens no link.
            if (CoreCoding.IsValidJson<Dictionary<string, object>>(e.Request.ReturningData))
            {
                NoficationRequestData_Dictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(e.Request.ReturningData);
            }

            if (NoficationRequestData_Dictionary.ContainsKey("Link"))
            {
                Launcher.OpenAsync(NoficationRequestData_Dictionary["Link"]);
            }
            return false;
        }
    }
}
