/*
 * Takes a child benefit number from a text entry, keeps only its last character, checks that
 * character and stores it as a string in the shared CoreRun cache. The number can be submitted
 * with the Set button or by completing the entry, while the Not Now button stores "50" instead.
 * Both paths then call pageMain.change_list and pop this page, but only when a navigation instance
 * exists. Input errors are gathered into one alert string and shown in a dialog. Each handler
 * catches exceptions and reports them through CoreExceptionHandler instead of letting them reach
 * the UI.
 */
using PrivaLix;
using PrivaLix.helper;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PrivaLix.debug;

namespace EVTEREX.evnetix
{ 

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageChild_Benefit_Number : ContentPage
	{
        public static Entry Child_Benefit_End_Number_Entry;

        public pageChild_Benefit_Number()
		{
            // The start and end tracking calls bracket construction, and the end call sits outside
            // the try, so it still runs when InitializeComponent throws.
            CorePerformance.Track("pageChild_Benefit_Number", true);

            try
            {
			    InitializeComponent();
        
                // Tapping Icon_Info2 pushes a pageChild_Benefit_Number_Info onto this page's
                // navigation stack.
                var MyTap2 = new TapGestureRecognizer();
                MyTap2.Tapped += (sender, e) =>
                {
				    Navigation.PushAsync(new pageChild_Benefit_Number_Info());
                };
                Icon_Info2.GestureRecognizers.Add(MyTap2);
            }
            catch (System.Exception ex)
            {
                CoreExceptionHandler.SentryException(ex, true);
            }
            CorePerformance.Track("pageChild_Benefit_Number", false);

        }

        async void ButtonWithBusyIndicator_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                ButtonWithBusyIndicator btn = sender as ButtonWithBusyIndicator;
                CoreLog.debug("pageChild_Benefit_Number ButtonWithBusyIndicator_Clicked", false);
                
                // The action is chosen by comparing references: Set checks the entry text, Not Now
                // skips it, and any other sender only reaches the two log calls.
                if (sender == Child_Benefit_End_Number_Set)
                {
                    Set_Number(Child_Benefit_End_Number.Text);
                }
                else if (sender == Child_Benefit_End_Number_Not_Now)
                {
                    Set_No_Number();
                }

                CoreLog.debug("pageChild_Benefit_Number ButtonWithBusyIndicator_Clicked end " + btn.Id, false);
                
	  	    }
            catch (System.Exception ex)
            {
                CoreExceptionHandler.SentryException(ex, true);
            }
        }

        private bool Set_Number(string Number)
        {
            try
            {
                CoreLog.debug("pageChild_Benefit_Number Set_Number start", false);
                
                // Each error is added with a leading newline, and the dialog call drops only the
                // first character, so just the first newline is removed.
                string alert = "";
                //Check the number
                if(string.IsNullOrWhiteSpace(Number))
                {
                    alert += "\n" + Translator.Instance["Error_Child_Benefit_Number_Empty"] + ". ";
                }
                else
                { 
                    Number = Number.Trim();
                    // Only the last character is kept, because Substring(Length - 1, 1) is applied
                    // after trimming; for example " 12345 " becomes "12345" and then "5".
                    if (Number.Length > 1)
                    {
                        Number = Number.Substring(Number.Length - 1, (Number.Length - (Number.Length -1)));
                    }

                    int i = 0;
                    // TryParse fails when the kept character is not a digit, so "12A" becomes "A"
                    // and adds the Not_Numeric message.
                    bool result = int.TryParse(Number, out i);
                    if (!string.IsNullOrWhiteSpace(Number))
                    {
                        if (Number.Length > 9 || result == false)
                        {
                            alert += "\n" + Translator.Instance["Error_Child_Benefit_Number_Not_Numeric"] + ". ";                        
                        }
                    }
                }

                if (string.IsNullOrWhiteSpace(alert))
                {
                    // The cache gets the one-character string, not the parsed int.
                    CoreViewmodel.CoreRun_Instance.App_Cache_Data_Child_Benefit_End_Number = Number;

                    if (CoreViewmodel.CoreNavigation_Instance != null)
                    {
                        // The "Detail" list change is posted to the main thread, while PopAsync
                        // starts right away and is not awaited.
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            pageMain.change_list("Detail");
                        });
                        Navigation.PopAsync();
                    }
                }
                else
                {
                    CoreLog.debug("pageChild_Benefit_Number Set_Number11", false);
                    CoreAlert.Dialog(alert.Substring(1, (alert.Length - 1)));
                }
            }
            catch (System.Exception ex)
            {
                CoreExceptionHandler.SentryException(ex, true);
            }

            // True is returned on every path, including failed checks and caught exceptions.
            return true;
        }

        private bool Set_No_Number()
        {
            try
            {
                // Not Now writes the fixed string "50" to the same cache field and calls
                // change_list with an empty string on the current thread instead of "Detail".
                CoreViewmodel.CoreRun_Instance.App_Cache_Data_Child_Benefit_End_Number = "50";
                if (CoreViewmodel.CoreNavigation_Instance != null)
                {
                    pageMain.change_list(""); 
                    Navigation.PopAsync();
                }
            }
            catch (System.Exception ex)
            {
                CoreExceptionHandler.SentryException(ex, true);
            }

            return true;
        }
        private void Child_Benefit_End_Number_Completed(object sender, System.EventArgs e)
        {
            // Completing an entry runs the same checks as the Set button, using the text of the
            // Entry that raised the event.
            Set_Number(((Entry)sender).Text);
        }
    }
}
