/*
 * Lets a user ask for help after losing their login, their password or an email confirmation link.
 * The constructor takes one of these three areas, fills in the page texts to match, and shows or
 * hides the login field. Both a button click and finished entry editing send the same request:
 * CoreUserMaster.User_Forget runs on a background task, and its result is then handled on the main
 * thread. When the request succeeds, a pageUserForgottenDone page for the same area opens and this
 * page is removed. Forgot_Area is set once in the constructor and read by both handlers.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PrivaLix.config;
using PrivaLix.debug;
using PrivaLix.helper;
using static PrivaLix.CoreViewmodel;
using Xamarin.Essentials;
using System.Threading.Tasks;

namespace PrivaLix.page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageUserForgotten : ContentPage
    {
        /// <summary>
        /// Passed both to User_Forget and to the done page, so each knows which kind of request was
        /// made.
        /// </summary>
        internal string Forgot_Area;

        public pageUserForgotten(string Forgot_Area_In)
        {
            // The true/false pair brackets page setup; the closing call sits after the catch, so
            // it still runs when setup throws.
            CorePerformance.Track("UserB7 pageUserForgotten", true);

            try
            {
                InitializeComponent();

                #region ... icon
                // An empty App_Icon hides the image instead of assigning an empty source.
                if (CoreConfig.App_Icon != "")
                {
                    App_Icon_Image.Source = CoreConfig.App_Icon;
                }
                else
                {
                    App_Icon_Image.IsVisible = false;
                }
                #endregion

                // "user_login", "password" or "email_confirmation"
                Forgot_Area = Forgot_Area_In;

                // Any value other than "user_login" or "password", null included, falls through to
                // the confirmation-link branch.
                if (Forgot_Area == "user_login")
                {
                    Title = Translator.Instance["User_Forgot_Login"];
                    Content_Title.Text = Translator.Instance["User_Forgot_Login"];
                    Content_Text.Text = Translator.Instance["User_Forgot_Login_Text"];
                    User_Forgot_Do.Text = Translator.Instance["User_Apply_For_Login_Now"];

                    // Only login recovery hides the login field; the password and
                    // confirmation-link requests show it.
                    User_Login_Label.IsVisible = false;
                    User_Login_Entry.IsVisible = false;
                }
                else if (Forgot_Area == "password")
                {
                    Title = Translator.Instance["User_Forgot_Password"];
                    Content_Title.Text = Translator.Instance["User_Forgot_Password"];
                    Content_Text.Text = Translator.Instance["User_Forgot_Password_Text"];
                    User_Forgot_Do.Text = Translator.Instance["User_Apply_For_A_New_Password_Now"];

                    User_Login_Label.IsVisible = true;
                    User_Login_Entry.IsVisible = true;
                }
                else // email_confirmation
                {
                    Title = Translator.Instance["User_Confirmation_Link_Lost"];
                    Content_Title.Text = Translator.Instance["User_Confirmation_Link_Lost"];
                    Content_Text.Text = Translator.Instance["User_Confirmation_Link_Lost_Text"];
                    User_Forgot_Do.Text = Translator.Instance["User_Request_A_Confirmation_Link_Now"];

                    User_Login_Label.IsVisible = true;
                    User_Login_Entry.IsVisible = true;
                }
            }
            catch (Exception E)
            {
                CoreExceptionHandler.SentryCoreB7Exception(E);
            }

            CorePerformance.Track("UserB7 pageUserForgotten", false);
        }

        private async void ButtonOnClicked(object sender, EventArgs e)
        {
            CoreLog.debug("UserB7 pageUserForgotten ButtonOnClicked tigger", false);
            try
            {
                ButtonWithBusyIndicator btn = sender as ButtonWithBusyIndicator;
                // Paired with ButtonClickEnd on the main thread once the request has returned.
                btn.ButtonClickStart();

                // Only the User_Forgot_Do button sends a request.
                if (sender == User_Forgot_Do)
                {
                    // User_Forget runs on a thread-pool task so the call does not hold the UI
                    // thread; awaiting it keeps the handler alive until that task ends.
                    await Task.Run(async () =>
                    {
                        bool User_Login_Status = CoreUserMaster.User_Forget(Forgot_Area,
                                                                            User_Login_Entry.Text,
                                                                            User_Mail_Entry.Text);

                        // Navigation and button state are UI work, so they are posted back to the
                        // main thread.
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            // request successful
                            if (User_Login_Status)
                            {
                                // close this page, the request has been sent
                                CoreNavigation_Instance.Open_Page(new pageUserForgottenDone(Forgot_Area));
                                // This page is removed after the done page opens, so the form does
                                // not remain behind the confirmation.
                                CoreNavigation_Instance.Remove_Page(this);
                            }

                            // Runs whether or not the request succeeded, so after a failed request
                            // the button is ready for another try.
                            btn.ButtonClickEnd();
                        });
                    });
                }
            }
            catch (Exception E)
            {
                CoreExceptionHandler.SentryCoreB7Exception(E);
            }
        }
        /// <summary>
        /// Sends the same request as the button path when entry editing completes, but with no busy
        /// button to start or end.
        /// </summary>
        private void User_Forgotten_Completed(object sender, EventArgs e)
        {
            try
            {
                // The task is not awaited, so this handler returns at once while the request runs
                // on its own.
                Task.Run(async () =>
                {
                    bool User_Login_Status = CoreUserMaster.User_Forget(Forgot_Area,
                                                                        User_Login_Entry.Text,
                                                                        User_Mail_Entry.Text);

                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        // request successful
                        if (User_Login_Status)
                        {
                            // close this page, the request has been sent
                            CoreNavigation_Instance.Open_Page(new pageUserForgottenDone(Forgot_Area));
                            CoreNavigation_Instance.Remove_Page(this);
                        }
                    });
                });

            }
            catch (Exception E)
            {
                CoreExceptionHandler.SentryCoreB7Exception(E);
            }
        }

    }
}
