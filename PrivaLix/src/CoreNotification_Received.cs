/*
 * Decides what to do with an incoming Firebase data message. Received unpacks the nested JSON
 * under the data key into a title, a message and a payload, and passes them to Delegate. Delegate
 * runs the payload through a chain of checks held in one flag: a required Action, a list of
 * blocked versions, the MDA and SUC commands, the user's general and commercial opt-ins, and
 * language or version matches. A message that passes and has a showable action becomes a local
 * notification through CoreNotification.Send.
 */
using PrivaLix.config;
using PrivaLix.viewmodel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.FirebasePushNotification;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using static PrivaLix.CoreRun;
namespace PrivaLix
{
    public class CoreNotification_Received
    {

        /// <summary>
        /// Returns false for messages without a data key and when parsing fails; otherwise it
        /// returns what Delegate returns.
        /// </summary>
        public static bool Received(FirebasePushNotificationDataEventArgs p)
        {

            bool Notification_Show = false;
            PrivaLix.debug.CoreLog.debugJSON("PushB7 CoreNotification_Received", p);

            // Only functionality updates with payload will go through here - but its pretty confusiing!
            if (p.Data.ContainsKey("data"))
            {
                try
                {
                    if (!CoreRun.Started)
                    {
                        new CoreRun();
                    }
                    PrivaLix.debug.CoreLog.debugJSON("PushB7 CoreNotification_Received Data", p.Data);
                    // The data value is itself a JSON string, and its payload entry is a second
                    // JSON string, so both are deserialized in turn. A missing title, message or
                    // payload key throws and lands in the catch.
                    var data = JsonConvert.DeserializeObject<Dictionary<string, object>>(p.Data["data"].ToString());
                    var payload = JsonConvert.DeserializeObject<Dictionary<string, object>>(data["payload"].ToString());
                    Notification_Show = Delegate(new Dictionary<string, object>() {
                        { "Notification_Title", data["title"].ToString() },
                        { "Notification_Content", data["message"].ToString() },
                        { "Notification_Payload", payload }
                    });

                }
                catch (Exception ex)
                {
                    PrivaLix.debug.CoreExceptionHandler.SentryException(ex, With_Error_Log: true);
                }
            }
            return Notification_Show;
        }

