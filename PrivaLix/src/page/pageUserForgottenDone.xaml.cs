/*
 * Confirmation page shown after a request for a forgotten login, a forgotten password or a lost
 * confirmation link. The constructor picks the translated title and text from the area key passed
 * in. Performance tracking brackets the whole setup.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Android.Content;
using Android.Graphics;
using Color = Xamarin.Forms.Color;
using System.Net.Http;
using PrivaLix.debug;
using PrivaLix.helper;

namespace PrivaLix.page
{
    [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
    public partial class pageUserForgottenDone : ContentPage
    {
        /// <summary>
        /// Only "user_login" and "password" are matched exactly and case-sensitively; any other
        /// value, including null, shows the confirmation-link texts.
        /// </summary>
        internal string Forgot_Area;

        public pageUserForgottenDone(string Forgot_Area_In)
        {
            CorePerformance.Track("MelroVan pageUserForgottenDone", true);
            try
            {
                // Init XAML
                InitializeComponent();

                // Back Button
                NavigationPage.SetHasBackButton(this, true);

                // Init XAML View
                Forgot_Area = Forgot_Area_In;

                if (Forgot_Area == "user_login")
                {
                    this.Content_Title.Text = Translator.Instance["User_Forgot_Login"];
                    this.Content_Text.Text = Translator.Instance["Successfully_Forgotten_User_Login_Send"];
                }
                else if (Forgot_Area == "password")
                {
                    this.Content_Title.Text = Translator.Instance["User_Forgot_Password"];
                    this.Content_Text.Text = Translator.Instance["Successfully_Forgotten_User_Password_Send"];
                }
                else
                {
                    this.Content_Title.Text = Translator.Instance["User_Confirmation_Link_Lost"];
                    this.Content_Text.Text = Translator.Instance["Successfully_Forgotten_User_Confirmation_Link_Send"];
                }
            }
			catch (Exception CoreExceptionTemp)
			{
                // The exception is reported, not rethrown, so the page still opens with whatever
                // labels were already set.
                CoreExceptionHandler.SentryCoreB7Exception(CoreExceptionTemp);
			}
            // Sits outside the try, so tracking is closed even when setup throws.
            CorePerformance.Track("MelroVan pageUserForgottenDone", false);
        }

        async void ButtonOnClicked(object sender, EventArgs e)
        {
            CoreLog.debug("MelroVan pageUserForgottenDone ButtonOnClicked tigger", false);
            try
            {
                (sender as ButtonWithBusyIndicator).ButtonClickStart();
            }
            catch (Exception CoreExceptionTemp)
            {
                CoreExceptionHandler.SentryCoreB7Exception(CoreExceptionTemp);
            }
        }
    }
}
