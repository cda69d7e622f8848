/*
 * Moves settings left in the old Xamarin.Forms property store into the CoreRun key-value store,
 * and runs until the CoreRunMigrationChecked flag is set. When the PropertyStore.forms file
 * exists, Initialize hands Application.Current.Properties to Work_Cache. Work_Cache decodes
 * JSON-encoded groups into the static collections and copies every other entry flat into
 * App_Cache_Data. Initialize then renames and converts legacy keys in App_Cache_Data, saves each
 * entry that passes the type and emptiness checks through CoreRun.SaveType, empties the property
 * store and deletes the file. The static collections are shared state, so Work_Cache must run
 * before the key cleanup reads App_Cache_Data.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Sentry;

using PrivaLix.config;
using PrivaLix.debug;

// old persitence
using System.IO.IsolatedStorage;

namespace PrivaLix
{

    public class CoreRunMigration
    {

        /// <summary>
        /// Name of the legacy property file in the app's isolated storage. Its presence alone
        /// decides whether any migration work is done, and it is deleted afterwards.
        /// </summary>
        private const string PropertyStoreFile = "PropertyStore.forms";


        /// <summary>
        /// Flat key-value set that becomes the migrated entries. Work_Cache fills it with ungrouped
        /// properties and with values lifted from the push and login groups, Initialize rewrites
        /// legacy keys in it, and each surviving entry is saved to CoreRun.
        /// </summary>
        public static Dictionary<string, object> App_Cache_Data { get; set; } = new Dictionary<string, object>();
        /// <summary>
        /// These collections receive the JSON groups whose property key contains the same name, and
        /// each one is replaced whole by the decoded value. Work_Cache empties App_Push_Data and
        /// Login_Setting again once their wanted keys are copied into App_Cache_Data.
        /// </summary>
        public static Dictionary<string, Dictionary<string, int>> Sync_Temp { get; set; } = new Dictionary<string, Dictionary<string, int>>();
        public static Dictionary<string, object> Login_Cache { get; set; } = new Dictionary<string, object>();
        private static Dictionary<string, object> App_Push_Data { get; set; } = new Dictionary<string, object>();
        private static Dictionary<string, object> Login_Setting { get; set; } = new Dictionary<string, object>();
        public static Dictionary<int, Dictionary<string, object>> Notification_List { get; set; } = new Dictionary<int, Dictionary<string, object>>();
        private static List<Dictionary<string, object>> App_Ads_List { get; set; } = new List<Dictionary<string, object>>() { };


        public static void Initialize()
        {

            CorePerformance.Track("PrivaLix.CoreRunMigration Initialize");

            // The flag is saved only at the end of the try block. If any step throws, the flag
            // stays unset and the whole migration is tried again on the next call. When no old
            // file exists, the flag is set straight away.
            if (PrivaLix.CoreRun.Get<bool>("CoreRunMigrationChecked", false) != true)
            {
                try
                {

                    if (IsolatedStorageFile.GetUserStoreForApplication().FileExists(PropertyStoreFile) == true)
                    {

                        // Today's date in US form is matched against Stat_Sync_Date_US. An
                        // existing old store causes today's New_App_Install stat row to be
                        // deleted, but only when CoreDB reports DB_Is_Perfect.
                        string Date_US = CoreClock.getDateUS(CoreClock.DateTimeNow(CoreClock.Clock_Format_Local), CoreClock.Clock_Format_Local);
                        if (CoreDB.CoreDB_Property.DB_Is_Perfect == true)
                        {
                            // clean
                            CoreDB.Execute("delete from stat_sync where Stat_Sync_Date_US=? and Stat_Sync_Field='New_App_Install'", Date_US);
                        }

                        // re-cache old cache
                        if (PrivaLix.CoreRun.Stat_Sync_Temp.Count > 0) { PrivaLix.CoreRun.Stat_Sync_Temp.Clear(); }
                        CorePerformance.Track("PrivaLix.CoreRunMigration Get_Cache");
                        // The properties are cleared only after every entry is written. An
                        // exception before that point leaves the old data in place for the retry.
                        var Cache_Data_Old = Xamarin.Forms.Application.Current.Properties;
                        CorePerformance.Track("PrivaLix.CoreRunMigration Get_Cache", false);

                        // check if have some to work on cache
                        if (Xamarin.Forms.Application.Current.Properties.Count > 0)
                        {

                            Work_Cache(Cache_Data_Old);

                            if (App_Cache_Data.ContainsKey("App_Version_Now") == true)
                            {
                                CorePerformance.Track("PrivaLix.CoreRunMigration App_Version_Now");
                                // The stored version is cast straight to int and can only be
                                // raised. For example, a stored 40 with APP_Version 42 becomes 42,
                                // while a stored 45 stays 45.
                                if (((int)App_Cache_Data["App_Version_Now"]) < CoreConfig.APP_Version)
                                {
                                    CoreLog.debug("CoreRunMigration.new version install old " + App_Cache_Data["App_Version_Now"] + " new " + CoreConfig.APP_Version);
                                    App_Cache_Data["App_Version_Now"] = CoreConfig.APP_Version;
                                }
                                CorePerformance.Track("PrivaLix.CoreRunMigration App_Version_Now", false);
                            }

                            CorePerformance.Track("PrivaLix.CoreRunMigration old bugs");
                            // fix old bugs
                            if (App_Push_Data.ContainsKey("Firebase_UID") == true)
                            {
                                App_Push_Data["Notification_UID_Hash"] = App_Push_Data["Firebase_UID"];
                                App_Push_Data.Remove("Firebase_UID");
                            }

                            // calculate first start timestamp
                            if (App_Cache_Data.ContainsKey("First_Start_Microtimestamp") == true && App_Cache_Data["First_Start_Microtimestamp"].ToString() != "REMOVE_IT_NOW")
                            {
                                // A microsecond value divided by 1000 gives milliseconds, which
                                // the next block trims to seconds. Entries holding the text
                                // REMOVE_IT_NOW are skipped by both conversions and left as they
                                // are.
                                App_Cache_Data["First_Start_Timestamp"] = long.Parse(App_Cache_Data["First_Start_Microtimestamp"].ToString()) / 1000;
                                App_Cache_Data.Remove("First_Start_Microtimestamp");
                            }
                            if (App_Cache_Data.ContainsKey("First_Start_Timestamp") == true && App_Cache_Data["First_Start_Timestamp"].ToString() != "REMOVE_IT_NOW")
                            {
                                // A value longer than 10 digits is treated as milliseconds, and
                                // its last three digits are cut: 1234567890123 has 13 digits, and
                                // Remove(10) keeps 1234567890. Shorter values pass unchanged.
                                int Old_First_Start_Count = App_Cache_Data["First_Start_Timestamp"].ToString().Length;
                                if (Old_First_Start_Count > 10)
                                {
                                    App_Cache_Data["First_Start_Timestamp"] = long.Parse(App_Cache_Data["First_Start_Timestamp"].ToString().Remove(Old_First_Start_Count - 3));
                                }
                                // The value is parsed from its text, so a long, int or numeric
                                // string value all work here.
                                App_Cache_Data["First_Start_DateTime"] = CoreClock.ToDateTimeCorrect(long.Parse(App_Cache_Data["First_Start_Timestamp"].ToString()), CoreClock.Clock_Format_UTC);
                                // The timestamp key is dropped once its value lives on as
                                // First_Start_DateTime, so it is not written to CoreRun.
                                App_Cache_Data.Remove("First_Start_Timestamp");
                            }

                            // A First_Start_DateTime that CoreValue.IsNum accepts gets the same
                            // millisecond trim and UTC conversion in place. Other values are left
                            // to the type check in the write loop.
                            if (App_Cache_Data.ContainsKey("First_Start_DateTime") == true && CoreValue.IsNum(App_Cache_Data["First_Start_DateTime"]) == true)
                            {
                                int Old_First_Start_Count = App_Cache_Data["First_Start_DateTime"].ToString().Length;
                                if (Old_First_Start_Count > 10)
                                {
                                    App_Cache_Data["First_Start_DateTime"] = long.Parse(App_Cache_Data["First_Start_DateTime"].ToString().Remove(Old_First_Start_Count - 3));
                                }
                                App_Cache_Data["First_Start_DateTime"] = CoreClock.ToDateTimeCorrect(long.Parse(App_Cache_Data["First_Start_DateTime"].ToString()), CoreClock.Clock_Format_UTC);
                            }

                            // These legacy notification option keys are renamed: the value moves
                            // unchanged and the old key is removed.
                            if (App_Cache_Data.ContainsKey("Notification_Show_Vibrate") == true)
                            {
                                App_Cache_Data["Notification_Vibrate"] = App_Cache_Data["Notification_Show_Vibrate"];
                                App_Cache_Data.Remove("Notification_Show_Vibrate");
                            }
                            if (App_Cache_Data.ContainsKey("Notification_Show_LED") == true)
                            {
                                App_Cache_Data["Notification_LED"] = App_Cache_Data["Notification_Show_LED"];
                                App_Cache_Data.Remove("Notification_Show_LED");
                            }

                            if (App_Cache_Data.ContainsKey("User_ID") == true)
                            {
                                // A blank User_ID becomes 0, and any other text is parsed, so "17"
                                // becomes 17. Text that is not a number throws, which ends the
                                // migration in the catch without setting the checked flag.
                                if (string.IsNullOrWhiteSpace(App_Cache_Data["User_ID"].ToString()) == true)
                                { App_Cache_Data["User_ID"] = 0; }
                                App_Cache_Data["User_ID"] = int.Parse(App_Cache_Data["User_ID"].ToString());
                            }
                            // Backward compability 2019-10-29
                            if (App_Cache_Data.ContainsKey("Notification_UID") == true)
                            {
                                // Unlike the renames above, the Notification_UID key is kept, so
                                // both keys are written if they pass the checks below.
                                App_Cache_Data["Notification_UID_Hash"] = App_Cache_Data["Notification_UID"];
                            }

                            CorePerformance.Track("PrivaLix.CoreRunMigration old bugs", false);

                            // write all cache to db
                            foreach (KeyValuePair<string, object> Migration_Entry in App_Cache_Data)
                            {
                                bool Migration_Allow = true;
                                string Migration_Key = Migration_Entry.Key;
                                object Migration_Value = Migration_Entry.Value;

                                CoreLog.debug("PrivaLix.CoreRunMigration migrated " + Migration_Key + " with value " + (Migration_Key.Contains("Hash") ? "***" : Migration_Value));

                                // do not allow wrong type
                                if (CoreConfig.App_Cache_Default.ContainsKey(Migration_Key) == true && CoreConfig.App_Cache_Default[Migration_Key].GetType() != Migration_Value.GetType()) { Migration_Allow = false; }
                                if (CoreConfig.Core_Cache_Default.ContainsKey(Migration_Key) == true && CoreConfig.Core_Cache_Default[Migration_Key].GetType() != Migration_Value.GetType()) { Migration_Allow = false; }

                                // do not save empty
                                if (Migration_Value.GetType() == typeof(string) && string.IsNullOrWhiteSpace((string)Migration_Value)) { Migration_Allow = false; }
                                if (Migration_Allow == true)
                                {
                                    PrivaLix.CoreRun.SaveType(Migration_Key, Migration_Value, Migration_Value.GetType());
                                }
                            }
                            // The emptied property set is persisted so the migrated values are not
                            // found there again. The file itself is deleted right after.
                            Xamarin.Forms.Application.Current.Properties.Clear();
                            Xamarin.Forms.Application.Current.SavePropertiesAsync();
                        }

                        // delete old cache file
                        IsolatedStorageFile.GetUserStoreForApplication().DeleteFile(PropertyStoreFile);

                    }

                    PrivaLix.CoreRun.Save<bool>("CoreRunMigrationChecked", true);
                }
                catch (Exception Ex)
                {
                    CoreExceptionHandler.SentryCoreB7Exception(Ex);
                }
            }

            CorePerformance.Track("PrivaLix.CoreRunMigration Initialize", false);

        }

        /// <summary>
        /// Sorts one property dictionary into the static collections. Each key is matched by
        /// substring in the order of the branches, so the first group name it contains wins. Its
        /// value's text is decoded as JSON into that collection. Error-log lists and a nested
        /// App_Cache_Data entry are dropped. Every other entry is copied as it is into
        /// App_Cache_Data, overwriting any earlier value under that key.
        /// </summary>
        public static void Work_Cache(IDictionary<string, object> Dictionary_To_Work)
        {
            CorePerformance.Track("PrivaLix.CoreRunMigration Work_Cache");

            // An empty dictionary skips all work, including the lifting and resetting of
            // App_Push_Data and Login_Setting below.
            if (Dictionary_To_Work.Count > 0)
            {
                foreach (KeyValuePair<string, object> Cache_Data in Dictionary_To_Work)
                {
                    string Cache_Data_Key = Cache_Data.Key;
                    CorePerformance.Track("PrivaLix.CoreRunMigration Work_Cache " + Cache_Data_Key);
                    if (Cache_Data_Key.Contains("App_Push_Data") == true)
                    {
                        App_Push_Data = PrivaLix.CoreCoding.DeserializeFromJson<Dictionary<string, object>>(Cache_Data.Value.ToString());
                    }
                    else if (Cache_Data_Key.Contains("Sync_Temp") == true)
                    {
                        Sync_Temp = PrivaLix.CoreCoding.DeserializeFromJson<Dictionary<string, Dictionary<string, int>>>(Cache_Data.Value.ToString());
                    }
                    else if (Cache_Data_Key.Contains("Login_Setting") == true)
                    {
                        Login_Setting = PrivaLix.CoreCoding.DeserializeFromJson<Dictionary<string, object>>(Cache_Data.Value.ToString());
                    }
                    else if (Cache_Data_Key.Contains("Login_Cache") == true)
                    {
                        Login_Cache = PrivaLix.CoreCoding.DeserializeFromJson<Dictionary<string, object>>(Cache_Data.Value.ToString());
                    }
                    else if (Cache_Data_Key.Contains("App_Ads_List") == true)
                    {
                        App_Ads_List = PrivaLix.CoreCoding.DeserializeFromJson<List<Dictionary<string, object>>>(Cache_Data.Value.ToString());
                    }
                    else if (Cache_Data_Key.Contains("Notification_List") == true)
                    {
                        Notification_List = PrivaLix.CoreCoding.DeserializeFromJson<Dictionary<int, Dictionary<string, object>>>(Cache_Data.Value.ToString());
                    }
                    else if (Cache_Data_Key.Contains("Error_Log_List") == true || Cache_Data_Key.Contains("Errorlog_List") == true || Cache_Data_Key.Contains("App_Cache_Data") == true)
                    {
                        // do nothing
                    }
                    else
                    {
                        App_Cache_Data[Cache_Data.Key] = Cache_Data.Value;
                    }
                    CorePerformance.Track("PrivaLix.CoreRunMigration Work_Cache " + Cache_Data_Key, false);
                    // Values are masked in the log when their key contains Hash or Login.
                    CoreLog.debug("CoreRunMigration.App_Cache_Data to work " + Cache_Data.Key + ": " + ((Cache_Data_Key.Contains("Hash") || Cache_Data_Key.Contains("Login")) ? "***" : Cache_Data.Value));
                }

                // Only the last sync time and Notification_UID are lifted from the push group. The
                // group is then replaced by an empty dictionary, so the rest of its contents is
                // not carried over.
                if (App_Push_Data.Count > 0)
                {
                    if (App_Push_Data.ContainsKey("Notification_Last_Sync_DateTime") == true)
                    {
                        App_Cache_Data["Notification_Last_Sync_DateTime"] = App_Push_Data["Notification_Last_Sync_DateTime"];
                    }

                    if (App_Push_Data.ContainsKey("Notification_UID") == true)
                    {
                        App_Cache_Data["Notification_UID"] = App_Push_Data["Notification_UID"];
                    }
                    App_Push_Data = new Dictionary<string, object>();
                }

                // Login values overwrite flat entries of the same name, and User_Last_List_Sync is
                // stored under User_Last_List_Sync_DateTime. Other login settings are discarded
                // when the group is reset.
                if (Login_Setting.Count > 0)
                {
                    if (Login_Setting.ContainsKey("User_ID") == true)
                    {
                        App_Cache_Data["User_ID"] = Login_Setting["User_ID"];
                    }

                    if (Login_Setting.ContainsKey("User_Login") == true)
                    {
                        App_Cache_Data["User_Login"] = Login_Setting["User_Login"];
                    }

                    if (Login_Setting.ContainsKey("User_Login_Hash") == true)
                    {
                        App_Cache_Data["User_Login_Hash"] = Login_Setting["User_Login_Hash"];
                    }

                    if (Login_Setting.ContainsKey("User_Last_List_Sync") == true)
                    {
                        App_Cache_Data["User_Last_List_Sync_DateTime"] = Login_Setting["User_Last_List_Sync"];
                    }

                    Login_Setting = new Dictionary<string, object>();
                }
            }
            CorePerformance.Track("PrivaLix.CoreRunMigration Work_Cache", false);
        }
    }

}
