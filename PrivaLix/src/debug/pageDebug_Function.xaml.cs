/*
 * Debug page that binds to the shared debug page model and sends every debug button through one
 * click handler. The handler compares the sender against named controls and runs the matching
 * action: it can switch the stored ad permission and notify the ad layer, clear stored internal ad
 * content, turn on debug logging through a marker file, email the database files, build a clean
 * database copy, reset stored sync or billing timestamps, or raise a test exception. Exceptions
 * from these actions go to the shared exception handler instead of reaching the UI.
 */
using PrivaLix.interfaces;
using PrivaLix.pagemodel;
using System;
using System.Collections.Generic;
using System.IO;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.debug
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageDebug_Function : ContentPage
    {
        public pageDebug_Function()
        {
            InitializeComponent();

            try
            {
                // The binding is inside a try block, so a failure reading the shared instance is
                // reported and the page still opens without a binding context.
                BindingContext = Pagemodel_CoreHolder.Pagemodel_Debug_Instance;
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (sender == Ad_Activate)
                {
                    CoreRun.Save<bool>("Ads_Allowed_Show", true);
                    // The flag is saved before the notification so the ad layer can read the new
                    // value when it reacts.
                    CrossCoreAds.MOn_NoAds_Change();
                }
                else if(sender == Ad_Deactivate)
                {
                    CoreRun.Save<bool>("Ads_Allowed_Show", false);
                    CrossCoreAds.MOn_NoAds_Change();
                }
                else if (sender == Internel_Banner_Reset)
                {
                    CoreRun.Save<string>("IADSBanner", "");
                    CoreRun.Save<string>("banner.png", "");
                }
                else if (sender == Internel_Textlink_Reset)
                {
                    CoreRun.Save<string>("IADSTextlink", "");
                }
                else if (sender == Activate_Debug)
                {                    
                    // The empty marker file is created only if it is absent. The returned stream
                    // is disposed at once so no file handle stays open, and then logging is
                    // switched on in memory.
                    if(!File.Exists(CoreLog.Debug_Log_Activate_Path))
                        File.Create(CoreLog.Debug_Log_Activate_Path).Dispose();                    

                    CoreLog.Debug_Log_Active = true;
                }
                else if (sender == Backup_DB_Send)
                {
                    var mes = new EmailMessage
                    {
                        Subject = "Datenbank Backup AV" + AppInfo.VersionString + " DBV" + CoreDB.DB_Version_Now.ToString(),
                        Body = "Datenbank Backup AV" + AppInfo.VersionString + " DBV" + CoreDB.DB_Version_Now.ToString()
                    };

                    mes.To = new List<string>() { "app@vendor.example" };

                    var SQL_Path = CoreDB.Get_Path_Right_Now();

                    // With SQLite write-ahead logging, recent changes may still sit in the -wal
                    // file, so the database file is sent together with its -shm and -wal
                    // companions.
                    mes.Attachments.Add(new EmailAttachment(SQL_Path));
                    mes.Attachments.Add(new EmailAttachment(SQL_Path + "-shm"));
                    mes.Attachments.Add(new EmailAttachment(SQL_Path + "-wal"));

                    Xamarin.Essentials.Email.ComposeAsync(mes);
                }
                else if (sender == Clean_DB_Create)
                {
                    CoreDB.Create_Clean_DB_For_Copy();
                }
                else if (sender == Reset_User_Sync_DateTime)
                {
                    // DateTime.MinValue marks the user as never synced before the sync call is
                    // started with true.
                    CoreRun.Save<DateTime>("User_Last_Sync_DateTime", DateTime.MinValue);
                    DependencyService.Get<IUser_Manager>().Sync_User_Data(true);
                }
                else if (sender == Reset_Billing_Check_DateTime)
                {
                    // Only the stored timestamp is reset, and no billing check is started here.
                    CoreRun.Save<DateTime>("Ads_Allowed_Show_Last_DateTime", DateTime.MinValue);
                }
                else if (sender == Sentry_Test_Event)
                {
                    Sentry_Test_Event_Throw();
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
        }

        private void Sentry_Test_Event_Throw()
        {
            try
            {
                // The exception is thrown and caught so that it carries a real stack trace when it
                // is reported.
                throw new Exception("Test Event");
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex, true);
            }
        }
    }
}
