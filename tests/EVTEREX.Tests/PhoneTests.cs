/*
 * Drives the whole app through AndroidHost's Phone with text commands such as tap, type, pick,
 * back and menu, each returning a text dump of the screen. The tests assert on that dump and on
 * the database or saved settings. PhoneApp starts every phone with a new data folder against one
 * backend server per process, and PhoneTest closes the test's phone when xUnit disposes it.
 * PhoneMenuTests instead share one MenuPhone across all its cases. PhoneRestartTests launch the
 * AndroidHost executable as separate processes on one data folder to check what a restart keeps.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Xml;
using AndroidHost;
using EVTEREX.ic_db;
using PrivaLix;
using PrivaLix.config;
using Xamarin.Essentials;
using Xunit;

namespace EVTEREX.Tests
{
    /// <summary>
    /// The app from its start on the stand-in phone (stubs/AndroidHost), against the backend
    /// stand-in: one job a test, each on a new phone with a new data folder. The app's statics live
    /// for the whole process, so the tests run one after another in the Forms collection.
    /// </summary>
    public static class PhoneApp
    {
        /// <summary>
        /// Created on the first Backend call and shared by every phone of the process; nothing here
        /// stops it.
        /// </summary>
        static StubServer.ApiServer Server;

        /// <summary>The backend stand-in the phones of this process use.</summary>
        public static StubServer.ApiServer Backend()
        {
            // ??= starts the server only when none exists yet, so later calls return the same
            // instance and its data.
            return Server ??= StubServer.ApiServer.Start(0, Path.Combine(Path.GetTempPath(), "evterex-api-" + Guid.NewGuid().ToString("N") + ".json"));
        }

        /// <summary>A new phone with a new data folder, started as from the home screen.</summary>
        public static Phone Start()
        {
            // Called first so Server is set before its Url is read.
            Backend();
            // SplashActivity's Config.OverwriteMaster takes the backend from here.
            Environment.SetEnvironmentVariable("EVTEREX_API_URL", Server.Url);
            // A folder that does not exist yet, so the app meets it as a first install.
            string Data_Dir = Path.Combine(Path.GetTempPath(), "evterex-phone-" + Guid.NewGuid().ToString("N"));
            FormsFixture.OnMainThread(() =>
            {
                // The phone's language is English, the app's first language then.
                CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("en-US");
                FileSystem.AppDataDirectory = Data_Dir;
                CoreConfig.Config_Is_Overwriten = false;
                CoreRun.Clear_All_Cache();
                // A new process starts without the layer an earlier app's children asked for.
                App.Show_Child_Missing_Case_Layer = false;
            });
            var Started = new Phone();
            string Screen = Started.Start(Data_Dir);
            // If no activity is on top after the start, the failure message carries the returned
            // screen and the phone's log.
            Assert.True(Started.TopActivity != null, Screen + "\n" + string.Join("\n", Started.Log));
            return Started;
        }

        /// <summary>Closes the app's activities, so the next app is the only one running.</summary>
        public static void Close(Phone Started)
        {
            foreach (Android.App.Activity Running in Started.Activities.Reverse())
            {
                // Each Finish is called through RunOnUiThread rather than on the test thread.
                Started.RunOnUiThread(() => Running.Finish());
            }
            Started.Settle();
        }

        /// <summary>A new phone past the first-start wizard with the end digit chosen.</summary>
        public static Phone Start_With_Digit(string Digit)
        {
            Phone Started = Start();
            // Find gives the number of the element matching the text, and "type N text" enters the
            // text into element N.
            Started.Run("type " + Started.Find("Entry:") + " " + Digit);
            string Screen = Started.Run("tap Save end number");
            // The offer to remove the ads comes once after the wizard.
            if (Screen.Contains("Keep the ads"))
            {
                Started.Run("tap Keep the ads");
            }
            return Started;
        }

        /// <summary>Opens the flyout menu and taps its item.</summary>
        public static string Menu(this Phone On, string Item)
        {
            // menu is sent only when the screen dump lacks the open-menu marker, so an already
            // open menu is used as it is.
            if (!On.Run("screen").Contains("── menu (open"))
            {
                On.Run("menu");
            }
            return On.Run("tap " + Item);
        }

        /// <summary>
        /// Opens Add children, taps Add a child when that button is shown, and fills the first
        /// Entry with the name and the first Date with a yyyy-MM-dd birth date. It returns the
        /// screen after Save.
        /// </summary>
        public static string Add_Child(this Phone On, string Name, string Birth_Date)
        {
            On.Menu("Add children");
            if (On.Run("screen").Contains("Add a child"))
            {
                On.Run("tap Add a child");
            }
            On.Run("type " + On.Find("Entry:") + " " + Name);
            On.Run("date " + On.Find("Date:") + " " + Birth_Date);
            return On.Run("tap Save");
        }

        /// <summary>The numbers before " Euro" on the screen.</summary>
        public static int[] Euro(string Screen)
        {
            // For "12 Euro and 30 Euro" the result is [12, 30]. Only the digits right before "
            // Euro" count, so "12,50 Euro" yields 50.
            return Regex.Matches(Screen, @"(\d+) Euro").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
        }
    }

    /// <summary>A test on its own phone, closed when the test ends.</summary>
    public abstract class PhoneTest : IDisposable
    {
        /// <summary>
        /// Set by Open; it stays null when a test never opens a phone, and Dispose then does
        /// nothing.
        /// </summary>
        Phone Started;

        protected Phone Open(Phone Phone)
        {
            // Kept for Dispose and returned so a test can write Open(PhoneApp.Start()) in one
            // line.
            return Started = Phone;
        }

        /// <summary>
        /// xUnit disposes the test class after each test, so its phone closes before the next test
        /// starts another.
        /// </summary>
        public void Dispose()
        {
            if (Started != null)
            {
                PhoneApp.Close(Started);
            }
        }
    }

    [Collection("Forms")]
    public class PhoneFirstStartTests : PhoneTest
    {
        [Fact]
        public void First_start_shows_the_wizard_and_the_digit_opens_the_payout_dates()
        {
            Phone Phone = Open(PhoneApp.Start());
            string Wizard = Phone.Run("screen");
            Assert.Contains("Save end number", Wizard);
            Assert.Contains("Continue without end number", Wizard);

            Phone.Run("type " + Phone.Find("Entry:") + " 5");
            Phone.Run("tap Save end number");
            // The wizard's digit leads, after the ads offer, to a home screen with that digit's
            // payout dates and the current year's overview.
            string Home = Phone.Run("tap Keep the ads");

            Assert.Contains("Payout dates for end number 5", Home);
            Assert.Contains("Year overview " + DateTime.Today.Year, Home);
            // The phone's log must not report a crash during the start.
            Assert.DoesNotContain("crashed", string.Join("\n", Phone.Log));
        }
    }

    [Collection("Forms")]
    public class PhoneDigitTests : PhoneTest
    {
        [Fact]
        public void Digit_changed_in_the_settings_changes_the_payout_dates()
        {
            Phone Phone = Open(PhoneApp.Start_With_Digit("5"));
            Phone.Menu("Settings");
            Phone.Run("tap General");
            // The picker currently showing 5 is set to 7; one back leaves General and the second
            // leaves Settings for home.
            Phone.Run("pick " + Phone.Find("Picker: 5") + " 7");
            Phone.Run("back");
            string Home = Phone.Run("back");

            Assert.Contains("Payout dates for end number 7", Home);
            // The new digit is also the saved setting, not only what the screen shows.
            Assert.Equal("7", CoreRun.Get<string>("Child_Benefit_End_Number"));
        }
    }

    [Collection("Forms")]
    public class PhoneChildTests : PhoneTest
    {
        [Fact]
        public void Child_is_added_edited_and_deleted()
        {
            Phone Phone = Open(PhoneApp.Start_With_Digit("5"));
            Assert.Contains("Anna Birthday", Phone.Add_Child("Anna", "2015-03-10"));

            Phone.Run("tap Anna Birthday");
            Phone.Run("type " + Phone.Find("Entry: Anna") + " Anna Maria");
            // The supplement's valid-till date comes from the layer's German month and year pickers;
            // the years run newest first from three years ahead, so position 1 is two years ahead.
            Phone.Run("toggle " + (Phone.Find("Child supplement") + 1));
            Phone.Run("type " + Phone.Find("Entry: (Child supplement amount") + " 250");
            Phone.Run("tap " + Phone.Find("Entry: (Granted until"));
            Phone.Run("pick " + Phone.Find("Januar") + " März");
            Phone.Run("pick " + Phone.Find("2017") + " 1");
            Phone.Run("tap Set date");
            // Position 1 of the year picker is two years ahead, so this is the year the layer set.
            int Year = DateTime.Now.Year + 2;
            string Saved = Phone.Run("tap Save");
            Assert.Contains("Anna Maria Birthday", Saved);
            // Picking März and a year gives the last day of that month as the valid-till date, so
            // 250 Euro is shown as granted until 31.03. of that year.
            Assert.Contains("Child supplement 250 Euro Granted until 31.03." + Year, Saved);

            // Opened again, the layer shows the stored month and year.
            Phone.Run("tap Anna Maria Birthday");
            // The entry now shows "03.year", and tapping it opens the layer again on the stored
            // values.
            string Layer = Phone.Run("tap " + Phone.Find("Entry: 03." + Year));
            Assert.Contains("Picker: März ", Layer);
            Assert.Contains("Picker: " + Year + " ", Layer);
            Phone.Run("tap Cancel");
            // Delete first asks in an alert; after Yes the child is gone and the page offers Add a
            // child again.
            Assert.Contains("alert", Phone.Run("tap Delete"));
            string After = Phone.Run("tap Yes");

            Assert.DoesNotContain("Anna Maria", After);
            Assert.Contains("Add a child", After);
        }
    }

    [Collection("Forms")]
    public class PhoneMonthSumTests : PhoneTest
    {
        [Fact]
        public void Month_shows_the_sum_of_both_children()
        {
            Phone Phone = Open(PhoneApp.Start_With_Digit("5"));
            Phone.Add_Child("Anna", "2015-03-10");
            // The screen after adding Ben lists one Euro amount for each of the two children.
            int[] Each = PhoneApp.Euro(Phone.Add_Child("Ben", "2020-06-01"));
            Assert.Equal(2, Each.Length);

            string Home = Phone.Run("back");

            Assert.Contains("Child benefit for all your children this month", Home);
            // The home screen's monthly total is the sum of the two amounts.
            Assert.Contains(Each.Sum() + " Euro", Home);
        }
    }

    [Collection("Forms")]
    public class PhoneListTests : PhoneTest
    {
        static string Date_Shown(table_pay_date_list Row)
        {
            // Stored pay dates are yyyy-MM-dd, parsed invariantly and formatted as the app shows
            // them, with German culture, so they can be looked for in the screen text.
            DateTime Day = DateTime.ParseExact(Row.Pay_Date, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            return CoreClock.getDate(Day, CoreClock.Clock_Format_Local, App.CultureInfoDE);
        }

        [Fact]
        public void Month_list_shows_every_digit_of_the_payout_month_and_year_list_every_month_of_the_digit()
        {
            Phone Phone = Open(PhoneApp.Start_With_Digit("3"));

            string Month_List = Phone.Menu("Payout dates");
            // Adding 1 turns Next_Pay_Month into the 1-12 month number used in Pay_Date.
            int Month = App.Next_Pay_Month + 1;
            // A month earlier than today's lies in the next year: in November, month 1 means next
            // year and month 11 means this year.
            int Year = Month >= DateTime.Today.Month ? DateTime.Today.Year : DateTime.Today.Year + 1;
            var Month_Rows = CoreDB.Query<table_pay_date_list>("SELECT * FROM pay_date_list WHERE Pay_Date LIKE ?", $"{Year:0000}-{Month:00}-%");
            // The payout month has ten dates, and each must appear in the month list.
            Assert.Equal(10, Month_Rows.Count);
            Assert.All(Month_Rows, Row => Assert.Contains(Date_Shown(Row), Month_List));

            string Year_List = Phone.Menu("Year overview");
            // Digit 3 has twelve dates this year, and every one must appear in the year overview.
            var Year_Rows = CoreDB.Query<table_pay_date_list>("SELECT * FROM pay_date_list WHERE Child_Pay_Number = ? AND Pay_Date LIKE ?", 3, DateTime.Today.Year + "-%");
            Assert.Equal(12, Year_Rows.Count);
            Assert.Contains("Payout dates for end number 3", Year_List);
            Assert.All(Year_Rows, Row => Assert.Contains(Date_Shown(Row), Year_List));
        }
    }

    [Collection("Forms")]
    public class PhoneNewsTests : PhoneTest
    {
        [Fact]
        public void News_of_the_backend_are_listed_and_open()
        {
            // The news page is made once a process (CoreMenu keeps it), so the backend's news are
            // the ones it had from the start.
            Phone Phone = Open(PhoneApp.Start_With_Digit("5"));
            StubServer.ApiNews Newest = PhoneApp.Backend().Read(d => d.News_List.First());

            // The backend's first news title is listed, and tapping it opens a detail page headed
            // with the title and showing its text.
            Assert.Contains(Newest.News_Title, Phone.Menu("News"));
            string Detail = Phone.Run("tap " + Newest.News_Title);

            Assert.Contains("=== " + Newest.News_Title + " ===", Detail);
            Assert.Contains(Newest.News_Text, Detail);
        }
    }

    [Collection("Forms")]
    public class PhoneReminderTests : PhoneTest
    {
        [Fact]
        public void Changed_reminder_settings_reschedule_the_reminders()
        {
            Phone Phone = Open(PhoneApp.Start_With_Digit("5"));
            Phone.Add_Child("Anna", "2015-03-10");
            // Adding a child with a birth date schedules a birthday reminder.
            Assert.Contains("Birthday reminder", Phone.Run("notifications"));

            Phone.Menu("Notifications");
            // The child benefit time moves from 10:00 to 08:30 and the birthday lead time from 2
            // weeks to 1 month.
            Phone.Run("time " + Phone.Find("Time: 10:00") + " 08:30");
            Phone.Run("pick " + Phone.Find("Picker: 2 weeks before") + " 1 month before");
            string Tray = Phone.Run("notifications");

            DateTime Birthday = new DateTime(DateTime.Today.Year, 3, 10);
            // If this year's 10 March is today or already past, the next birthday is next year's.
            if (Birthday <= DateTime.Today)
            {
                Birthday = Birthday.AddYears(1);
            }
            // The birthday reminder moves a month before the birthday but keeps 10:00, so the time
            // setting changes only the child benefit reminders.
            Assert.Contains("(scheduled " + Birthday.AddMonths(-1).ToString("yyyy-MM-dd") + " 10:00) Birthday reminder", Tray);
            Assert.Contains("08:30) Child benefit transferred", Tray);
            Assert.DoesNotContain("10:00) Child benefit transferred", Tray);
        }
    }

    [Collection("Forms")]
    public class PhoneAccountTests : PhoneTest
    {
        [Fact]
        public void The_account_page_follows_the_log_in_and_the_first_starts_login_closes_after_it()
        {
            Phone Phone = Open(PhoneApp.Start_With_Digit("5"));
            Phone.Menu("Settings");
            Phone.Run("tap User account");
            Phone.Run("tap Log in");
            Phone.Run("tap Register for free");
            // Fields 1 to 3 of the registration form take name, password and email.
            Phone.Run("type 1 carl");
            Phone.Run("type 2 secret1");
            // The form's model is shared, so its terms switch may be on from an earlier account.
            if (Phone.Run("type 3 carl@example.org").Contains("[4] Switch: off"))
            {
                Phone.Run("toggle 4");
            }
            // After the account is created, the account page offers Log out.
            Assert.Contains("[ Log out ]", Phone.Run("tap Create account now"));

            // Logged out, the digit is gone: after a language change the first start is back.
            Phone.Run("tap Log out");
            Phone.Run("back");
            Phone.Run("tap General");
            // Element 2 of the General page, then Deutsch, switches the app's language.
            Phone.Run("tap 2");
            try
            {
                Phone.Run("tap Deutsch");
                // The login form is the layer on top after choosing the existing-account path.
                Assert.Contains("on top: layerUser_Login_Form", Phone.Run("tap Ich habe schon ein Konto"));
                Phone.Run("type 3 carl");
                Phone.Run("type 4 secret1");
                // After logging in, no layer is left on top.
                Assert.DoesNotContain("on top:", Phone.Run("tap Jetzt anmelden"));
            }
            finally
            {
                // The app's language outlives this phone; the next phones speak English.
                CoreRun.Language_Change("en").Wait();
            }
        }
    }

    /// <summary>One phone for all the menu's pages.</summary>
    public sealed class MenuPhone : IDisposable
    {
        /// <summary>
        /// Started once when xUnit creates the fixture; every PhoneMenuTests case uses this phone,
        /// and Dispose closes it after the last one.
        /// </summary>
        public Phone Phone { get; } = PhoneApp.Start_With_Digit("5");

        public void Dispose()
        {
            PhoneApp.Close(Phone);
        }
    }

    [Collection("Forms")]
    public class PhoneMenuTests : IClassFixture<MenuPhone>
    {
        readonly Phone Phone;

        /// <summary>
        /// xUnit passes the one shared MenuPhone to each case's instance.
        /// </summary>
        public PhoneMenuTests(MenuPhone Started)
        {
            Phone = Started.Phone;
        }

        [Theory]
        [InlineData("News", "=== News ===")]
        [InlineData("Documents", "=== Documents ===")]
        [InlineData("Log in / Register", "=== Log in ===")]
        [InlineData("Add children", "=== Add children ===")]
        [InlineData("App recommendations", "=== App recommendations ===")]
        [InlineData("Settings", "=== Settings ===")]
        [InlineData("Notifications", "=== Notifications ===")]
        [InlineData("Contact", "=== Contact ===")]
        public void Menu_opens_its_page_and_back_returns_home(string Item, string Title)
        {
            Assert.Contains(Title, Phone.Menu(Item));
            // Every case ends back home, so the next case starts from the same screen on the same
            // phone.
            Assert.Contains("Payout dates for end number 5", Phone.Run("back"));
        }
    }

    [Collection("Forms")]
    public class PhoneHeadTests : PhoneTest
    {
        [Fact]
        public void Push_message_and_cropper_result_reach_the_app_through_the_main_activity()
        {
            Phone Phone = Open(PhoneApp.Start_With_Digit("5"));

            // The push command hands the JSON data message to the main activity as a received
            // push.
            Phone.Run("push data={\"title\":\"Default\",\"message\":\"Default\",\"payload\":{\"Action\":\"Notify_New_News\"}}");
            // A Notify_New_News message is shown with the app's own news title and text, not the
            // Default ones it carried.
            Assert.Contains("News — There is news about child benefit.", Phone.Run("notifications"));
            // The library's own actions come first; Notify_Just_Show is shown by it as sent.
            Phone.Run("push data={\"title\":\"Hello\",\"message\":\"Just shown\",\"payload\":{\"Action\":\"Notify_Just_Show\"}}");
            Assert.Contains("Hello — Just shown", Phone.Run("notifications"));
            // The child-benefit push brings its own title, so a blank one is shown too.
            int Transferred = Regex.Matches(Phone.Run("notifications"), "Child benefit transferred").Count;
            Phone.Run("push data={\"title\":\"\",\"message\":\"\",\"payload\":{\"Action\":\"Notify_Child_Benefit\"}}");
            Assert.Equal(Transferred + 1, Regex.Matches(Phone.Run("notifications"), "Child benefit transferred").Count);

            // The wait starts before the result is delivered, so the task is still pending until
            // ActivityResult runs.
            System.Threading.Tasks.Task<string> Crop = PrivaLix.DorroVo.CropperEvents.Instance.Wait_For_Result();
            var Result = new Android.Content.Intent().PutExtra(TheArtOfDev.Edmodo.Cropper.CropImage.CropImageExtraResult, "file:///pictures/crop_photo.png");
            // The result goes through the main queue with the cropper's request code and Ok, as
            // the main activity would receive it.
            Xamarin.Forms.Platform.Android.MainThreadQueue.Invoke(() => Android.App.ActivityLifecycle.ActivityResult(Phone.TopActivity, TheArtOfDev.Edmodo.Cropper.CropImage.CropImageActivityRequestCode, Android.App.Result.Ok, Result));
            Assert.True(Crop.IsCompletedSuccessfully);
            Assert.Equal("/pictures/crop_photo.png", Crop.Result);
        }
    }

    /// <summary>Two processes on one data folder: what the first saved, the second shows.</summary>
    public class PhoneRestartTests
    {
        static string Run_Phone(string Data_Dir, params string[] Commands)
        {
            // The AndroidHost executable next to the test assembly, with an .exe name on Windows.
            string Host = Path.Combine(AppContext.BaseDirectory, OperatingSystem.IsWindows() ? "AndroidHost.exe" : "AndroidHost");
            var Start = new ProcessStartInfo(Host, new[] { "--data", Data_Dir })
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false
            };
            Start.Environment["EVTEREX_API_URL"] = "http://127.0.0.1:9/";
            // The separate process gets English locale settings through LC_ALL and LANG.
            Start.Environment["LC_ALL"] = Start.Environment["LANG"] = "en_US.UTF-8";
            using (Process Phone = Process.Start(Start))
            {
                // stdout is read before any command is written, so a full output pipe cannot block
                // the host while the commands go in.
                var Output = Phone.StandardOutput.ReadToEndAsync();
                // Every command list ends with quit so the process exits.
                foreach (string Command in Commands.Append("quit"))
                {
                    Phone.StandardInput.WriteLine(Command);
                }
                // The run is bounded at 120000 ms, two minutes, before the output is taken.
                Assert.True(Phone.WaitForExit(120000));
                return Output.Result;
            }
        }

        [Fact]
        public void Restart_keeps_the_digit_and_the_children()
        {
            string Data_Dir = Path.Combine(Path.GetTempPath(), "evterex-restart-" + Guid.NewGuid().ToString("N"));
            // The first process saves end digit 4 and the child Anna.
            Run_Phone(Data_Dir, "type 2 4", "tap Save end number", "tap Keep the ads", "menu", "tap Add children",
                "type 1 Anna", "date 2 2015-03-10", "tap Save");

            // The second process shows neither the wizard nor a missing child.
            string Again = Run_Phone(Data_Dir, "menu", "tap Add children");

            Assert.DoesNotContain("Save end number", Again);
            Assert.Contains("Anna Birthday", Again);
        }

        [Fact]
        public void Settings_of_the_old_property_store_are_carried_over_at_the_start()
        {
            // A first start makes the phone's isolated store; then the folder is new again but for it.
            string Data_Dir = Path.Combine(Path.GetTempPath(), "evterex-migration-" + Guid.NewGuid().ToString("N"));
            Run_Phone(Data_Dir);
            // Single requires exactly one AppFiles folder under IsolatedStorage from the first
            // run.
            string Store = Directory.GetDirectories(Path.Combine(Data_Dir, "IsolatedStorage"), "AppFiles", SearchOption.AllDirectories).Single();
            // Only files directly in the data folder are deleted; IsolatedStorage and the store
            // inside it stay.
            foreach (string Data_File in Directory.GetFiles(Data_Dir))
            {
                File.Delete(Data_File);
            }
            // An update from the version that kept its settings in Forms' Application.Properties,
            // written as Forms' serializer writes them.
            using (Stream Old_Store = File.Create(Path.Combine(Store, "PropertyStore.forms")))
            using (var Writer = XmlDictionaryWriter.CreateBinaryWriter(Old_Store))
            {
                // A binary XML dictionary with the end number 7 and a first-start timestamp, in
                // the shape the start reads from the old store.
                new DataContractSerializer(typeof(Dictionary<string, object>)).WriteObject(Writer, new Dictionary<string, object> { ["Child_Benefit_End_Number"] = "7", ["First_Start_Timestamp"] = 1500000000 });
            }

            string Started = Run_Phone(Data_Dir, "menu", "tap Settings", "tap General");

            Assert.DoesNotContain("Save end number", Started);
            // The General page's picker shows the carried-over 7, and the wizard does not appear.
            Assert.Contains("Picker: 7", Started);
            // preferences.json records the migration: element 1 of CoreRunMigrationChecked's value
            // is "True".
            Assert.Equal("True", (string)Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(Data_Dir, "preferences.json")))["CoreRunMigrationChecked"][1]);
            // The old store file is deleted after it is carried over.
            Assert.False(File.Exists(Path.Combine(Store, "PropertyStore.forms")));
        }
    }
}
