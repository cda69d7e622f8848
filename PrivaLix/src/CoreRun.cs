/*
 * Keeps app settings in two layers: an in-memory dictionary in front of the CorePreferences store.
 * Typed reads and writes are supported for Boolean, Double, Int32, Single, Int64, String and
 * DateTime. The constructor runs the startup sequence: it checks or repairs the stored cache
 * version, sets the culture from the device and saved language, detects first install and app
 * updates, counts start events, normalises Mobile_Device_ID, and starts the remote config read in
 * the background. Get loads from preferences into memory and falls back to GetDefault. SaveType
 * writes only changed values, stamps a "_Last_ED_DT" key and may start a user data sync.
 * Call_Stats counts events per day in the stat_sync table, holding them in Stat_Sync_Temp until
 * the database reports DB_Is_Perfect.
 */
using PrivaLix.config;
using PrivaLix.debug;
using PrivaLix.Localization;
using SQLite;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Threading.Tasks;

using Xamarin.Essentials;
using Xamarin.Forms;

namespace PrivaLix
{
    public partial class CoreRun
    {
        /// <summary>
        /// When set, the constructor calls CoreConfig.CheckMaster before any stored value is read.
        /// </summary>
        public static Boolean Debug_Device = false;
        public static Boolean Screenshot_Modus = false;
        /// <summary>
        /// The constructor switches this on whenever a debugger is attached, together with debug
        /// logging.
        /// </summary>
        public static Boolean Performance_Modus = false;

        /// <summary>
        /// Ist die Core schon gestartet?
        /// </summary>
        public static Boolean Started
        {
            get;
            // Only the constructor sets this, and it does so before the cache checks, so it is
            // already true even if a later startup step throws.
            private set;
        }

        /// <summary>
        /// In welcher Sprache befindet sich die App gerade?
        /// </summary>
        public static String Language
        {
            // Holds the upper-cased two-letter device language written by Check_Language (for
            // example "de" becomes "DE"), not the language the user selected; the constructor
            // seeds it with "EN" first.
            get;
            set;
        }

        /// <summary>
        /// Memory layer keyed like the preferences. Values are stored boxed exactly as they were
        /// saved, and Get converts them with Convert.ChangeType on every read.
        /// </summary>
        private static Dictionary<String, Object> Core_Cache_Data { get; set; } = new Dictionary<string, object>();

        private static List<Dictionary<string, int>> Stat_Sync { get; set; }

        /// <summary>
        /// Temp speichert er zwischen.
        /// </summary>
        public static List<Dictionary<string, string>> Stat_Sync_Temp { get; set; } = new List<Dictionary<string, string>>();

        /// <summary>
        /// Kann die App diverse verbindungen öffnen?
        /// </summary>
        public static Boolean Internet_Is_Useable
        {
            get;
            internal set;
        }

