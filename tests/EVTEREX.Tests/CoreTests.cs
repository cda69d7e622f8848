/*
 * Tests PrivaLix's core services. Each test that touches stored state first points
 * FileSystem.AppDataDirectory at a new empty temp folder and clears CoreRun's cache, so no value
 * from an earlier test is read. The tests swap static configuration (setting defaults, database
 * settings, the project's text table, the API URL) and put it back in finally blocks, because
 * every class in the "Forms" collection shares these statics. The clock test reads no stored state
 * and needs no folder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Resources;
using PrivaLix;
using PrivaLix.config;
using PrivaLix.db;
using PrivaLix.helper;
using Xamarin.Essentials;
using Xunit;

namespace EVTEREX.Tests
{
    /// <summary>
    /// PrivaLix's core services: settings store, database, clock, translations. They share static
    /// state, so they run in the serial "Forms" collection, each on a fresh data folder.
    /// </summary>
    [Collection("Forms")]
    public class CoreTests
    {
        /// <summary>
        /// A GUID-named folder is empty on every call.
        /// </summary>
        private static string New_Data_Folder()
        {
            string Folder = Path.Combine(Path.GetTempPath(), "evterex-core-" + Guid.NewGuid().ToString("N"));
            FileSystem.AppDataDirectory = Folder;
            // Setting the path alone is not enough: clearing the cache drops values already read
            // from the previous folder.
            CoreRun.Clear_All_Cache();
            return Folder;
        }

        [Fact]
        public void Settings_answer_defaults_save_notify_once_and_survive_a_restart()
        {
            string Folder = New_Data_Folder();
            // Kept here so the finally block can put the app's defaults back. The two defaults
            // below are what Get answers before anything is saved.
            var App_Defaults = CoreConfig.App_Cache_Default;
            CoreConfig.App_Cache_Default = new Dictionary<string, object>
            {
                { "Notification_Hour_Child_Benefit", "10:00" },
                { "Notification_Child_Benefit", true },
            };
            var Changed = new List<string>();
            PropertyChangedEventHandler Handler = (s, e) => Changed.Add(e.PropertyName);
            // Records every property name the settings view model raises, so the assertion below
            // can count notifications.
            CoreViewmodel.CoreRun_Instance.PropertyChanged += Handler;
            try
            {
                Assert.Equal("10:00", CoreRun.Get<string>("Notification_Hour_Child_Benefit"));
                Assert.True(CoreRun.Get<bool>("Notification_Child_Benefit"));

                CoreViewmodel.CoreRun_Instance.App_Cache_Data_Notification_Child_Benefit = false;
                // The second assignment has the same value, and the assertion expects exactly one
                // notification, so an unchanged value must raise none.
                CoreViewmodel.CoreRun_Instance.App_Cache_Data_Notification_Child_Benefit = false;
                Assert.Equal(new[] { "Notification_Child_Benefit" }, Changed);

                // A new start: nothing in memory, the store is read again from the data folder.
                New_Data_Folder();
                // Switching to another folder and back, then clearing the cache, forces the value
                // to come from the files in Folder. The false above must therefore have been
                // written there, not only kept in memory.
                FileSystem.AppDataDirectory = Folder;
                CoreRun.Clear_All_Cache();
                Assert.False(CoreRun.Get<bool>("Notification_Child_Benefit"));
            }
            finally
            {
                // Restored even when an assertion fails, so later tests do not see these defaults
                // or get this handler's calls.
                CoreViewmodel.CoreRun_Instance.PropertyChanged -= Handler;
                CoreConfig.App_Cache_Default = App_Defaults;
                CoreRun.Clear_All_Cache();
            }
        }

        [Fact]
        public void Database_creates_its_tables_and_answers_a_parameterised_query()
        {
            New_Data_Folder();
            // The four database settings are kept as one tuple. They are replaced with a test file
            // name, a synchronous connection and no app tables. They are put back right after
            // Initialize, even if it throws.
            var (Name, In_Task, Tables, Prefilled) = (CoreDB.DB_Name, CoreDB.DB_Connection_Run_In_Task, CoreDB.App_Databases, CoreDB.App_Databases_Prefilled);
            (CoreDB.DB_Name, CoreDB.DB_Connection_Run_In_Task, CoreDB.App_Databases, CoreDB.App_Databases_Prefilled) = ("core_test.db3", false, new Dictionary<string, Type>(), new List<string>());
            try
            {
                CoreDB.Initialize();
            }
            finally
            {
                (CoreDB.DB_Name, CoreDB.DB_Connection_Run_In_Task, CoreDB.App_Databases, CoreDB.App_Databases_Prefilled) = (Name, In_Task, Tables, Prefilled);
            }

            Assert.True(CoreDB.CoreDB_Property.DB_Is_Perfect);
            // notification_list and picture_list must exist even though no app tables were given.
            Assert.True(CoreDB.TableExists("notification_list") && CoreDB.TableExists("picture_list"));
            CoreDB.Insert(new table_stat_sync { Stat_Sync_Field = "New_App_Start", Stat_Sync_Date_US = "2024-02-28", Stat_Sync_Count = 1 });
            CoreDB.Insert(new table_stat_sync { Stat_Sync_Field = "New_App_Start", Stat_Sync_Date_US = "2024-02-29", Stat_Sync_Count = 4 });
            // Only the 2024-02-29 row matches, so its count goes from 4 to 5 and the 2024-02-28
            // row keeps 1.
            CoreDB.Execute("update stat_sync set Stat_Sync_Count=Stat_Sync_Count+1 where Stat_Sync_Date_US=? and Stat_Sync_Field=?", "2024-02-29", "New_App_Start");

            var Rows = CoreDB.Query<table_stat_sync>("select * from stat_sync where Stat_Sync_Field=? and Stat_Sync_Date_US=?", "New_App_Start", "2024-02-29");
            Assert.Equal(5, Assert.Single(Rows).Stat_Sync_Count);
        }

        [Fact]
        public void Clock_counts_days_over_a_leap_day_and_ages_from_the_birthday_on()
        {
            // 2024 is a leap year, so the span from 28 February to 1 March takes in 29 February
            // and counts 2 days. In 2023 it counts 1.
            Assert.Equal(2, CoreClock.getDaysDiffs(new DateTime(2024, 2, 28), new DateTime(2024, 3, 1), CoreClock.Clock_Format_Local));
            Assert.Equal(1, CoreClock.getDaysDiffs(new DateTime(2023, 2, 28), new DateTime(2023, 3, 1), CoreClock.Clock_Format_Local));
            Assert.True(CoreClock.checkMonthsDiffs(DateTime.Now.AddMonths(-3), CoreClock.Clock_Format_Local, 3));
            Assert.False(CoreClock.checkMonthsDiffs(DateTime.Now.AddMonths(3), CoreClock.Clock_Format_Local, 3));

            DateTime Today = DateTime.Today;
            Assert.Equal(30, CoreClock.getAge(Today.AddYears(-30), CoreClock.Clock_Format_Local));
            // The 30th birthday is tomorrow, so the age is still 29.
            Assert.Equal(29, CoreClock.getAge(Today.AddDays(1).AddYears(-30), CoreClock.Clock_Format_Local));

            // Born on 29 February 2000: a year older on 29 February in a leap year, else on 1 March.
            var Birthday_This_Year = DateTime.IsLeapYear(Today.Year) ? new DateTime(Today.Year, 2, 29) : new DateTime(Today.Year, 3, 1);
            // In a non-leap year, any day before 1 March gives Year - 2000 - 1. From 1 March on it
            // gives Year - 2000.
            int Expected = Today.Year - 2000 - (Today < Birthday_This_Year ? 1 : 0);
            Assert.Equal(Expected, CoreClock.getAge(new DateTime(2000, 2, 29), CoreClock.Clock_Format_Local));
        }

        /// <summary>
        /// The app's own text table, as EVTEREX's AppResources would be.
        /// </summary>
        private class Project_Table : ResourceManager
        {
            public override string GetString(string name, CultureInfo culture)
            {
                // Null for every other key makes the translator go on to the library's own table.
                return name == "App_Name" ? "Kindergeld" : null;
            }
        }

        [Fact]
        public void Translator_asks_the_app_then_the_library_then_gives_the_key_and_follows_the_language()
        {
            New_Data_Folder();
            CultureInfo Culture = CultureInfo.DefaultThreadCurrentCulture, UI_Culture = CultureInfo.DefaultThreadCurrentUICulture;
            // Nothing listens on port 9, so asking the server for an unknown key gets no answer.
            CoreConfig.API_URL = "http://127.0.0.1:9/";
            CoreConfig.ResourceManagerProject = new Lazy<ResourceManager>(() => new Project_Table());
            try
            {
                // Waiting makes sure the new language is in force before the lookups below.
                CoreRun.Language_Change("en").Wait();
                Assert.Equal("Kindergeld", Translator.Instance["App_Name"]);
                Assert.Equal("Not connected", Translator.Instance["Not_Connected"]);
                // Found nowhere, and the server (nothing listens there) gives no answer.
                Assert.Equal("No_Such_Text", Translator.Instance["No_Such_Text"]);

                CoreRun.Language_Change("de").Wait();
                Assert.Equal("Keine Verbindung", Translator.Instance["Not_Connected"]);
            }
            finally
            {
                CoreConfig.ResourceManagerProject = null;
                CoreConfig.API_URL = "";
                CoreRun.Language_Change("en").Wait();
                // CurrentCulture is set per thread, so it is restored on the main thread. Null
                // falls back to the invariant culture because the property cannot be set to null.
                MainThread.InvokeOnMainThreadAsync(() => { CultureInfo.CurrentCulture = Culture ?? CultureInfo.InvariantCulture; CultureInfo.CurrentUICulture = UI_Culture ?? CultureInfo.InvariantCulture; }).Wait();
                CultureInfo.DefaultThreadCurrentCulture = Culture;
                CultureInfo.DefaultThreadCurrentUICulture = UI_Culture;
            }
        }
    }
}
