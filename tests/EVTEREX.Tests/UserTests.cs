using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using PrivaLix;
using PrivaLix.config;
using PrivaLix.helper;
using PrivaLix.page;
using PrivaLix.pagemodel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace EVTEREX.Tests
{
    /// <summary>
    /// PrivaLix's user account against the backend stand-in: the app started on a fresh data
    /// folder, its API URL pointed at a stub server of its own, the page models driven as the
    /// pages drive them, and the alerts the pages show (DisplayAlert) read as they go out.
    /// </summary>
    [Collection("Forms")]
    public class UserTests : IDisposable
    {
        private readonly StubServer.ApiServer Server;
        private readonly List<string> Alerts = new List<string>();

        public UserTests()
        {
            string Folder = Path.Combine(Path.GetTempPath(), "evterex-user-" + Guid.NewGuid().ToString("N"));
            Server = StubServer.ApiServer.Start(0, Path.Combine(Folder, "api.json"));
            FormsFixture.OnMainThread(() =>
            {
                FileSystem.AppDataDirectory = Folder;
                // The app keeps its pictures folder from the first use on (as one run on a phone
                // does), so every test's pictures go there.
                PCLStorage.FileSystem.Root_Path = Folder;
                PCLStorage.FileSystem.Root_Path = Path.GetDirectoryName(CorePictureHelper.Picture_Storage_Folder.Path);
                CoreConfig.Config_Is_Overwriten = false;
                Config.OverwriteMaster();
                CoreConfig.API_URL = Server.Url;
                CoreRun.Clear_All_Cache();
                // On the phone the main page is on the platform, so its alerts go out.
                NativeViews.Attach(new App().MainPage);
                MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (p, a) => Alerts.Add(a.Message));
            });
        }

        public void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            Server.Stop();
        }

        /// <summary>Runs on the main thread, then lets the work it posted there run too.</summary>
        private static void Tap(Action Action)
        {
            FormsFixture.OnMainThread(Action);
            FormsFixture.OnMainThread(() => { });
        }

        private static void Wait_Until(Func<bool> Condition)
        {
            for (int i = 0; i < 600 && !Condition(); i++)
            {
                Thread.Sleep(50);
            }
            Assert.True(Condition());
        }

        /// <summary>
        /// A setting changed while a sync runs is stamped with the sync before it, so it waits for
        /// the syncs in hand to end (CoreUserSync's own flag) before it changes one.
        /// </summary>
        private static void Wait_Until_No_Sync_Runs()
        {
            var Running = typeof(CoreUserSync).GetField("User_Sync_Is_Running", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            int Quiet = 0;
            Wait_Until(() => (Quiet = (bool)Running.GetValue(null) ? 0 : Quiet + 1) >= 10);
        }

        private StubServer.ApiUser Server_User(string Login)
        {
            return Server.Read(d => d.User_List.Single(u => u.User_Login == Login));
        }

        private static void Register(string Login, string Password)
        {
            Tap(() =>
            {
                var Add = Pagemodel_CoreHolder.Pagemodel_User_Add_Instance;
                (Add.User_Login_Entry, Add.User_Password_New_Entry, Add.User_Mail_Entry, Add.User_AGB_Switch) = (Login, Password, Login + "@example.org", true);
                Add.User_Add_Command.Execute(null);
            });
            // The first sync after registering has sent every setting.
            Wait_Until(() => CoreUserSync.Get_Last_DateTime() != DateTime.MinValue);
        }

        private static void Log_In(string Login, string Password)
        {
            Tap(() =>
            {
                var User_Login = Pagemodel_CoreHolder.Pagemodel_User_Login_Instance;
                (User_Login.User_Login_Entry, User_Login.User_Password_Entry) = (Login, Password);
                User_Login.User_Login_Command.Execute(null);
            });
        }

        private static IEnumerable<T> All<T>(Element Parent)
        {
            if (Parent is T Found)
            {
                yield return Found;
            }
            foreach (Element Child in ((IElementController)Parent).LogicalChildren)
            {
                foreach (T Inner in All<T>(Child))
                {
                    yield return Inner;
                }
            }
        }

        [Fact]
        public void Register_log_in_edit_and_log_out_keep_the_backend_and_the_device_in_step()
        {
            Register("anna", "secret1");
            Assert.Equal("anna", CoreRun.Get<string>("User_Login"));
            Assert.Equal(Server_User("anna").User_ID, CoreRun.Get<int>("User_ID"));
            Wait_Until_No_Sync_Runs();
            CoreRun.Save<string>("Child_Benefit_End_Number", "7");
            Wait_Until(() => (string)Server_User("anna").App_Cache_List.GetValueOrDefault("Child_Benefit_End_Number") == "7");

            // The log-out wipe is not the user's change: the digit comes back with the next login.
            CoreUserMaster.User_Logout();
            Log_In("anna", "secret1");
            Assert.Equal(Server_User("anna").User_ID, CoreRun.Get<int>("User_ID"));
            Wait_Until(() => CoreUserSync.Get_Last_DateTime() != DateTime.MinValue);
            Wait_Until_No_Sync_Runs();
            Assert.Equal("7", CoreRun.Get<string>("Child_Benefit_End_Number"));

            // Bought "no ads": a syncable setting, so it goes to the backend.
            CoreRun.Save<bool>("Ads_Allowed_Show", false);
            Wait_Until(() => Server_User("anna").App_Cache_List["Ads_Allowed_Show"].Value<bool>() == false);

            // The self-edit page: a new mail, and a new password typed into its three fields.
            Tap(() =>
            {
                var Edit = Pagemodel_CoreHolder.Pagemodel_User_Self_Edit_Instance;
                var Page = new pageUser_Self_Edit();
                Edit.User_Mail_Entry = "anna@example.net";
                Edit.User_Data_Change_Command.Execute(null);
                var Passwords = All<Entry>(Page).Where(e => e.IsPassword).ToList();
                Passwords[0].Text = "secret1";
                Passwords[1].Text = Passwords[2].Text = "secret2";
                Edit.User_Password_Change_Command.Execute(null);
                Assert.Equal("", Edit.User_Passwort1_Entry);
            });
            Assert.Equal("anna@example.net", Server_User("anna").User_Mail);

            // Logged out: the device forgets the user but not the purchase.
            Tap(() => Pagemodel_CoreHolder.Pagemodel_User_Self_Edit_Instance.User_Logout_Command.Execute(null));
            Assert.Equal(0, CoreRun.Get<int>("User_ID"));
            Assert.Equal("", CoreRun.Get<string>("User_Login_Hash"));
            Assert.False(CoreRun.Get<bool>("Ads_Allowed_Show"));

            Assert.True(CoreUserMaster.User_Login("anna", "secret2"));
        }

        [Fact]
        public void Refusals_show_the_apps_own_message_and_change_nothing()
        {
            Log_In("", "secret1");
            Assert.Contains(Translator.Instance["Error_User_Login_Missing"], Alerts);

            Register("ben", "secret1");
            CoreUserMaster.User_Logout();
            Log_In("ben", "wrong");
            Assert.Contains(Translator.Instance["Error_User_Login_Password_Combination_Unknown"], Alerts);
            Assert.Equal(0, CoreRun.Get<int>("User_ID"));

            Log_In("ben", "secret1");
            Tap(() =>
            {
                var Edit = Pagemodel_CoreHolder.Pagemodel_User_Self_Edit_Instance;
                (Edit.User_PasswortOld_Entry, Edit.User_Passwort1_Entry, Edit.User_Passwort2_Entry) = ("secret1", "secret2", "secret3");
                Edit.User_Password_Change_Command.Execute(null);
                Assert.Equal("secret2", Edit.User_Passwort1_Entry);
            });
            Assert.Contains(Translator.Instance["Error_User_Password_Not_The_Same"], Alerts);
        }

        [Fact]
        public void Sync_sends_a_changed_setting_and_the_picture_and_applies_what_the_backend_holds()
        {
            Register("cleo", "secret1");

            // A syncable setting changed on this device goes to the backend by itself.
            Wait_Until_No_Sync_Runs();
            CoreRun.Save<string>("Child_Benefit_End_Number", "7");
            Wait_Until(() => (string)Server_User("cleo").App_Cache_List.GetValueOrDefault("Child_Benefit_End_Number") == "7");

            // A profile picture: a local file with its picture_list row, uploaded by the sync.
            CorePictureHelper.SaveByte("Picture_New_1.png", new byte[] { 1, 2, 3 });
            Tap(() =>
            {
                var Edit = Pagemodel_CoreHolder.Pagemodel_User_Self_Edit_Instance;
                Edit.User_Mail_Entry = "cleo@example.org";
                Edit.User_Picture_CorePictureHelper.Picture_New = "Picture_New_1.png";
                Edit.User_Data_Change_Command.Execute(null);
            });
            Wait_Until(() => Server_User("cleo").Picture_Hash_List.Count == 1);

            // Another device changed a setting and added a child.
            Server.Change(d =>
            {
                var User = d.User_List.Single(u => u.User_Login == "cleo");
                User.App_Cache_List["Notification_Silence"] = true;
                User.Table_List["Child_List"] = new List<JObject> { new JObject { ["Child_ID"] = 5, ["Child_Name"] = "Mia", ["Child_Hash_For_Server"] = "h5", ["Child_Status_For_Server"] = "Active" } };
            });
            // Asked for while another sync still runs, it runs right after that one.
            DependencyService.Get<PrivaLix.interfaces.IUser_Manager>().Sync_User_Data(true);
            Wait_Until(() => CoreRun.Get<bool>("Notification_Silence"));
            Wait_Until(() => CoreDB.Query<EVTEREX.ic_db.table_child_list>("select * from child_list where Child_ID=?", 5).SingleOrDefault()?.Child_Name == "Mia");

            // A picture file missing on the device (as on a new one) comes back with the next sync.
            CorePictureHelper.Delete_Just_File("User_Pic_1.png").Wait();
            DependencyService.Get<PrivaLix.interfaces.IUser_Manager>().Sync_User_Data(true);
            Wait_Until(() => CorePictureHelper.Picture_Exist("User_Pic_1.png"));
            Assert.Equal(new byte[] { 1, 2, 3 }, CorePictureHelper.ToByte(CorePictureHelper.ToStream("User_Pic_1.png")));
        }

        [Fact]
        public void Saving_the_profile_keeps_the_entered_mail_and_a_picture_change_of_another_phone()
        {
            // A dialog stored before there was a main page shows at the next start only.
            CoreAlert.CoreDialog_Show_After_List.Add("Stored advice");
            Tap(() => CoreMaster.MainPageStarted());
            Tap(() => CoreMaster.MainPageStarted());
            Assert.Single(Alerts, "Stored advice");

            Register("eva", "secret1");
            var Edit = Pagemodel_CoreHolder.Pagemodel_User_Self_Edit_Instance;
            CorePictureHelper.SaveByte("Picture_New_3.png", new byte[] { 1, 2, 3 });
            Tap(() =>
            {
                Edit.User_Picture_CorePictureHelper.Picture_New = "Picture_New_3.png";
                Edit.User_Data_Change_Command.Execute(null);
            });
            // Another phone removed the picture; the sync brings that here.
            Wait_Until_No_Sync_Runs();
            Server.Change(d => d.User_List.Single(u => u.User_Login == "eva").System_App_Cache_List["Login_Cache_User_Picture_Path_Local"] = "");
            DependencyService.Get<PrivaLix.interfaces.IUser_Manager>().Sync_User_Data(true);
            Tap(() =>
            {
                Edit.User_Mail_Entry = "eva@example.net";
                Edit.User_Data_Change_Command.Execute(null);
                Assert.Equal("eva@example.net", Edit.User_Mail_Entry);
            });
            Assert.Equal("", (string)Server_User("eva").System_App_Cache_List["Login_Cache_User_Picture_Path_Local"]);
        }

        [Fact]
        public void A_picked_picture_is_cropped_square_and_saved_as_the_users_picture()
        {
            Register("dora", "secret1");
            // The phone's gallery holds a 40x20 photo.
            Directory.CreateDirectory(Path.Combine(FileSystem.AppDataDirectory, "Pictures"));
            using (var Photo = new SixLabors.ImageSharp.Image<SixLabors.ImageSharp.PixelFormats.Rgba32>(40, 20))
            {
                SixLabors.ImageSharp.ImageExtensions.SaveAsPng(Photo, Path.Combine(FileSystem.AppDataDirectory, "Pictures", "photo.png"));
            }
            var Edit = Pagemodel_CoreHolder.Pagemodel_User_Self_Edit_Instance;
            Tap(() =>
            {
                new PrivaLix.layer.layerUser_Picture_Change();
                Pagemodel_CoreHolder.Pagemodel_User_Picture_Change_Instance.Picture_Select_Own_Image_Command.Execute(null);
            });
            Wait_Until(() => !string.IsNullOrEmpty(Edit.User_Picture_CorePictureHelper.Picture_New));
            using (var Picked = SixLabors.ImageSharp.Image.Load(CorePictureHelper.ToByte(CorePictureHelper.ToStream(Edit.User_Picture_CorePictureHelper.Picture_New))))
            {
                Assert.Equal((20, 20), (Picked.Width, Picked.Height));
            }

            Tap(() =>
            {
                Edit.User_Mail_Entry = "dora@example.org";
                Edit.User_Data_Change_Command.Execute(null);
            });
            string Saved = CoreRun.Get<string>("Login_Cache_User_Picture_Path_Local");
            Assert.StartsWith("User_Pic_", Saved);
            Assert.True(CorePictureHelper.Picture_Exist(Saved));
            Wait_Until(() => Server_User("dora").Picture_Hash_List.Count == 1);
        }
    }
}