        /// <summary>
        /// Startup order matters: the version check and repair come before any language read.
        /// Check_Language fixes Language_Selected before Language_Change uses it. Install and start
        /// markers are written before they are consumed below. An exception in any step is reported
        /// and skips every later step inside the try.
        /// </summary>
        public CoreRun()
        {
            CorePerformance.Track("PrivaLix.CoreRun Initialize", true);
            CoreMaster.InitCalendarCrashFix();
            CoreRun.Started = true;

            // With a debugger attached, debug logging and performance mode are both enabled
            // regardless of the static defaults.
            if (Debugger.IsAttached)
            {
                CoreLog.Debug_Log_Active = true;
                CoreRun.Performance_Modus = true;
            }

            if (CoreRun.Debug_Device)
            {
                CoreConfig.CheckMaster();
            }

            // Placeholder until Check_Language overwrites it; if Check_Language fails before its
            // assignment, the value stays "EN".
            CoreRun.Language = "EN";

            try
            {
                // Marker consumed further down, where it is removed again and counted as
                // New_App_Start.
                CoreRun.Save<Boolean>("Start_App", true);

                CorePerformance.Track("PrivaLix.CoreRun Cache_Version check", true);
                // A missing Cache_Version is treated as the very first start; otherwise the stored
                // versions are validated, and a failed check runs the repair in
                // Wipe_Cache_Factory_Setting.
                if (!CorePreferences.ContainsKey("Cache_Version"))
                {
                    //First Start Ever
                    CoreLog.debug("CoreRun.is first_start");
                    CoreRun.Save<Int32>("Cache_Version", CoreConfig.Cache_Version_Now);
                    // Because App_Version_Now now equals CoreConfig.APP_Version, the update check
                    // below stays false on a fresh install, so it is counted as New_App_Install
                    // and not also as New_App_Update.
                    CoreRun.Save<Int32>("App_Version_Now", CoreConfig.APP_Version);
                    CoreRun.Save<Boolean>("Call_Install", true);
                }
                else if (CoreRun.Validate_Cache() == false)
                {
                    CoreRun.Wipe_Cache_Factory_Setting();
                }
                CorePerformance.Track("PrivaLix.CoreRun Cache_Version check", false);

                CorePerformance.Track("PrivaLix.CoreRun Check_Language", true);
                // Passes the two-letter code of the current device culture, for example "en" or
                // "de".
                CoreRun.Check_Language(System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName);
                CorePerformance.Track("PrivaLix.CoreRun Check_Language", false);

                CorePerformance.Track("PrivaLix.CoreRun Language_Change", true);
                // By now Check_Language has replaced any Language_Selected value missing from
                // CoreConfig.Language_Possible with the fallback language.
                Language_Change(CoreRun.Get<String>("Language_Selected"));
                CorePerformance.Track("PrivaLix.CoreRun Language_Change", false);

                CorePerformance.Track("PrivaLix.CoreRun App_Version_Now", true);
                // Example: stored 41 and APP_Version 42 logs both numbers, saves 42, counts
                // New_App_Update and syncs the device in the background; on the next start both
                // are 42 and nothing repeats.
                if (CoreRun.Get<Int32>("App_Version_Now") < CoreConfig.APP_Version)
                {
                    CoreLog.debug("PrivaLix.CoreRun new version install old " + CoreRun.Get<Int32>("App_Version_Now").ToString()
                        + " new " + CoreConfig.APP_Version.ToString());
                    //There is some work to be done
                    CoreRun.Save<Int32>("App_Version_Now", CoreConfig.APP_Version);
                    Call_Stats("New_App_Update");
                    // The device sync runs on the thread pool; the constructor does not wait for
                    // it.
                    Task.Run(async () =>
                    {
                        CoreAPP_API.Sync_Mobile_Device();
                    });
                }
                CorePerformance.Track("PrivaLix.CoreRun App_Version_Now", false);

                // Written only once, in UTC, and never overwritten here.
                if (!CorePreferences.ContainsKey("First_Start_DateTime"))
                {
                    CoreRun.Save<DateTime>("First_Start_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC));
                }

                // Call_Install exists only after the first-start branch, and removing it means the
                // install is counted once.
                if (CorePreferences.ContainsKey("Call_Install"))
                {
                    //There is some work to be done
                    CorePerformance.Performace_First_Start_Ever = true;
                    CoreRun.Remove("Call_Install");
                    Call_Stats("New_App_Install");
                }

                // Start_App was written at the top of the try, so each run of this constructor
                // normally counts one New_App_Start. Remove deletes only the preferences entry.
                if (CorePreferences.ContainsKey("Start_App"))
                {
                    CoreRun.Remove("Start_App");
                    Call_Stats("New_App_Start");
                }

                try
                {
                    CoreLog.debug("PrivaLix.CoreRun Mobile_Device_ID test int");
                    // Throw_Exception is true, so a stored value that cannot be read as Int32
                    // propagates to the catch instead of silently yielding 0.
                    CoreRun.Get<Int32>("Mobile_Device_ID", null, true);
                    CoreLog.debug("PrivaLix.CoreRun Mobile_Device_ID match int");
                }
                catch
                {
                    CoreLog.debug("PrivaLix.CoreRun Mobile_Device_ID is not int");
                    // Converts an older string value to Int32: "1234" is saved as 1234, and an
                    // empty string as 0.
                    String Old_Id = CoreRun.Get<String>("Mobile_Device_ID");
                    if (Old_Id != "")
                    {
                        CoreRun.Save<Int32>("Mobile_Device_ID", int.Parse(Old_Id));
                    }
                    else
                    {
                        CoreRun.Save<Int32>("Mobile_Device_ID", 0);
                    }
                }

                // Remote config is read on the thread pool, only after all local startup steps
                // have succeeded.
                Task.Run(async () =>
                {
                    CoreRun.Read_Remote_Config();
                });
            }
            catch(Exception e)
            {
                // Reports the failure; Started stays true, and the remaining steps, including the
                // remote config read, are skipped.
                CoreExceptionHandler.SentryCoreB7Exception(e);
            }

            CorePerformance.Track("PrivaLix.CoreRun Initialize", false);
        }

        /// <summary>
        /// Runs the culture changes on the main thread through MainThread.InvokeOnMainThreadAsync.
        /// Success or failure is recorded in the TaskCompletionSource. Language_Selected is saved
        /// whether or not the culture could be built. An invalid name such as "xx-??" makes the
        /// CultureInfo constructor throw; that exception is rethrown from tcs.Task.Result, wrapped
        /// in an AggregateException.
        /// </summary>
        public static async Task<Boolean> Language_Change(String To_Language)
        {
            CoreLog.debug("CoreRun.Language_Change " + To_Language);

            var tcs = new System.Threading.Tasks.TaskCompletionSource<bool>();
            await MainThread.InvokeOnMainThreadAsync(() =>
            {
                try
                {
                    CoreRun.System_Culture = new CultureInfo(To_Language);
                    // The culture is set on the current thread, as the default for new threads, on
                    // LangResources and on the translator, so formatting and resource lookups all
                    // agree.
                    System.Threading.Thread.CurrentThread.CurrentCulture = CoreRun.System_Culture;
                    System.Threading.Thread.CurrentThread.CurrentUICulture = CoreRun.System_Culture;
                    CultureInfo.DefaultThreadCurrentCulture = CoreRun.System_Culture;
                    CultureInfo.CurrentCulture = CoreRun.System_Culture;
                    LangResources.Culture = CoreRun.System_Culture;
                    helper.Translator.Change_Language(To_Language);
                    tcs.TrySetResult(true);
                }
                catch (Exception ex)
                {
                    tcs.TrySetException(ex);
                }
            });

            // SaveType compares with the stored value as well; this check only skips that extra
            // work when nothing changed.
            if (CoreRun.Get<String>("Language_Selected") != To_Language)
            {
                CoreRun.Save<String>("Language_Selected", To_Language);
            }

            // If the culture could not be built, System_Culture still holds the previous culture
            // here.
            CoreLog.debug("CoreRun.Language_Change done with " + CoreRun.System_Culture.TextInfo.CultureName);

            // The awaited main-thread call has finished by this point, so the task is already
            // completed and Result does not block.
            return tcs.Task.Result;
        }

        /// <summary>
        /// Stores the device language and makes sure Language_Selected is a key of
        /// CoreConfig.Language_Possible; an empty or unknown selection is replaced by
        /// CoreConfig.Language_Fallback. Exceptions are reported, not thrown.
        /// </summary>
        public static void Check_Language(String Language_Detected)
        {
            try
            {
                CoreLog.debug("CoreRun.Check_Language " + Language_Detected);
                // A null argument throws here and ends in the catch, so Language stays at its
                // earlier value.
                CoreRun.Language = Language_Detected.ToUpper();
                if (CoreRun.Get<String>("Mobile_Device_Language") != CoreRun.Language)
                {
                    CoreRun.Save<String>("Mobile_Device_Language", CoreRun.Language);
                }

                if (CoreConfig.Language_Possible.ContainsKey(CoreRun.Get<String>("Language_Selected")) == false)
                {
                    CoreRun.Save<String>("Language_Selected", CoreConfig.Language_Fallback);
                }
            }
            catch (Exception e)
            {
                CoreExceptionHandler.SentryCoreB7Exception(e);
            }
        }

        /// <summary>
        /// Forwards to Get with no explicit default and without throwing, so it takes a single
        /// argument.
        /// </summary>
        public static T GetReflection<T>(String Cache_Key)
        {
            return CoreRun.Get<T>(Cache_Key);
        }

        /// <summary>
        /// Lookup order: memory cache, then preferences with a default, then GetDefault on failure.
        /// A cached value that cannot be converted to T is dropped and reported, and the value is
        /// then reloaded from preferences. A value read from preferences, or the default returned
        /// by that read, is cached so that later calls skip the preferences.
        /// </summary>
        public static T Get<T>(String Cache_Key, Object Cache_Default = null, Boolean Throw_Exception = false)
        {
            Object Object_Return = null;
            if (Core_Cache_Data.ContainsKey(Cache_Key))
            {
                try
                {
                    // Example: a cached Int32 5 requested as Int64 returns 5L, but a cached "abc"
                    // requested as Int32 throws FormatException and goes to the catch.
                    return (T)Convert.ChangeType(Core_Cache_Data[Cache_Key], typeof(T));
                }
                catch
                {
                    String Error_Report = "CoreRun Get " + Cache_Key + " wrong type cache " + Core_Cache_Data[Cache_Key].GetType()?.ToString()
                        + " but want " + typeof(T)?.ToString();
                    CoreLog.debug(Error_Report);
                    // Dropping the entry makes the preferences read below refill it with a value
                    // of the requested type.
                    Core_Cache_Data.Remove(Cache_Key);
                    CoreExceptionHandler.SentryException(new Exception(Error_Report), true);
                }
            }

            try
            {
                // Each cast below is an unboxing cast, so a default boxed as Int32 but requested
                // as Double throws InvalidCastException and ends in the catch.
                if (Cache_Default == null)
                {
                    Cache_Default = CoreRun.GetDefault<T>(Cache_Key);
                }

                // Only these seven types are read from preferences; for any other T, Object_Return
                // stays null.
                if (typeof(T) == typeof(Boolean))
                {
                    Object_Return = CorePreferences.Get(Cache_Key, (Boolean)Cache_Default);
                }
                else if (typeof(T) == typeof(Double))
                {
                    Object_Return = CorePreferences.Get(Cache_Key, (Double)Cache_Default);
                }
                else if (typeof(T) == typeof(Int32))
                {
                    Object_Return = CorePreferences.Get(Cache_Key, (Int32)Cache_Default);
                }
                else if (typeof(T) == typeof(Single))
                {
                    Object_Return = CorePreferences.Get(Cache_Key, (Single)Cache_Default);
                }
                else if (typeof(T) == typeof(Int64))
                {
                    Object_Return = CorePreferences.Get(Cache_Key, (Int64)Cache_Default);
                }
                else if (typeof(T) == typeof(String))
                {
                    Object_Return = CorePreferences.Get(Cache_Key, (String)Cache_Default);
                }
                else if (typeof(T) == typeof(DateTime))
                {
                    Object_Return = CorePreferences.Get(Cache_Key, (DateTime)Cache_Default);
                }

                // The key banner.png is never logged, here or in SaveType.
                if (Cache_Key != "banner.png")
                {
                    CoreLog.debug("CoreRun Get " + Cache_Key + " get new " + Object_Return.ToString());
                }

                // Caches the default too when the key was never stored, so it is not looked up
                // again.
                Core_Cache_Data[Cache_Key] = Object_Return;
            }
            catch (Exception e)
            {
                CoreLog.debug("CoreRun Get " + Cache_Key + " wrong type new " + e.Message);
                // Only callers that ask for it see the exception; the constructor's
                // Mobile_Device_ID check relies on this.
                if (Throw_Exception)
                {
                    throw e;
                }
                else
                {
                    // The default is returned without caching it, so the next call tries the
                    // preferences again.
                    return CoreRun.GetDefault<T>(Cache_Key);
                }
            }

            return (T)Convert.ChangeType(Object_Return, typeof(T));
        }

        /// <summary>
        /// An explicit Cache_Default skips the config tables. App_Cache_Default is checked after
        /// Core_Cache_Default, so it wins when both define a key. Without any config default, the
        /// type's fallback is false, 0, "" or DateTime.MinValue. A config default that cannot be
        /// converted to T, such as "abc" for Int32, makes the final ChangeType throw.
        /// </summary>
        public static T GetDefault<T>(String Cache_Key, Object Cache_Default = null)
        {
            if (Cache_Default == null)
            {
                if (PrivaLix.config.CoreConfig.Core_Cache_Default.ContainsKey(Cache_Key))
                {
                    Cache_Default = PrivaLix.config.CoreConfig.Core_Cache_Default[Cache_Key];
                }

                if (PrivaLix.config.CoreConfig.App_Cache_Default.ContainsKey(Cache_Key))
                {
                    Cache_Default = PrivaLix.config.CoreConfig.App_Cache_Default[Cache_Key];
                }
            }

            if (typeof(T) == typeof(Boolean))
            {
                if (Cache_Default == null)
                {
                    Cache_Default = (Boolean)false;
                }
            }
            else if (typeof(T) == typeof(Double))
            {
                if (Cache_Default == null)
                {
                    Cache_Default = (Double)0;
                }
            }
            else if (typeof(T) == typeof(Int32))
            {
                if (Cache_Default == null)
                {
                    Cache_Default = (Int32)0;
                }
            }
            else if (typeof(T) == typeof(Single))
            {
                if (Cache_Default == null)
                {
                    Cache_Default = (Single)0;
                }
            }
            else if (typeof(T) == typeof(Int64))
            {
                if (Cache_Default == null)
                {
                    Cache_Default = (Int64)0;
                }
            }
            else if (typeof(T) == typeof(String))
            {
                if (Cache_Default == null)
                {
                    Cache_Default = (String)"";
                }
            }
            else if (typeof(T) == typeof(DateTime))
            {
                if (Cache_Default == null)
                {
                    Cache_Default = (DateTime)DateTime.MinValue;
                }
            }

            return (T)Convert.ChangeType(Cache_Default, typeof(T));
        }

        /// <summary>
        /// Reads straight from the preferences, so values held only in the memory cache are not
        /// included.
        /// </summary>
        public static Dictionary<string, object> GetAll()
        {
            return CorePreferences.GetAll();
        }

        /// <summary>
        /// T only chooses the branch in SaveType; the object must be boxed as exactly that type, so
        /// Save&lt;Int32&gt; with a boxed Int64 throws InvalidCastException.
        /// </summary>
        public static void Save<T>(String Cache_Key, Object Cache_Object)
        {
            CoreRun.SaveType(Cache_Key, Cache_Object, typeof(T));
        }

        /// <summary>
        /// Compares the new value with the current one through Get, which also fills the cache.
        /// Preferences are written only on a real change, while the memory cache is always updated.
        /// Cache_Object must not be null, because its ToString is called first. A change also
        /// stamps "_Last_ED_DT" and can start a user data sync.
        /// </summary>
        public static void SaveType(String Cache_Key, Object Cache_Object, Type T, Boolean User_Sync_Change = true)
        {
            Boolean Need_Change = false;

            if (Cache_Key != "banner.png")
            {
                CoreLog.debug("CoreRun SaveType " + Cache_Key + " " + Cache_Object.ToString() + " T " + T?.ToString());
            }

            // "REMOVE_IT_NOW" is a sentinel for deletion. It acts only when the key is in the
            // memory cache or in preferences. Otherwise nothing is removed and nothing is stored.
            if (Cache_Object.ToString() == "REMOVE_IT_NOW")
            {
                if (Core_Cache_Data.ContainsKey(Cache_Key) || CorePreferences.ContainsKey(Cache_Key))
                {
                    Core_Cache_Data.Remove(Cache_Key);
                    CorePreferences.Remove(Cache_Key);
                    CorePreferences.Remove(Cache_Key + "_Last_ED_DT");
                    return;
                }
            }
            else
            {
                // For a type outside these seven nothing is written to preferences and Need_Change
                // stays false, yet the value still lands in the memory cache below.
                if (T == typeof(Boolean))
                {
                    if (CoreRun.Get<Boolean>(Cache_Key) != (Boolean)Cache_Object)
                    {
                        CorePreferences.Set(Cache_Key, (Boolean)Cache_Object);
                        Need_Change = true;
                    }
                }
                else if (T == typeof(Double))
                {
                    if (CoreRun.Get<Double>(Cache_Key) != (Double)Cache_Object)
                    {
                        CorePreferences.Set(Cache_Key, (Double)Cache_Object);
                        Need_Change = true;
                    }
                }
                else if (T == typeof(Int32))
                {
                    if (CoreRun.Get<Int32>(Cache_Key) != (Int32)Cache_Object)
                    {
                        CorePreferences.Set(Cache_Key, (Int32)Cache_Object);
                        Need_Change = true;
                    }
                }
                else if (T == typeof(Single))
                {
                    if (CoreRun.Get<Single>(Cache_Key) != (Single)Cache_Object)
                    {
                        CorePreferences.Set(Cache_Key, (Single)Cache_Object);
                        Need_Change = true;
                    }
                }
                else if (T == typeof(Int64))
                {
                    if (CoreRun.Get<Int64>(Cache_Key) != (Int64)Cache_Object)
                    {
                        CorePreferences.Set(Cache_Key, (Int64)Cache_Object);
                        Need_Change = true;
                    }
                }
                else if (T == typeof(String))
                {
                    if (CoreRun.Get<String>(Cache_Key) != (String)Cache_Object)
                    {
                        CorePreferences.Set(Cache_Key, (String)Cache_Object);
                        Need_Change = true;
                    }
                }
                else if (T == typeof(DateTime))
                {
                    if (CoreRun.Get<DateTime>(Cache_Key) != (DateTime)Cache_Object)
                    {
                        CorePreferences.Set(Cache_Key, (DateTime)Cache_Object);
                        Need_Change = true;
                    }
                }

                Core_Cache_Data[Cache_Key] = Cache_Object;

                if (Need_Change)
                {
                    // The stamp copies the stored User_Last_Sync_DateTime at the moment of change,
                    // not the current time.
                    CoreRun.Save_Sync_DateTime(Cache_Key);

                    // A sync starts only when the stored User_ID is positive, the caller did not
                    // pass false, and the key is listed in
                    // CoreUserConfig.User_App_Cache_Sync_Possible.
                    if (CoreRun.Get<Int32>("User_ID") > 0)
                    {
                        if (User_Sync_Change)
                        {
                            if (CoreUserConfig.User_App_Cache_Sync_Possible.ContainsKey(Cache_Key))
                            {
                                // Fire-and-forget: each changed syncable key starts its own sync
                                // on the thread pool.
                                Task.Run(async () =>
                                {
                                    DependencyService.Get<PrivaLix.interfaces.IUser_Manager>().Sync_User_Data(true);
                                });
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the REMOVE_IT_NOW path in SaveType, this leaves the memory entry and the
        /// "_Last_ED_DT" key untouched, so Get can still return the old value until the memory
        /// cache is cleared.
        /// </summary>
        public static void Remove(String Cache_Key)
        {
            CorePreferences.Remove(Cache_Key);
        }

        /// <summary>
        /// Empties only the memory layer; the next Get of each key reloads it from preferences.
        /// </summary>
        internal static void Clear_All_Cache()
        {
            Core_Cache_Data.Clear();
        }

        /// <summary>
        /// Writes both layers directly instead of going through SaveType, which would call this
        /// method again for the stamp key.
        /// </summary>
        private static void Save_Sync_DateTime(String Cache_Key)
        {
            Core_Cache_Data[Cache_Key + "_Last_ED_DT"] = CoreRun.Get<DateTime>("User_Last_Sync_DateTime");
            CorePreferences.Set(Cache_Key + "_Last_ED_DT", CoreRun.Get<DateTime>("User_Last_Sync_DateTime"));

        }

        /// <summary>
        /// Returns false when the stored Cache_Version is below CoreConfig.Cache_Version_Now or
        /// App_Version_Now is missing; both checks run so each cause is logged. If an exception
        /// occurs, it is reported and the status found so far is returned.
        /// </summary>
        public static Boolean Validate_Cache()
        {
            CorePerformance.Track("PrivaLix.CoreRun Validate_Cache", true);

            Boolean Validate_Status = true;

            try
            {
                if (CoreRun.Get<Int32>("Cache_Version") < CoreConfig.Cache_Version_Now)
                {
                    CoreLog.debug("CoreRun Validate_Cache fail because of Cache_Version to low");
                    Validate_Status = false;
                }

                if (CorePreferences.ContainsKey("App_Version_Now") == false)
                {
                    CoreLog.debug("CoreRun Validate_Cache fail because of App_Version_Now");
                    Validate_Status = false;
                }

                CoreLog.debug("CoreRun Validate_Cache " + Validate_Status.ToString());
            }
            catch (Exception e)
            {
                CoreExceptionHandler.SentryCoreB7Exception(e);
            }

            CorePerformance.Track("PrivaLix.CoreRun Validate_Cache", false);
            return Validate_Status;
        }

        /// <summary>
        /// Repair mode: Cache_Version is raised to the current one; otherwise only keys absent
        /// from preferences are written, App defaults first, then Core defaults. Values already
        /// stored survive.
        /// </summary>
        private static void Wipe_Cache_Factory_Setting()
        {
            CorePerformance.Track("PrivaLix.CoreRun Wipe_Cache_Factory_Setting", true);
            try
            {

                // Raises the stored version when it is missing or lower; a higher stored version
                // is left alone.
                if (!CorePreferences.ContainsKey("Cache_Version") || CoreRun.Get<Int32>("Cache_Version") < CoreConfig.Cache_Version_Now)
                {
                    CoreRun.Save<Int32>("Cache_Version", CoreConfig.Cache_Version_Now);
                }

                if (!CorePreferences.ContainsKey("App_Version_Now"))
                {
                    CoreRun.Save<Int32>("App_Version_Now", CoreConfig.APP_Version);
                }

                foreach (KeyValuePair<String, Object> App_Cache_Def in CoreConfig.App_Cache_Default)
                {
                    String Cache_Key = App_Cache_Def.Key;
                    // The runtime type of the default value chooses the SaveType branch, so a
                    // default boxed as Int64 is stored as Int64.
                    Type Default_Type = App_Cache_Def.Value.GetType();
                    // Only the preferences are checked, so a key present only in the memory cache
                    // still receives its default.
                    if (!CorePreferences.ContainsKey(Cache_Key))
                    {
                        CoreRun.SaveType(Cache_Key, App_Cache_Def.Value, Default_Type);
                    }
                }

                foreach (KeyValuePair<String, Object> Core_Cache_Def in CoreConfig.Core_Cache_Default)
                {
                    String Cache_Key = Core_Cache_Def.Key;
                    Type Default_Type = Core_Cache_Def.Value.GetType();
                    if (!CorePreferences.ContainsKey(Cache_Key))
                    {
                        CoreRun.SaveType(Cache_Key, Core_Cache_Def.Value, Default_Type);
                    }
                }
            }
            catch (Exception e)
            {
                CoreExceptionHandler.SentryCoreB7Exception(e);
            }
            CorePerformance.Track("PrivaLix.CoreRun Wipe_Cache_Factory_Setting", false);
        }

        /// <summary>
        /// Overwrites every key from both default tables, whatever is stored, except
        /// Ads_Allowed_Show. App defaults are written first and Core defaults second, so for a key
        /// in both tables the Core value is what remains. Passing false suppresses user data syncs,
        /// but changed keys still get their "_Last_ED_DT" stamp. Keys missing from both tables are
        /// not touched.
        /// </summary>
        internal static void Wipe_Cache_To_Factory_Setting()
        {
            CorePerformance.Track("PrivaLix.CoreRun Wipe_Cache_To_Factory_Setting", true);
            try
            {
                CoreRun.Save<Int32>("Cache_Version", CoreConfig.Cache_Version_Now);

                foreach (KeyValuePair<String, Object> App_Cache_Def in CoreConfig.App_Cache_Default)
                {
                    String Cache_Key = App_Cache_Def.Key;
                    // Ads_Allowed_Show keeps its current value through the reset.
                    if (Cache_Key != "Ads_Allowed_Show")
                    {
                        Type Default_Type = App_Cache_Def.Value.GetType();
                        CoreRun.SaveType(Cache_Key, App_Cache_Def.Value, Default_Type, false);
                    }
                }

                foreach (KeyValuePair<String, Object> Core_Cache_Def in CoreConfig.Core_Cache_Default)
                {
                    String Cache_Key = Core_Cache_Def.Key;
                    Type Default_Type = Core_Cache_Def.Value.GetType();
                    CoreRun.SaveType(Cache_Key, Core_Cache_Def.Value, Default_Type, false);

                }
            }
            catch (Exception e)
            {
                CoreExceptionHandler.SentryCoreB7Exception(e);
            }
            CorePerformance.Track("PrivaLix.CoreRun Wipe_Cache_To_Factory_Setting", false);
        }



        /// <summary>
        /// Returns at once; counting happens on the thread pool, and its errors are reported there
        /// rather than thrown to the caller.
        /// </summary>
        public static void Call_Stats(String Stat_Field)
        {
            Task.Run(async () =>
            {
                Call_Stats_Async(Stat_Field);
            });
        }

        /// <summary>
        /// Keeps one stat_sync row per field and local US-formatted date and adds one to its count;
        /// three New_App_Start calls on one day leave a single row with count 3. An empty field is
        /// ignored. While the database is not ready, the event is buffered with its own date and
        /// counted later by CoreDB_Check.
        /// </summary>
        private static void Call_Stats_Async(String Stat_Field)
        {
            try
            {
                CoreLog.debug("PrivaLix.CoreRun Call_Stats " + Stat_Field);

                if (Stat_Field != "")
                {
                    String Stat_Sync_Date_US = CoreClock.getDateUS(CoreClock.DateTimeNow(CoreClock.Clock_Format_Local), CoreClock.Clock_Format_Local);

                    if (CoreDB.CoreDB_Property.DB_Is_Perfect)
                    {
                        // The row is created with count 0 first, so the update below works the
                        // same for the first and later events.
                        if (CoreDB.Query<db.table_stat_sync>("select * from stat_sync where Stat_Sync_Field=? and Stat_Sync_Date_US=? limit 1", Stat_Field, Stat_Sync_Date_US).Count == 0)
                        {
                            CoreDB.Insert(new db.table_stat_sync
                            {
                                Stat_Sync_Field = Stat_Field,
                                Stat_Sync_Date_US = Stat_Sync_Date_US,
                                Stat_Sync_Count = 0
                            });
                        }
                        CoreDB.Execute("update stat_sync set Stat_Sync_Count=Stat_Sync_Count+1 where Stat_Sync_Date_US=? and Stat_Sync_Field=?",
                            Stat_Sync_Date_US, Stat_Field);
                    }
                    else
                    {
                        // Each buffered entry is a one-pair dictionary mapping date to field, so
                        // the day of the event is kept even if the flush happens later.
                        Stat_Sync_Temp.Add(new Dictionary<string, string> {
                        { Stat_Sync_Date_US, Stat_Field }
                        });
                        CoreDB_Check();
                    }
                }
            }
            catch (Exception e)
            {
                CoreExceptionHandler.SentryCoreB7Exception(e);
            }
        }

        /// <summary>
        /// When the database is ready, stops listening for property changes, replays every buffered
        /// event with the same insert-then-increment steps as Call_Stats_Async and empties the
        /// buffer. Otherwise it subscribes to CoreDB_Property.PropertyChanged so that the check
        /// runs again on the next change.
        /// </summary>
        private static void CoreDB_Check()
        {
            try
            {
                CoreLog.debug("PrivaLix.CoreRun CoreDB_Check");

                if (CoreDB.CoreDB_Property.DB_Is_Perfect)
                {
                    // Removing a handler that was never added does nothing, so this is harmless on
                    // the first ready check.
                    CoreDB.CoreDB_Property.PropertyChanged -= CoreDB_PropertyChanged;
                    CoreLog.debug("PrivaLix.CoreRun CoreDB_Check DB_Is_Perfect is true");
                    if (Stat_Sync_Temp.Count > 0)
                    {
                        foreach (Dictionary<String, String> Stat in Stat_Sync_Temp)
                        {
                            foreach (KeyValuePair<String, String> One_Stat in Stat)
                            {
                                String Stat_Sync_Date_US = One_Stat.Key;
                                String Stat_Field = One_Stat.Value;

                                if (CoreDB.Query<db.table_stat_sync>("select * from stat_sync where Stat_Sync_Field=? and Stat_Sync_Date_US=? limit 1", Stat_Field, Stat_Sync_Date_US).Count == 0)
                                {
                                    CoreDB.Insert(new db.table_stat_sync
                                    {
                                        Stat_Sync_Field = Stat_Field,
                                        Stat_Sync_Date_US = Stat_Sync_Date_US,
                                        Stat_Sync_Count = 0
                                    });
                                }

                                CoreDB.Execute("update stat_sync set Stat_Sync_Count=Stat_Sync_Count+1 where Stat_Sync_Date_US=? and Stat_Sync_Field=?",
                                    Stat_Sync_Date_US, Stat_Field);
                            }
                        }

                        // Clearing only after the whole loop prevents any buffered event from
                        // being counted twice within one flush.
                        Stat_Sync_Temp.Clear();
                    }
                }
                else
                {
                    CoreLog.debug("PrivaLix.CoreRun CoreDB_Check DB_Is_Perfect is false");
                    CoreDB.CoreDB_Property.PropertyChanged += CoreDB_PropertyChanged;
                }
            }
            catch (Exception e)
            {
                CoreExceptionHandler.SentryCoreB7Exception(e);
            }
        }

        /// <summary>
        /// Reacts only to DB_Is_Perfect changes and reruns CoreDB_Check, which flushes the buffer
        /// once the flag is true.
        /// </summary>
        private static void CoreDB_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                CoreLog.debug("PrivaLix.CoreRun PropertyChanged " + e.PropertyName);
                if (e.PropertyName == "DB_Is_Perfect")
                {
                    CoreDB_Check();
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
        }

        /// <summary>
        /// Starts as the fallback language when the type is first used; Language_Change replaces
        /// it.
        /// </summary>
        public static System.Globalization.CultureInfo System_Culture = new System.Globalization.CultureInfo(PrivaLix.config.CoreConfig.Language_Fallback);

        public static List<viewmodel.viewmodelApp_Recommendation_List> App_Recommendation_List { get; set; }
    }
}