        /// <summary>
        /// Each step below runs only while No_Problem_go is still true, so the first failing check
        /// or handled command stops all later ones. The return value is true only when every check
        /// passes but the action is not in the showable list. A shown notification, a handled
        /// command or a failed check all return false.
        /// </summary>
        public static bool Delegate(Dictionary<string, object> Notification_Intent_Data)
        {
            PrivaLix.debug.CoreLog.debug("PushB7 CoreNotification_Received start");

            //Types to be Shown - maybe need to change for non standard Notification!
            List<string> Notification_Types_CanBe_ShownTypes = new List<string> { "", "MDA", "Advertise", "Notification_Lang", "Notification_Version", "Notify_Just_Show", "SUC" };

            bool No_Problem_go = true;

            string Notification_Title = "";
            string Notification_Content = "";
            string Notification_Lang = "";
            string Notification_Link = "";
            string Notification_Version = "";
            string Notification_Action = "";
            // Lowercase system name plus app version, which is the form the ANA list and the
            // Version field are compared against. For example, Android with version 12 gives
            // android12.
            string APP_Version_real = CoreConfig.Operation_System_String.ToLower() + CoreConfig.APP_Version.ToString();
            Dictionary<string, object> Notification_Payload_Dict = new Dictionary<string, object>();


            if (Notification_Intent_Data.ContainsKey("Notification_Title"))
            {
                Notification_Title = Notification_Intent_Data["Notification_Title"].ToString();
            }

            if (Notification_Intent_Data.ContainsKey("Notification_Content"))
            {
                Notification_Content = Notification_Intent_Data["Notification_Content"].ToString();
            }

            if (Notification_Intent_Data.ContainsKey("Notification_Payload"))
            {
                // The cast expects the dictionary built by Received. Newtonsoft leaves nested
                // arrays in it as JArray, which the ANA check below relies on.
                Notification_Payload_Dict = (Dictionary<string, object>)Notification_Intent_Data["Notification_Payload"];

                if (Notification_Payload_Dict.ContainsKey("Action"))
                {
                    Notification_Action = Notification_Payload_Dict["Action"].ToString();
                }
                if (Notification_Payload_Dict.ContainsKey("Lang"))
                {
                    Notification_Lang = Notification_Payload_Dict["Lang"].ToString().ToUpper();
                }
                if (Notification_Payload_Dict.ContainsKey("Link"))
                {
                    Notification_Link = Notification_Payload_Dict["Link"].ToString();
                }

                if (Notification_Payload_Dict.ContainsKey("Version"))
                {
                    Notification_Version = Notification_Payload_Dict["Version"].ToString();
                }

            }

            // A missing or blank Action stops everything, so no message without one is shown or
            // handled.
            if (string.IsNullOrWhiteSpace(Notification_Action))
            {
                PrivaLix.debug.CoreLog.debug("PushB7 CoreNotification_Received Firebase Notification_Action empty");
                No_Problem_go = false;
            }


            if (No_Problem_go)
            {
                if (Notification_Payload_Dict.ContainsKey("ANA")) //Android_Notification_App
                {
                    PrivaLix.debug.CoreLog.debug("PushB7 CoreNotification_Received Firebase AppVersion " + APP_Version_real);

                    JArray APP_Not_Allowed = (JArray)Notification_Payload_Dict["ANA"];
                    PrivaLix.debug.CoreLog.debug("PushB7 CoreNotification_Received Firebase APP_Not_Allowed serial " + JsonConvert.SerializeObject(APP_Not_Allowed).ToString());


                    // Any entry equal to the running version blocks the message; the loop keeps
                    // going after a match, but the outcome does not change.
                    foreach (var Version_To_Block in APP_Not_Allowed)
                    {
                        PrivaLix.debug.CoreLog.debug("PushB7 CoreNotification_Received Firebase APP_Not_Allowed item " + Version_To_Block.ToString());
                        if (Version_To_Block.ToString() == APP_Version_real)
                        {
                            PrivaLix.debug.CoreLog.debug("PushB7 CoreNotification_Received Firebase APP_Not_Allowed found it");
                            No_Problem_go = false;
                        }
                    }
                }
            }

            if (No_Problem_go)
            {
                // MDA and SUC are commands: they answer the server or sync user data and are never
                // shown.
                if (Notification_Action == "MDA")
                {
                    PrivaLix.debug.CoreLog.debug("PushB7 CoreNotification_Received Firebase MDA");
                    No_Problem_go = false;
                    CoreAPP_API.Answer_Alive_Mobile_Device();
                }
            }

            if (No_Problem_go)
            {
                if (Notification_Action == "SUC")
                {
                    PrivaLix.debug.CoreLog.debug("PushB7 CoreNotification_Received Firebase SUC");
                    No_Problem_go = false;
                    DependencyService.Get<PrivaLix.interfaces.IUser_Manager>().Sync_User_Data(true);
                }
            }


            if (No_Problem_go)
            {
                // The general opt-out blocks only when the preference exists and is false; with no
                // stored preference, messages pass.
                if (CorePreferences.ContainsKey("Notification_Show_General"))
                {
                    if (!CoreRun.Get<bool>("Notification_Show_General"))
                    {
                        No_Problem_go = false;
                    }
                }
            }

            if (No_Problem_go)
            {
                if (Notification_Action == "Advertise")
                {
                    PrivaLix.debug.CoreLog.debug("PushB7 CoreNotification_Received Firebase Advertise");
                    // Advertising needs both commercial consent and a language match, but both are
                    // checked only when the consent preference is stored; without it, an
                    // advertising message passes this step. Both sides are uppercased, so de and
                    // DE match.
                    if (CorePreferences.ContainsKey("Mobile_Device_Allowed_Commercial"))
                    {
                        if (!CoreRun.Get<bool>("Mobile_Device_Allowed_Commercial"))
                        {
                            No_Problem_go = false;
                        }
                        if (CoreRun.Get<string>("Language_Selected").ToUpper() != Notification_Lang)
                        {
                            No_Problem_go = false;
                        }
                    }
                }
            }

            if (No_Problem_go)
            {
                if (Notification_Action == "Notification_Lang")
                {
                    PrivaLix.debug.CoreLog.debug("PushB7 CoreNotification_Received Firebase Notification_Lang");
                    if (CoreRun.Get<string>("Language_Selected").ToUpper() != Notification_Lang)
                    {
                        No_Problem_go = false;
                    }
                }
            }

            if (No_Problem_go)
            {

                if (Notification_Action == "Notification_Version")
                {
                    PrivaLix.debug.CoreLog.debug("PushB7 CoreNotification_Received Firebase Notification_Version");
                    // The version must match exactly, in the same lowercase-system-plus-version
                    // form.
                    if (APP_Version_real != Notification_Version)
                    {
                        No_Problem_go = false;
                    }
                }
            }

            // Actions outside the list, such as an unknown command, pass the checks but are not
            // shown.
            if (No_Problem_go && Notification_Types_CanBe_ShownTypes.Contains(Notification_Action))
            {

                PrivaLix.debug.CoreLog.debug("PushB7 CoreNotification_Received Firebase title: " + Notification_Title);
                PrivaLix.debug.CoreLog.debug("PushB7 CoreNotification_Received Firebase message: " + Notification_Content);

                //default is General Notifications
                string Notification_ID = CorePushConfig.Notification_ID_Global;
                string Notification_Name = CorePushConfig.Notification_Name_Global;


                // Advertising goes to its own channel ID; every other shown action uses the global
                // one.
                if (Notification_Action == "Advertise")
                {
                    Notification_ID = CorePushConfig.Notification_ID_Advertise;
                    Notification_Name = CorePushConfig.Notification_Name_Advertise;
                }

                

                PrivaLix.debug.CoreLog.debug("PushB7 CoreNotification_Received Show_Notification");

                CoreRun.Call_Stats("New_App_Notification");



                // No send time is passed here. Vibration follows the stored Notification_Vibrate
                // preference, and Link travels in ReturningData for CoreNotification_Open.
                CoreNotification.Send(new NotificationB7()
                {
                    Channel_ID = Notification_ID,
                    Color = CorePushConfig.Notification_Color,
                    Icon = CorePushConfig.Notification_Icon,
                    Title = Notification_Title,
                    Message = Notification_Content,
                    Vibrate = Get< bool>("Notification_Vibrate"),
                    Notification_Type = Notification_Action,
                    Notification_Url = Notification_Link,
                });

                // The flag is cleared after showing, so a displayed message returns false.
                No_Problem_go = false;
            }
            return No_Problem_go;
        }
    }


}
