/*
 * Shows, for one month key Calendar_Date, the child benefit pay date for the stored end number,
 * the next working day the money reaches the account, a small calendar marking the pay date, the
 * month's benefit sum, an optional bonus notice and an optional text ad.
 * Refresh_Child_Benefit_End_Number_View must run before Refresh_Child_List_View, because it fills
 * Calendar_Date_Year, Calendar_Date_Month and Child_Pay_Date, which the list refresh reads. While
 * the database is not ready, the pay date refresh waits on CoreDB_PropertyChanged, which reruns
 * both refreshes in order. Changes to the end number, to Child_List_OC or to the no-ads setting
 * rerun the matching refresh.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Forms9Patch;
using System.ComponentModel;
using EVTEREX.evnetix;
using EVTEREX.evnetixmodel;
using PrivaLix;
using PrivaLix.config;
using PrivaLix.helper;
using PrivaLix.debug;
using Xamarin.Essentials;
using PrivaLix.ads;
using EVTEREX;
using EVTEREX.ic_db;
using EVTEREX.ic_viewmodel;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using EVTEREX.ic_class;

namespace EVTEREX.evnetix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class tabCalender_Detail : ContentPage
    {
        /// <summary>
        /// Month key matched as a prefix of Pay_Date in the query and used to build the CoreRun
        /// cache keys for the sums.
        /// </summary>
        String Calendar_Date;
        /// <summary>
        /// Year and month of the found pay date. They stay 0 until a row is found, and
        /// Refresh_Child_List_View skips the sum calculation while the year is 0.
        /// </summary>
        int Calendar_Date_Year;
        int Calendar_Date_Month;
        /// <summary>
        /// After a refresh, holds the account date: the day after the listed pay date, moved off a
        /// weekend.
        /// </summary>
        DateTime Child_Pay_Date;
        public tabCalender_Detail (String Calendar_Date_In)
		{
            CoreLog.debug("tabCalender_Detail start with Calendar_Date_In " + Calendar_Date_In);
            InitializeComponent ();

            Calendar_Date = Calendar_Date_In;

            Refresh_Child_Benefit_End_Number_View();
            Refresh_Child_List_View();

            Refresh_Ad_View();

            PrivaLix.CoreViewmodel.CoreRun_Instance.PropertyChanged += CoreRun_Instance_PropertyChanged;
            Pagemodel_Holder.Pagemodel_Global_Instance.PropertyChanged += Edit_Child_List_PropertyChanged;

            CrossCoreAds.On_NoAds_Change += Ad_List_PropertyChanged;

            CorePerformance.Track("tabCalender_Detail start with Calendar_Date_In " + Calendar_Date_In);
        }
        /************************************/
        /*  Ad_List_PropertyChanged  */
        /***********************************/
        private void Ad_List_PropertyChanged(object sender, EventArgs e)
        {
            Refresh_Ad_View();
        }
        /************************************/
        /*  Refresh_Ad_View  */
        /***********************************/
        private void Refresh_Ad_View()
        {
            // The ad check and loading run on a worker thread. Every change to
            // Ad_Textlink_StackLayout is queued onto the main thread.
            Task.Run(async () =>
            {
                if (PrivaLix.CoreRun.Get<bool>("Ads_Allowed_Show"))
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        Ad_Textlink_StackLayout.IsVisible =  true;
                    });

                    // Placement_ID starts as the iOS id and is then set again for the actual
                    // platform below.
                    Textview InternalAdsTextlinkView = new Textview
                    {
                        Placement_ID = CoreAdsConfig.InternalAds_Textlink_Placement_ID_iOS,
                        SubCode = "Calendar_Month_Detail"
                    };
                    if (Device.RuntimePlatform == "iOS")
                    {
                        InternalAdsTextlinkView.Placement_ID = CoreAdsConfig.InternalAds_Textlink_Placement_ID_iOS;
                    }
                    else
                    {
                        InternalAdsTextlinkView.Placement_ID = CoreAdsConfig.InternalAds_Textlink_Placement_ID_Android;
                    }
                    // The ad loads before the view is queued for adding to the layout.
                    InternalAdsTextlinkView.LoadAd();

                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        // Each refresh with ads allowed clears the Textview added before.
                        Ad_Textlink_StackLayout.Children.Clear();
                        Ad_Textlink_StackLayout.Children.Add(InternalAdsTextlinkView);
                    });
                }
                else
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        Ad_Textlink_StackLayout.IsVisible = false;
                    });
                }
            });
        }
        /************************************/
        /*  Refresh_Child_Benefit_End_Number_View  */
        /***********************************/
        public void Refresh_Child_Benefit_End_Number_View()
        {
            CoreLog.debug("tabCalender_Detail Refresh_Child_Benefit_End_Number_View start " + Calendar_Date);
            // Until the database reports DB_Is_Perfect, nothing is shown and the else branch waits
            // for that change.
            if (PrivaLix.CoreDB.CoreDB_Property.DB_Is_Perfect)
            {
                // Detaches the waiting handler once the database is ready, so a later
                // DB_Is_Perfect change does not refresh again. Removing a handler that is not
                // attached does nothing.
                PrivaLix.CoreDB.CoreDB_Property.PropertyChanged -= CoreDB_PropertyChanged;

                var Child_Benefit_End_Number = "";
                // With no stored end number the query compares Child_Pay_Number with an empty
                // string.
                if (PrivaLix.CorePreferences.ContainsKey("Child_Benefit_End_Number"))
                {
                    Child_Benefit_End_Number = PrivaLix.CoreRun.Get<string>("Child_Benefit_End_Number");
                }
                // Takes the pay date row of this month with the lowest Pay_Date_Day for the given
                // end number.
                var Pay_Date_DB_List = PrivaLix.CoreDB.Query<table_pay_date_list>("select * from pay_date_list where Pay_Date like ? and Child_Pay_Number=? order by Pay_Date_Day ASC limit 1", Calendar_Date + "%", Child_Benefit_End_Number);
                // With no row, the labels, the calendar and the year and month fields keep their
                // earlier values.
                if (Pay_Date_DB_List.Count > 0)
                {
                    // ParseExact throws if Pay_Date is not in yyyy-MM-dd form.
                    Child_Pay_Date = DateTime.ParseExact(Pay_Date_DB_List[0].Pay_Date, "yyyy-MM-dd", App.CultureInfoDE);
                    // DateTime is a value type, so this keeps the listed pay date while
                    // Child_Pay_Date is moved below.
                    DateTime Clone_Child_Pay_Date = Child_Pay_Date;

                    Calendar_Date_Year = Child_Pay_Date.Year;
                    Calendar_Date_Month = Child_Pay_Date.Month;

                    Child_Pay_Date_Text.Text = CoreClock.getDate(Child_Pay_Date, CoreClock.Clock_Format_Local, App.CultureInfoDE);

                    // Example: a listed Friday becomes Saturday and then Monday; a listed Saturday
                    // becomes Sunday and then Monday; a listed Thursday becomes Friday.
                    Child_Pay_Date = Child_Pay_Date.AddDays(1); //one day next one completed

                    //If Child_Pay_Date falls on a weekend, move it to the next working day
                    if (Child_Pay_Date.DayOfWeek == DayOfWeek.Saturday)
                    {
                        Child_Pay_Date = Child_Pay_Date.AddDays(2);
                    }
                    if (Child_Pay_Date.DayOfWeek == DayOfWeek.Sunday)
                    {
                        Child_Pay_Date = Child_Pay_Date.AddDays(1);
                    }

                    Child_Pay_Date_Account.Text = CoreClock.getDate(Child_Pay_Date, CoreClock.Clock_Format_Local, App.CultureInfoDE);


                    // The calendar is rebuilt on each refresh so only one control is ever shown.
                    if (Calendar.Children.Count > 0)
                    {
                        Calendar.Children.Clear();
                    }
                    EasyCalendarControl.Calendar_Date_Marker_List date_init_Marker_List = new EasyCalendarControl.Calendar_Date_Marker_List();
                    // The marker sits on the listed pay date, not on the account date.
                    date_init_Marker_List.Add(new EasyCalendarControl.Calendar_Date_Marker_Item
                    {
                        Date = Clone_Child_Pay_Date,
                        BackgroundColor = (Color)Application.Current.Resources["calendar_payout_1"]
                    });
                    // The first day of the month makes the control show the month of the pay date.
                    EasyCalendarControl.CalendarControl calendarControl = new EasyCalendarControl.CalendarControl
                    {
                        ShowMonthHeader = false,
                        Date = new DateTime(Clone_Child_Pay_Date.Year, Clone_Child_Pay_Date.Month, 1),
                        Date_Marker_List = date_init_Marker_List
                    };
                    Calendar.Children.Add(calendarControl);
                }
            }
            else
            {
                // The two refreshes rerun from CoreDB_PropertyChanged once the database is ready.
                PrivaLix.CoreDB.CoreDB_Property.PropertyChanged += CoreDB_PropertyChanged;
            }
        }
        /************************************/
        /*  Refresh_Child_List_View  */
        /***********************************/
        public void Refresh_Child_List_View()
        {
            CoreLog.debug("tabCalender_Detail Refresh_Child_List_View start " + Calendar_Date);
            var Child_Benefit_End_Number = "";
            if (PrivaLix.CorePreferences.ContainsKey("Child_Benefit_End_Number"))
            {
                Child_Benefit_End_Number = PrivaLix.CoreRun.Get<string>("Child_Benefit_End_Number");
            }

            // The monthly sums are cached per Calendar_Date and worked out only when the stored
            // sum is empty and a pay date row has been found. Later changes reach the page only
            // through whatever clears these keys.
            if (Calendar_Date_Year > 0 && String.IsNullOrWhiteSpace(PrivaLix.CoreRun.Get<string>("Child_Benefit_" + Calendar_Date + "_Sum")))
            {
                // Passes a new collection holding the global child rows, with the pay date's year
                // and month and the account date. The result is read by the keys Child_Benefit_Sum
                // and Child_Benefit_Bonus_Sum.
                var ChildBenefitCalculateViewmodel = classCalculateChildBenefit.Child_List_Enrich(new ObservableCollection<viewmodelChild_List_Row>(Pagemodel_Holder.Pagemodel_Global_Instance.Child_List_OC), Calendar_Date_Year, Calendar_Date_Month, Child_Pay_Date);

                PrivaLix.CoreRun.Save<string>("Child_Benefit_" + Calendar_Date + "_Sum", ChildBenefitCalculateViewmodel["Child_Benefit_Sum"].ToString());
                PrivaLix.CoreRun.Save<string>("Child_Benefit_" + Calendar_Date + "_Bonus_Sum", ChildBenefitCalculateViewmodel["Child_Benefit_Bonus_Sum"].ToString());
            }

            // If no sum is stored, for example before any pay date row was found, the label shows
            // only the unit.
            Child_Pay_Amount.Text = PrivaLix.CoreRun.Get<string>("Child_Benefit_" + Calendar_Date + "_Sum") + " Euro";

            // The bonus notice is shown only for a stored bonus sum other than "0" or empty,
            // and hidden again otherwise.
            Childbonus.IsVisible = false;
            if (PrivaLix.CoreRun.Get<string>("Child_Benefit_" + Calendar_Date + "_Bonus_Sum") != "0" && PrivaLix.CoreRun.Get<string>("Child_Benefit_" + Calendar_Date + "_Bonus_Sum") != "")
            {

                var Child_Benefit_Date_Bonus = "";
                // Child_Pay_Date already holds the account date, so the bonus date is one more day
                // on. Example: listed Thursday, account Friday, bonus Saturday moved to Monday.
                var Child_Benefit_Date = Child_Pay_Date.AddDays(1); //one day next one completed

                //If Child_Benefit_Date falls on a weekend, move it to the next working day
                if (Child_Benefit_Date.DayOfWeek == DayOfWeek.Saturday)
                {
                    Child_Benefit_Date = Child_Benefit_Date.AddDays(2);
                }
                if (Child_Benefit_Date.DayOfWeek == DayOfWeek.Sunday)
                {
                    Child_Benefit_Date = Child_Benefit_Date.AddDays(1);
                }
                Child_Benefit_Date_Bonus = CoreClock.getDate(Child_Benefit_Date, CoreClock.Clock_Format_Local, App.CultureInfoDE);

                // Both conditions must hold: the month must be in the list and the end number must
                // parse as an int.
                if(ConfigProject.Child_Bonus_Payout_List.ContainsKey(Calendar_Date) && int.TryParse(Child_Benefit_End_Number, out int Child_Benefit_End_Index))
                {
                    // Child_Bonus_Payout_List, when it has this month, overrides the derived bonus
                    // date. The entry is indexed by the end number parsed as an int; an empty
                    // or non-numeric end number keeps the derived date.
                    Child_Benefit_Date = DateTime.ParseExact(ConfigProject.Child_Bonus_Payout_List[Calendar_Date][Child_Benefit_End_Index], "yyyy-MM-dd", App.CultureInfoDE);
                    Child_Benefit_Date_Bonus = CoreClock.getDate(Child_Benefit_Date, CoreClock.Clock_Format_Local, App.CultureInfoDE);
                }

                Childbonus.IsVisible = true;
                // Builds HTML with a red attention prefix. The translated text receives the stored
                // bonus sum and the bonus date as its two format arguments.
                Childbonus.HtmlText = $"<span style=\"color:#ca020d;\">{Translator.Instance["Attention_"]}</span> {String.Format(Translator.Instance["Attention_Text_Bonus2"], PrivaLix.CoreRun.Get<string>("Child_Benefit_" + Calendar_Date + "_Bonus_Sum"), Child_Benefit_Date_Bonus ?? "")}";
            }
        }
        /************************************/
        /*  CoreRun_Instance_PropertyChanged  */
        /***********************************/
        private void CoreRun_Instance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                CoreLog.debug("tabCalender_Detail CoreRun_Instance_PropertyChanged " + e.PropertyName);
                switch (e.PropertyName)
                {
                    case "Child_Benefit_End_Number":
                        // The refreshes touch controls, so they are queued onto the main thread.
                        // Pay date first, then the list that uses its fields.
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            Refresh_Child_Benefit_End_Number_View();
                            Refresh_Child_List_View();
                        });
                        // Other CoreRun property changes are ignored.
                        break;

                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are reported and not rethrown. The queued refresh runs later, outside
                // this try block.
                CoreExceptionHandler.SentryException(ex);
            }
        }
        /************************************/
        /*  Edit_Child_List_PropertyChanged  */
        /***********************************/
        private void Edit_Child_List_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CoreLog.debug("tabCalender_Detail Edit_Child_List_PropertyChanged " + e.PropertyName);
            // Runs on whatever thread raises the event. The sum is recalculated only if its cached
            // key is empty.
            if (e.PropertyName == "Child_List_OC")
            {
                Refresh_Child_List_View();
            }
        }
        /**********************************/
        /*    CoreDB_PropertyChanged   */
        /********************************/
        private void CoreDB_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                CoreLog.debug("App PropertyChanged " + e.PropertyName);
                switch (e.PropertyName)
                {
                    case "DB_Is_Perfect":
                        // When the database becomes ready, the pay date refresh detaches this
                        // handler and fills the fields that the list refresh needs.
                        Refresh_Child_Benefit_End_Number_View();
                        Refresh_Child_List_View();
                        break;

                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Errors from either refresh are reported and swallowed.
                CoreExceptionHandler.SentryException(ex);
            }
        }
    }
}
