/*
 * Lists the notification rows stored in the local database on a debug page, filtered by an
 * optional type prefix and message substring, and shows how many matched. The constructor runs the
 * search once, and the search button runs it again; the test button passes Notification_Show a
 * time 15 seconds ahead plus a link. Exceptions go to the core exception handler instead of
 * propagating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using PrivaLix.helper;
using PrivaLix.pagemodel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.debug
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageDebug_Notification : ContentPage
    {
        public pageDebug_Notification()
        {
            InitializeComponent();

            try
            {

                // Must follow InitializeComponent, since the search reads the entry fields and
                // writes to notification_list and Notification_Count.
                Notification_Search();


                BindingContext = Pagemodel_CoreHolder.Pagemodel_Debug_Instance;

            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }

        }

        private void Button_Clicked(object sender, EventArgs e)
        {

            try
            {

                // Both buttons share this handler; the sender picks the action, and any other
                // sender does nothing.
                if (sender == Search_Button)
                {
                    Notification_Search();
                }
                else if (sender == Notification_Test)
                {
                    CoreNotification_Center.Notification_Show("", Translator.Instance["App_Name"], "Test Nachricht, die in 15 Sekunden kommt. Tippen für Webseite",
                      "Test", DateTime.Now.AddSeconds(15), true, "https://www.vendor.example");
                }

            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }

        }

        void Notification_Search()
        {
            // Each filter adds an "and" clause with a ? placeholder, so typed text is passed as a
            // parameter, in the same order as notification_args.
            string notification_extra_where = "";
            var notification_args = new List<object>();

            if (!string.IsNullOrWhiteSpace(Type_For_Search.Text))
            {
                notification_extra_where += " and Notification_List_Type like ? ";
                // Prefix match: typing "AL" gives "AL%".
                notification_args.Add(Type_For_Search.Text + "%");
            }

            if (!string.IsNullOrWhiteSpace(Message_For_Search.Text))
            {
                notification_extra_where += " and Notification_List_Message like ? ";
                notification_args.Add("%" + Message_For_Search.Text + "%");
            }

            // "where 1" is always true, so each filter can begin with "and"; with both fields
            // blank, every row is returned, oldest local time first.
            var notifications = CoreDB.Query<PrivaLix.db.table_notification_list>($"select * from notification_list where 1  {notification_extra_where}  order by Notification_List_DateTime_Local ASC", notification_args.ToArray());

            BindableLayout.SetItemsSource(notification_list, notifications);
            Notification_Count.Text = $"{notifications.Count} Notifications";
        }




    }
}
