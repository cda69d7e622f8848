/*
 * Builds the About settings page, showing the installed app version and wiring three tappable
 * elements to commands: the version row shows debug info, and two buttons navigate to the contact
 * and error-list menu entries. Setup errors are reported rather than thrown.
 */
using AiForms.Renderers;
using PrivaLix.debug;
using PrivaLix.helper;
using System;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageSettingsAboutUs : ContentPage
    {
        public ICommand ShowMDID { get; private set; }
        public ICommand SendContact { get; private set; }
        public ICommand SendError_List { get; private set; }
        public pageSettingsAboutUs()
        {
            try
            {
                // Must run first: App_Version, ContactButton and Error_ListButton are created here
                // from the XAML, and are null before this call.
                InitializeComponent();

                CoreLog.debug("pageSettingsAboutUs pageSettingsAboutUs start", false);

                App_Version.ValueText = AppInfo.VersionString;

                // The string parameter is ignored; the command does the same thing whatever is
                // passed.
                ShowMDID = new Command<string>(
                    execute: async (string _) =>
                    {
                        CoreMaster.Show_Debug_Info();
                    }
                );
                App_Version.Command = ShowMDID;

                SendContact = new Command<string>(
                    execute: async (string _) =>
                    {
                        CoreMenu.Navigate_To("menu_contact");
                    }
                );
                ContactButton.Command = SendContact;

                SendError_List = new Command<string>(
                    execute: async (string _) =>
                    {
                        CoreMenu.Navigate_To("error_list");
                    }
                );
                Error_ListButton.Command = SendError_List;
            }
            catch (Exception ex)
            {
                // A failure at any step skips all of the wiring after it, so the page may open
                // with some elements unassigned.
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
        }

    }
}
