/*
 * Collects a name and email address, checks them, and sends the error log list off the UI thread,
 * removing the page from navigation only when the send reports success. The button shows a busy
 * state that is ended after the send or after the validation message. Cancel removes the page at
 * once.
 */
using PrivaLix.debug;
using PrivaLix.helper;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageError_List : ContentPage
    {
        /// <summary>
        /// These are set only after InitializeComponent succeeds, so they stay null if it throws.
        /// </summary>
        private Entry Name_Entry, Email_Adress_Entry;

        public pageError_List()
        {
            CoreLog.debug("pageError_List open", false);
            try
            {
                InitializeComponent();

                Name_Entry = Name;
                Email_Adress_Entry = Email_Adress;
            }
            catch (Exception ex) { CoreExceptionHandler.SentryCoreB7Exception(ex); }
        }

        private async void ButtonWithBusyIndicator_Clicked(object sender, EventArgs e)
        {
            ButtonWithBusyIndicator btn = sender as ButtonWithBusyIndicator;
            btn.ButtonClickStart();

            if (sender == Send_Now)
            {
                // Each failed check appends a newline and then its message, and Substring(1) later
                // drops the first newline, so "\nA\nB" is shown as "A\nB".
                string error_string = "";
                if (string.IsNullOrWhiteSpace(Name_Entry.Text)) error_string += "\n" + Translator.Instance["Error_Name_Missing"];
                if (string.IsNullOrWhiteSpace(Email_Adress_Entry.Text)) error_string += "\n" + Translator.Instance["Error_User_Mail_Missing"];
                // The format check runs only when an address is present, so an empty field reports
                // only that it is missing.
                if (!string.IsNullOrWhiteSpace(Email_Adress_Entry.Text) && !CoreValue.IsValidMail(Email_Adress_Entry.Text)) error_string += "\n" + Translator.Instance["Error_User_Mail_Wrong_Format"];
                if (string.IsNullOrWhiteSpace(error_string))
                {
                    await System.Threading.Tasks.Task.Run(async () =>
                    {
                        // The send runs on a background thread, so the page removal is posted back
                        // to the main thread. If the send returns false, the page stays open.
                        if (CoreExceptionHandler.Send_Error_Log_List(Name_Entry.Text, Email_Adress_Entry.Text)) MainThread.BeginInvokeOnMainThread(() => CoreViewmodel.CoreNavigation_Instance.Remove_Page(this));
                    });
                }
                else CoreAlert.Dialog(error_string.Substring(1));

                MainThread.BeginInvokeOnMainThread(() => btn.ButtonClickEnd());
            }
            else if (sender == Cancel)
            {
                CoreViewmodel.CoreNavigation_Instance.Remove_Page(this);
                btn.ButtonClickEnd();
            }
        }
    }
}
