/*
 * Login overlay layer bound to the shared login page model: tapping closes it, and pressing return
 * in the login entry moves focus to the password entry, whose return runs the login command.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using PrivaLix.debug;
using PrivaLix.pagemodel;

namespace PrivaLix.layer
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class layerUser_Login_Form : PrivaLix.helper.LayerPage
	{
		public layerUser_Login_Form ()
		{
			InitializeComponent ();

			// The page model comes from a shared holder rather than being created here.
			BindingContext = Pagemodel_CoreHolder.Pagemodel_User_Login_Instance;
        }


		private void OnTapped(object sender, EventArgs e)
		{
			CoreLog.debug ("layerUser_Login_Form click on " + sender, false);

			// close layer and return to background
			CoreViewmodel.CoreLayerNavigation_Instance.Close (this);
		}

		private void User_Login_Completed (object sender, EventArgs e)
		{
			try
			{
				if (sender == User_Login_Entry)
				{
					User_Password_Entry.Focus ();
				}
				else if (sender == User_Password_Entry)
				{
					Pagemodel_CoreHolder.Pagemodel_User_Login_Instance.User_Login_Command.Execute (null);
				}
			}
			catch (Exception ex)
			{
				// Exceptions from focusing or from the command are reported here rather than
				// rethrown.
				debug.CoreExceptionHandler.SentryCoreB7Exception (ex);
			}
		}
	}

}
