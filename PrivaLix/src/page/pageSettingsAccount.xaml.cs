/*
 * Account settings page that shows either a log-in panel or a signed-in panel, chosen by whether
 * the stored user ID is positive. The constructor builds three commands, binds each to its button,
 * then calls Refresh_View. Logout and confirmed deletion change the stored state and call
 * Refresh_View again, so the panels swap while the page stays open. Any failure while building the
 * page goes to CoreExceptionHandler instead of propagating.
 */
using AiForms.Renderers;
using PrivaLix.debug;
using PrivaLix.helper;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageSettingsAccount : ContentPage
    {
        public System.Windows.Input.ICommand UserLoginCommand { get; private set; }
        public System.Windows.Input.ICommand UserLogoutCommand { get; private set; }
        public System.Windows.Input.ICommand UserDeleteCommand { get; private set; }

        public pageSettingsAccount()
        {
            try
            {
                InitializeComponent();

                // The string parameter is ignored, and this command only opens the log-in menu.
                UserLoginCommand = new Command<string>(async (_) =>
                {
                    // ЛОГИН ЮЗЕРА
                    CoreMenu.Navigate_To("menu_user_login");
                });
                UserLoginButton.Command = UserLoginCommand;

                UserLogoutCommand = new Command<string>(async (_) =>
                {
                    // ВЫХОД ИЗ АККАУНТА
                    CoreUserMaster.User_Logout();
                    Refresh_View();
                });
                UserLogoutButton.Command = UserLogoutCommand;

                UserDeleteCommand = new Command<string>(async (_) =>
                {
                    // УДАЛЕНИЕ АККАУНТА
                    bool answer = await DisplayAlert(Translator.Instance["Are_You_Sure"], Translator.Instance["User_Delete_Sure_Text"], Translator.Instance["Yes"], Translator.Instance["No"]);
                    // The && keeps User_Delete from running unless the user chose Yes, and logout
                    // only follows a delete that returned true.
                    if (answer && CoreUserMaster.User_Delete())
                    {
                        CoreUserMaster.User_Logout();
                        Refresh_View();
                    }
                });
                UserAccountDeleteButton.Command = UserDeleteCommand;

                Refresh_View();
            }
            catch (Exception e) { CoreExceptionHandler.SentryCoreB7Exception(e); }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // CoreMenu keeps this page, so a log-in made since it was built shows on each return.
            Refresh_View();
        }

        public void Refresh_View()
        {
            // A missing or non-positive ID counts as logged out: an ID of 0 shows UserNeedLogin
            // and hides UserIsLogin.
            bool user_is_login = CoreRun.Get<int>("User_ID", default, false) > 0;
            UserNeedLogin.IsVisible = user_is_login is false;
            UserIsLogin.IsVisible   = user_is_login is true;
        }
    }
}
