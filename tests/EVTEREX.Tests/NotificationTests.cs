/*
 * Each fact starts from New_Phone, which gives the app a new data folder, reset settings and
 * database, and an empty plugin tray. The fact then drives one notification path: resyncing a
 * reminder type, receiving a push data message, tapping a reminder, or registering the device. It
 * checks the results in both the notification_list table and NotificationCenter's tray, and
 * Row_IDs and Tray_IDs return sorted ID lists so the two can be compared with Assert.Equal. After
 * a resync, an empty FormsFixture.OnMainThread call lets the work posted to the main thread run
 * before anything is asserted.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using EVTEREX.evnetixmodel;
using EVTEREX.ic_db;
using EVTEREX.ic_viewmodel;
using Plugin.FirebasePushNotification;
using Plugin.LocalNotification;
using PrivaLix;
using PrivaLix.config;
using PrivaLix.db;
using PrivaLix.manager;
using Xamarin.Essentials;
using Xunit;

namespace EVTEREX.Tests
{
    /// <summary>
    /// PrivaLix's notifications with EVTEREX's reminder types: local reminders per type, push data
    /// messages and their filter, the tap on a reminder, the device's registration.
    /// </summary>
    [Collection("Forms")]
    public class NotificationTests
    {
        /// <summary>
        /// The reset runs through FormsFixture.OnMainThread because it touches Forms' shared state,
        /// and a new GUID folder per call means no settings or database rows carry over from the
        /// previous test.
        /// </summary>
        private static void New_Phone()
        {
            FormsFixture.OnMainThread(() =>
            {
                FileSystem.AppDataDirectory = Path.Combine(Path.GetTempPath(), "evterex-notification-" + Guid.NewGuid().ToString("N"));
                // Clearing the flag lets OverwriteMaster apply the master config again, and
                // API_URL is set after it so this value is the one that stays.
                CoreConfig.Config_Is_Overwriten = false;
                Config.OverwriteMaster();
                CoreConfig.API_URL = "http://127.0.0.1:9/";
                // The cache is cleared before the saves below, so the list versions and sync times
                // written next are the ones the app reads.
                CoreRun.Clear_All_Cache();
                // Reminders up to date, so the start's own check (CoreNotification_Center.Check)
                // leaves them alone while a test runs.
                CoreRun.Save<int>("Core_Notification_List_Version", CorePushConfig.Core_Notification_List_Version_Now);
                CoreRun.Save<int>("App_Notification_List_Version", CorePushConfig.App_Notification_List_Version_Now);
                foreach (string Type in CorePushConfig.Notification_Type_Possible_List)
                {
                    // Every possible type gets a last-sync time of now in UTC, which together with
                    // the current list versions marks all reminders as just synced.
                    CoreRun.Save<DateTime>("Notification_" + Type + "_Last_Sync_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC));
                }
                // The database is initialized only after AppDataDirectory points at the new
                // folder.
                CoreDB.Initialize();
            });
            // NotificationCenter.Current is shared by every test, so the tray is emptied here
            // outside the main-thread block.
            NotificationCenter.Current.CancelAll();
        }

        /// <summary>
        /// IDs of one type's rows in notification_list, sorted ascending so lists from two runs or
        /// from the tray compare by value.
        /// </summary>
        private static List<int> Row_IDs(string Type)
        {
            return CoreDB.Query<table_notification_list>("select * from notification_list where Notification_List_Type=?", Type)
                .Select(Row => Row.Notification_List_ID).OrderBy(ID => ID).ToList();
        }

        private static List<int> Tray_IDs()
        {
            // The tray's notification IDs, sorted like Row_IDs so Assert.Equal can set them side
            // by side.
            return NotificationCenter.Current.Tray.Select(Entry => Entry.Request.NotificationId).OrderBy(ID => ID).ToList();
        }

        [Fact]
        public void Resync_of_a_type_replaces_its_reminders_and_rows_and_keeps_the_other_types()
        {
            New_Phone();
            DateTime Today = DateTime.Today;
            // End number 3 has two pay dates, in 10 days and in a month and 10 days, while the
            // date for number 4 must be ignored, so a resync makes exactly two Child_Benefit rows.
            CoreRun.Save<string>("Child_Benefit_End_Number", "3");
            CoreDB.Insert(new table_pay_date_list { Pay_Date = Today.AddDays(10).ToString("yyyy-MM-dd"), Child_Pay_Number = 3 });
            CoreDB.Insert(new table_pay_date_list { Pay_Date = Today.AddMonths(1).AddDays(10).ToString("yyyy-MM-dd"), Child_Pay_Number = 3 });
            CoreDB.Insert(new table_pay_date_list { Pay_Date = Today.AddDays(11).ToString("yyyy-MM-dd"), Child_Pay_Number = 4 });
            // A reminder of the unrelated type Test, three days ahead, which neither resync may
            // touch.
            CoreNotification_Center.Notification_Show("", "Other", "another type", "Test", Today.AddDays(3), false, "");

            // As the app does: from a worker thread, the plugin's cancels posted to the main thread.
            CoreNotification_Manager.Resync_Type_Notification("Child_Benefit");
            // The empty action runs after whatever the resync posted to the main thread, so the
            // cancels are done before the rows are read.
            FormsFixture.OnMainThread(() => { });
            List<int> First = Row_IDs("Child_Benefit");
            CoreNotification_Manager.Resync_Type_Notification("Child_Benefit");
            FormsFixture.OnMainThread(() => { });
            List<int> Second = Row_IDs("Child_Benefit");

            Assert.Equal(2, First.Count);
            Assert.Equal(2, Second.Count);
            // Two rows after each resync with no shared IDs shows that the old rows were deleted
            // and new ones inserted, not kept.
            Assert.Empty(First.Intersect(Second));
            List<int> Other = Row_IDs("Test");
            Assert.Single(Other);
            // The tray holds exactly the second resync's reminders plus the Test one, none from
            // the first resync.
            Assert.Equal(Second.Concat(Other).OrderBy(ID => ID), Tray_IDs());
            // With no reminder time set, the Child_Benefit reminders are scheduled at hour 10.
            Assert.All(NotificationCenter.Current.Tray.Where(Entry => Second.Contains(Entry.Request.NotificationId)),
                Entry => Assert.Equal(10, Entry.Notify_Time.Hour));
        }

        [Fact]
        public void A_time_set_in_any_language_and_a_supplement_date_from_its_local_day_on_are_scheduled()
        {
            New_Phone();
            CoreRun.Save<string>("Child_Benefit_End_Number", "3");
            CoreDB.Insert(new table_pay_date_list { Pay_Date = DateTime.Today.AddDays(10).ToString("yyyy-MM-dd"), Child_Pay_Number = 3 });
            // Set on the settings page while the app speaks suomi, whose time separator is a dot.
            FormsFixture.OnMainThread(() =>
            {
                CultureInfo Culture = CultureInfo.CurrentCulture;
                // The setter runs under fi-FI, and the assert below reads the value back under the
                // restored culture, so 07:45 has to survive the change of time separator.
                CultureInfo.CurrentCulture = new CultureInfo("fi-FI");
                try { CoreViewmodel.CoreRun_Instance.App_Cache_Data_Notification_Hour_Child_Benefit = new TimeSpan(7, 45, 0); }
                finally { CultureInfo.CurrentCulture = Culture; }
            });
            Assert.Equal(new TimeSpan(7, 45, 0), CoreViewmodel.CoreRun_Instance.App_Cache_Data_Notification_Hour_Child_Benefit);
            CoreNotification_Manager.Resync_Type_Notification("Child_Benefit");
            FormsFixture.OnMainThread(() => { });
            // The one scheduled reminder uses the chosen time, not the default hour.
            Assert.Equal(new TimeSpan(7, 45, 0), Assert.Single(NotificationCenter.Current.Tray).Notify_Time.TimeOfDay);

            // A zone whose day differs from UTC's: west of it before noon UTC, east after.
            string Zone = Environment.GetEnvironmentVariable("TZ");
            // Etc/GMT+12 is UTC−12 and Etc/GMT-14 is UTC+14. At 09:00 UTC the local clock shows
            // 21:00 the day before, and at 15:00 UTC it shows 05:00 the next day, so the local day
            // always differs from UTC's.
            Environment.SetEnvironmentVariable("TZ", DateTime.UtcNow.Hour < 12 ? "Etc/GMT+12" : "Etc/GMT-14");
            // Without clearing the cache, TimeZoneInfo.Local keeps the zone read before TZ
            // changed.
            TimeZoneInfo.ClearCachedData();
            try
            {
                // Ben's supplement date is today and Mia's is tomorrow, both taken in the changed
                // zone. The assertions below expect only Mia's to be scheduled.
                Pagemodel_Holder.Pagemodel_Global_Instance.Child_List_OC = new ObservableCollection<viewmodelChild_List_Row>
                {
                    new viewmodelChild_List_Row(new table_child_list { Child_ID = 1, Child_Name = "Ben", Child_Birth_Date = DateTime.Today.AddYears(-5), Child_Supplement_Valid_Remember_DateTime = DateTime.Today }),
                    new viewmodelChild_List_Row(new table_child_list { Child_ID = 2, Child_Name = "Mia", Child_Birth_Date = DateTime.Today.AddYears(-5), Child_Supplement_Valid_Remember_DateTime = DateTime.Today.AddDays(1) }),
                };
                CoreNotification_Manager.Resync_Type_Notification("KGZAlarm");
                FormsFixture.OnMainThread(() => { });
            }
            finally
            {
                // TZ and the zone cache are restored even if the resync throws, so later tests see
                // the machine's zone.
                Environment.SetEnvironmentVariable("TZ", Zone);
                TimeZoneInfo.ClearCachedData();
            }
            int Supplement_ID = Assert.Single(Row_IDs("KGZAlarm"));
            Assert.Contains("Mia", NotificationCenter.Current.Tray.Single(Entry => Entry.Request.NotificationId == Supplement_ID).Request.Description);
        }

        /// <summary>
        /// Builds a Firebase data message whose JSON has title News, a message of "Action Lang",
        /// and a payload with Action, Lang, a Link and the ANA array given as raw JSON. It is
        /// handed straight to Received, as the plugin's data event would hand it.
        /// </summary>
        private static void Push(string Action, string Lang, string Blocked_Versions)
        {
            string Data = "{\"title\":\"News\",\"message\":\"" + Action + " " + Lang + "\",\"payload\":{\"Action\":\"" + Action
                + "\",\"Lang\":\"" + Lang + "\",\"Link\":\"https://example.org/news\",\"ANA\":" + Blocked_Versions + "}}";
            CoreNotification_Received.Received(new FirebasePushNotificationDataEventArgs(new Dictionary<string, object> { { "data", Data } }));
        }

        [Fact]
        public void Push_for_another_language_or_a_blocked_version_shows_nothing_a_valid_one_lands_in_the_tray()
        {
            New_Phone();
            CoreRun.Save<string>("Language_Selected", "de");
            // A one-element JSON array holding the lowercased operating system string followed by
            // the app version, the entry that matches this app.
            string This_Version = "[\"" + CoreConfig.Operation_System_String.ToLower() + CoreConfig.APP_Version + "\"]";

            // With de selected, an en message shows nothing, and a de message whose ANA lists this
            // app's entry shows nothing either.
            Push("Notification_Lang", "en", "[]");
            Push("Notification_Lang", "de", This_Version);
            Assert.Empty(NotificationCenter.Current.Tray);

            // An ANA list holding only some other entry lets the de message through.
            Push("Notification_Lang", "de", "[\"android1\"]");
            NotificationRequest Shown = Assert.Single(NotificationCenter.Current.Tray).Request;
            Assert.Equal("Notification_Lang de", Shown.Description);
            Assert.Equal(CorePushConfig.Notification_ID_Global, Shown.Android.ChannelId);
            // Only the shown message left a row in notification_list; the two filtered ones stored
            // nothing.
            Assert.Equal("Notification_Lang", Assert.Single(CoreDB.Query<table_notification_list>("select * from notification_list")).Notification_List_Type);
        }

        [Fact]
        public void Tapping_a_reminder_with_a_link_opens_the_link()
        {
            New_Phone();
            // MainActivity hands the plugin's tap to CoreNotification_Open.
            NotificationTappedEventHandler Tapped = e => CoreNotification_Open.Delegate(e);
            NotificationCenter.Current.NotificationTapped += Tapped;
            try
            {
                // Scheduled a minute in the past, the reminder is in the tray at once, so its ID
                // can be taken and tapped.
                CoreNotification_Center.Notification_Show("", "Reminder", "tap for the website", "Test", DateTime.Now.AddMinutes(-1), true, "https://example.org/reminder");
                int ID = Assert.Single(NotificationCenter.Current.Tray).Request.NotificationId;

                NotificationCenter.Current.Tap(ID);

                // Opening the link is recorded as an "[open] url" line in DeviceOutput, and the
                // tap also removes the reminder from the tray.
                Assert.Contains("[open] https://example.org/reminder", DeviceOutput.Lines);
                Assert.Empty(NotificationCenter.Current.Tray);
            }
            finally
            {
                // Unsubscribing keeps later tests' taps from reaching CoreNotification_Open
                // through this handler.
                NotificationCenter.Current.NotificationTapped -= Tapped;
            }
        }
        [Fact]
        public void Start_registers_the_device_with_its_token_and_subscribes_the_topics_the_settings_allow()
        {
            New_Phone();
            // A backend server for this test alone, keeping its data in api.json inside the
            // phone's new data folder.
            var Server = StubServer.ApiServer.Start(0, Path.Combine(FileSystem.AppDataDirectory, "api.json"));
            try
            {
                CoreConfig.API_URL = Server.Url;
                // With commercial messages not allowed, the only topic expected below is the
                // global one.
                CoreRun.Save<bool>("Mobile_Device_Allowed_Commercial", false);

                CoreNotification_Center.Init();
                // The sync waits 1-5 s first; while one runs, another call returns at once.
                for (int i = 0; i < 100 && CoreRun.Get<int>("Mobile_Device_ID") == 0; i++)
                {
                    CoreAPP_API.Sync_Mobile_Device().Wait();
                    Thread.Sleep(100);
                }

                // Single fails unless the backend holds exactly one device record, so repeated
                // syncs must not register the phone twice.
                StubServer.ApiMobileDevice Device = Server.Read(d => d.Mobile_Device_List.Single());
                Assert.Equal(Device.MDID, CoreRun.Get<int>("Mobile_Device_ID"));
                Assert.Equal(CrossFirebasePushNotification.Current.Token, Device.MDFID);
                Assert.Equal(new[] { CorePushConfig.Notification_ID_Global }, CrossFirebasePushNotification.Current.SubscribedTopics);
            }
            finally
            {
                // Stopped in finally so a failed assert does not leave the server running.
                Server.Stop();
            }
        }
    }
}
