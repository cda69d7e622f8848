/*
 * Pulls the settings the backend may switch into the settings store, throttled by a UTC timestamp.
 * Each value is converted to the runtime type of its default before CoreRun.SaveType stores it.
 * Any exception, from the request or from a value that will not convert, goes to the exception
 * handler and ends the loop, so the remaining keys are left unapplied.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using PrivaLix.config;
using PrivaLix.debug;

namespace PrivaLix
{
    public partial class CoreRun
    {
        /// <summary>
        /// Hours between two reads of the remote config.
        /// </summary>
        private const int Remote_Config_Interval_Hours = 12;

        /// <summary>
        /// Reads the settings the backend may switch (page "remote_config"; reply Status "1" and
        /// Remote_Config: key to value) at most every Remote_Config_Interval_Hours. Only keys with
        /// a default (Core_Cache_Default or App_Cache_Default) are taken, in their default's type;
        /// the time of the last read is Remote_Config_Last_Sync_DateTime (UTC).
        /// </summary>
        public static void Read_Remote_Config()
        {
            try
            {
                // With no API URL there is no request, and the sync timestamp stays as it was.
                if (CoreConfig.API_URL == "")
                {
                    return;
                }
                // For example, a last read 5 hours ago gives 5 < 12, so the call returns without a
                // request.
                if (CoreClock.getHoursDiffs(CoreRun.Get<DateTime>("Remote_Config_Last_Sync_DateTime"), CoreClock.Clock_Format_UTC) < Remote_Config_Interval_Hours)
                {
                    return;
                }
                CoreLog.debug("CoreRun Read_Remote_Config start");

                var Post_Data = new Dictionary<string, string>() { { "page", "remote_config" } };
                Dictionary<string, object> API_Result = CoreAPP_API.PostJSONObjectToURL(CoreConfig.API_URL, Post_Data);
                if (API_Result.ContainsKey("Status") && API_Result["Status"].ToString() == "1" && API_Result.ContainsKey("Remote_Config"))
                {
                    // The timestamp is stored only after an accepted reply, so a failed or
                    // rejected reply lets the next call try again at once. It is stored before the
                    // items are applied, so a conversion error still counts as a sync.
                    CoreRun.Save<DateTime>("Remote_Config_Last_Sync_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC));
                    var Remote_Config = JObject.FromObject(API_Result["Remote_Config"]);
                    foreach (KeyValuePair<string, JToken> Remote_Item in Remote_Config)
                    {
                        object Default_Value = null;
                        if (CoreConfig.Core_Cache_Default.ContainsKey(Remote_Item.Key))
                        {
                            Default_Value = CoreConfig.Core_Cache_Default[Remote_Item.Key];
                        }
                        // The app default is checked second, so a key in both tables takes the app
                        // default's type.
                        if (CoreConfig.App_Cache_Default.ContainsKey(Remote_Item.Key))
                        {
                            Default_Value = CoreConfig.App_Cache_Default[Remote_Item.Key];
                        }
                        if (Default_Value == null)
                        {
                            CoreLog.debug("CoreRun Read_Remote_Config unknown key " + Remote_Item.Key);
                            continue;
                        }
                        // A default of true, for example, makes the remote value be read as bool.
                        CoreRun.SaveType(Remote_Item.Key, Remote_Item.Value.ToObject(Default_Value.GetType()), Default_Value.GetType(), false);
                    }
                }
            }
            catch (Exception e)
            {
                CoreExceptionHandler.SentryCoreB7Exception(e);
            }
        }
    }
}
