/*
 * Shows the lines of CoreLog.Error_Step_Log in a bindable list, filtered by the search text. The
 * constructor splits the log into lines once, so later searches from the search button reuse that
 * snapshot and do not reread the log. Exceptions go to CoreExceptionHandler.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using System.Linq;


namespace PrivaLix.debug {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageDebug_Log : ContentPage {

        List<string> Error_Step_Log_List = new List<string>();

        public pageDebug_Log() {
            InitializeComponent();
            try {
                // Splitting on CRLF, CR or LF gives one entry per line even with mixed line
                // endings.
                Error_Step_Log_List = System.Text.RegularExpressions.Regex.Split(CoreLog.Error_Step_Log, "\r\n|\r|\n").ToList();
                Log_Search();
                this.BindingContext = pagemodel.Pagemodel_CoreHolder.Pagemodel_Debug_Instance;
            }
            catch (System.Exception EXC) {
                CoreExceptionHandler.SentryCoreB7Exception(EXC);
            }
        }

        void Button_Clicked(object sender, System.EventArgs e) {
            try {
                if (sender == Search_Button) {
                    Log_Search();
                }
            }
            catch (System.Exception EXC) {
                CoreExceptionHandler.SentryCoreB7Exception(EXC);
            }
        }

        void Log_Search() {
            // Works on a copy, so filtering never shrinks the stored lines.
            List<string> list = new List<string>(Error_Step_Log_List);
            // Blank or whitespace-only search text skips filtering and shows every line.
            if (!string.IsNullOrWhiteSpace(Text_For_Search.Text)) {
                if (Text_Contants_Search.IsToggled) {
                    list = list.Where(x => x.Contains(this.Text_For_Search.Text)).ToList();
                }
                // When both switches are on, both filters apply in turn, so a line must pass both.
                if (Text_Starts_With_Search.IsToggled) {
                    // Compares only the text after the first 24 characters. Lines shorter than 24
                    // are dropped, and a line of exactly 24 leaves nothing to match.
                    list = list.Where(x => x.Length >= 24 && x.Substring(24).StartsWith(this.Text_For_Search.Text)).ToList();
                }
            }
            BindableLayout.SetItemsSource(this.log_list, list);
            this.Log_Count.Text = list.Count.ToString() + " entries";
        }

    }
}
