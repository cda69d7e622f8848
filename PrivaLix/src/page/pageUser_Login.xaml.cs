/*
 * Login page code-behind: the constructor builds the XAML and binds it to the login page model
 * from Pagemodel_CoreHolder between paired timing calls. Pressing return in the login entry moves
 * focus to the password entry, and in the password entry runs the model's login command.
 */
using PrivaLix.debug;
using PrivaLix.pagemodel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace PrivaLix.page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageUser_Login : ContentPage
    {
        public pageUser_Login()
        {
            CorePerformance.Track("MelroVan pageUser_Login", true);
            
            try
            {
                InitializeComponent();
                BindingContext = Pagemodel_CoreHolder.Pagemodel_User_Login_Instance;
            }
            catch (Exception e) { CoreExceptionHandler.SentryCoreB7Exception(e); }           

            // Runs even when setup throws, because the catch above swallows the exception, so the
            // timing pair always closes.
            CorePerformance.Track("MelroVan pageUser_Login", false);
        }

        // COMPLETED
        void User_Login_Completed(object sender, System.EventArgs e)
        {
            try
            {
                // Both entries share this handler and the sender picks the step; any other sender
                // does nothing.
                if (sender == User_Login_Entry)
                {
                    User_Password_Entry.Focus();
                }
                else if (sender == User_Password_Entry)
                {
                    Pagemodel_CoreHolder.Pagemodel_User_Login_Instance.User_Login_Command.Execute(null);
                }
            }
            catch (Exception ex) { CoreExceptionHandler.SentryCoreB7Exception(ex); }             
        }        
    }
}
