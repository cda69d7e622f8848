/*
 * Sets up the add-user page: the constructor loads the XAML view and binds it to a shared page
 * model, and the Completed handler moves focus from login to new password to mail field, then runs
 * the model's add command. Exceptions in both paths go to the exception handler instead of
 * propagating.
 */
using PrivaLix.debug;
using PrivaLix.helper;
using PrivaLix.pagemodel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.page
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageUser_Add : ContentPage
    {

        public pageUser_Add()
        {
            // The true/false Track pair brackets construction, and the closing call still runs
            // after a failure because the catch does not rethrow.
            CorePerformance.Track("UserB7 pageUser_Add", true);
            try {
                InitializeComponent();

                // Binding to the holder's instance lets the Completed handler below act on the
                // same model the bindings use.
                this.BindingContext = Pagemodel_CoreHolder.Pagemodel_User_Add_Instance;
            } catch (Exception ex) {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
            CorePerformance.Track("UserB7 pageUser_Add", false);
        }

        private void User_Add_Completed (object sender, EventArgs e) {
            try {
                if (sender == User_Login_Entry) {
                    User_Password_New_Entry.Focus();
                    return;
                }
                if (sender == User_Password_New_Entry) {
                    User_Mail_Entry.Focus();
                    return;
                }
                if (sender == User_Mail_Entry) {
                    // Pressing Return in the last field submits with a null command parameter.
                    Pagemodel_CoreHolder.Pagemodel_User_Add_Instance.User_Add_Command.Execute(null);
                    return;
                }
                return;
            } catch (Exception ex) {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
        }

    }

}
