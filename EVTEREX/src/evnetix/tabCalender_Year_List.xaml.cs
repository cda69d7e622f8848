/*
 * Shows the payout dates of one calendar year for the configured child benefit end number, read
 * from the pay_date_list table. The constructor wires a tap link to the number-change page, builds
 * the list, loads a text ad and subscribes to setting and no-ads change events. Refresh_View
 * builds the list only when CoreDB_Property.DB_Is_Perfect is true. Until then it subscribes to the
 * database property event and runs again when DB_Is_Perfect changes. Ad loading runs on a
 * background task, and each view change it makes is posted to the main thread.
 */
using PrivaLix.ads;
using PrivaLix.debug;
using PrivaLix.helper;
using EVTEREX.ic_db;
using EVTEREX.ic_viewmodel;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static PrivaLix.CoreClock;
using static PrivaLix.CoreDB;
using static PrivaLix.CoreMenu;
using static PrivaLix.CoreRun;
using static PrivaLix.CoreViewmodel;
using static PrivaLix.debug.CoreExceptionHandler;

namespace EVTEREX.evnetix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class tabCalender_Year_List : Xamarin.Forms.ContentPage
    {
        /// <summary>
        /// Year text used as a prefix of Pay_Date in the query, so "2024" matches "2024-03-27".
        /// </summary>
        string Calendar_Year;
        /// <summary>
        /// Replaced with a new collection on every refresh and bound again, so rows from an earlier
        /// number never remain.
        /// </summary>
        ObservableCollection<viewmodelPay_Date_Year> Items;

        public tabCalender_Year_List(string Calendar_Year_In)
        {
            CoreLog.debug("tabCalender_Year_List");

            try
            {
                InitializeComponent();

                Calendar_Year = Calendar_Year_In;


                // Click Link "640 Euro Grenze ändern"
                var Child_Benefit_End_Number_Change_tap = new TapGestureRecognizer();
                // Opens the page where the end number setting is changed.
                Child_Benefit_End_Number_Change_tap.Tapped += (sender, e) =>
                {
                    CoreLog.debug("tabCalender_List Child_Benefit_End_Number_Change Tapped");
                    Navigate_To("pageChild_Benefit_Number");
                };
                Child_Benefit_End_Number_Change.GestureRecognizers.Add(Child_Benefit_End_Number_Change_tap);

                // Refresh_View aufrufen
                Refresh_View();


                // Ads_Allowed_Show Show and Refresh ADS
                Refresh_Ad_View();

                // Property change event
                CoreRun_Instance.PropertyChanged += CoreRun_Instance_PropertyChanged;

                // Def. Event CrossCoreAds - Refresh after Premium Change
                PrivaLix.CrossCoreAds.On_NoAds_Change += Ad_List_PropertyChanged;
                
            }
            catch (Exception e) { SentryException(e); } 

            // Runs outside the try, so tracking happens even if setup threw.
            CorePerformance.Track("tabCalender_Year_List");
        }



        public void Refresh_View()
        {
            try
            {
                // Wenn nicht 50 Euro Kindergeld eingestellt ist, dann Hinweis nicht anzeigen
                // The note with the change link is shown only for the "50" number. For every
                // other value, including empty, it is hidden.
                Child_Benefit_End_Number_Change_Box.IsVisible = Get<string>("Child_Benefit_End_Number") == "50";

                Items = new ObservableCollection<viewmodelPay_Date_Year>();

                if (CoreDB_Property.DB_Is_Perfect)
                {
                    // Detaches the handler that an earlier call may have attached while the
                    // database was not ready, so later DB_Is_Perfect changes do not rebuild the
                    // list again.
                    CoreDB_Property.PropertyChanged -= CoreDB_PropertyChanged;

                    // An empty number and the "50" number both hide the list. "50" gets the
                    // separate note box set up above instead.
                    if (Get<string>("Child_Benefit_End_Number") != "" && Get<string>("Child_Benefit_End_Number") != "50")
                    {
                        Year_Payout_Text_Box.IsVisible = true;
                        Year_Payout_List_Box.IsVisible = true;
                        // The translated text is expected to hold a {0} placeholder, which
                        // receives the current end number.
                        Year_Payout_Text_Box_Text.Text = string.Format(Translator.Instance["Year_Payout_Text"], Get<string>("Child_Benefit_End_Number"));


                        // LIKE with Calendar_Year plus "%" keeps only dates starting with that
                        // year, and the second parameter keeps only rows whose Child_Pay_Number
                        // equals the setting.
                        var entrys_list = PrivaLix.CoreDB.Query<table_pay_date_list>("select * from pay_date_list where Pay_Date like ? and Child_Pay_Number=? order by Child_Pay_Number ASC", Calendar_Year + "%", Get<string>("Child_Benefit_End_Number"));


                        foreach (var data in entrys_list)
                        {
                            // Pay_Date must be stored as yyyy-MM-dd. Any other format throws, and
                            // the catch below then skips the binding for this refresh.
                            DateTime Current_Calendar_Day = DateTime.ParseExact(data.Pay_Date, "yyyy-MM-dd", App.CultureInfoDE);
                            viewmodelPay_Date_Year insert_view = new viewmodelPay_Date_Year(
                                PrivaLix.CoreClock.getDate(Current_Calendar_Day, PrivaLix.CoreClock.Clock_Format_Local, App.CultureInfoDE),
                                data.Pay_Date_Day,
                                data.Child_Pay_Number,
                                PrivaLix.CoreClock.getShortMonthName(Current_Calendar_Day, PrivaLix.CoreClock.Clock_Format_Local, App.CultureInfoDE),
                                "(" + PrivaLix.CoreClock.getDayName(Current_Calendar_Day, PrivaLix.CoreClock.Clock_Format_Local, CultureInfo.CurrentCulture, App.CultureInfoDE) + ")"//Gets the day name.
                                );

                            // Marks rows in the month after App.Next_Pay_Month, so a value of 3
                            // greys the April dates. Month runs 1 to 12, so a value of 12 gives 13
                            // and marks no row.
                            if (Current_Calendar_Day.Month == App.Next_Pay_Month + 1)
                            {
                                insert_view.BackgroundColor_Year = Xamarin.Forms.Color.FromHex("e6e6e6");
                            }
                            else
                            {
                                insert_view.BackgroundColor_Year = Xamarin.Forms.Color.Transparent;
                            }

                            Items.Add(insert_view);
                        }
                    }
                    else
                    {
                        Year_Payout_Text_Box.IsVisible = false;
                        Year_Payout_List_Box.IsVisible = false;
                    }


                    // Binds even when the boxes are hidden, leaving the layout with an empty
                    // collection in that case.
                    BindableLayout.SetItemsSource(saved_properties_list, Items);
                }
                else
                {
                    // The handler calls Refresh_View again once DB_Is_Perfect changes.
                    CoreDB_Property.PropertyChanged += CoreDB_PropertyChanged;
                }
            }
            catch (Exception e) { SentryException(e); }
        }

        /// <summary>
        /// Fires on a no-ads change, such as a premium purchase, and rebuilds or hides the ad area.
        /// </summary>
        private void Ad_List_PropertyChanged(object sender, System.EventArgs e)
        {
            #region Ad_List_PropertyChanged
            Refresh_Ad_View();
            #endregion
        }

        private void Refresh_Ad_View()
        {
            #region Refresh_Ad_View
            // Loading runs off the UI thread. Every touch of Ad_Textlink_StackLayout is therefore
            // posted to the main thread.
            Task.Run(async () =>
            {
                // Zeigt Werbung an.
                if (Get<bool>("Ads_Allowed_Show"))
                {
                    //Show Ad Lable
                    MainThread.BeginInvokeOnMainThread(() => { Ad_Textlink_StackLayout.IsVisible = true; });

                    string Placement_ID = PrivaLix.config.CoreAdsConfig.InternalAds_Textlink_Placement_ID_Android;
                    // Android is the default, and only an iOS runtime switches to the iOS
                    // placement.
                    if (Device.RuntimePlatform == "iOS") { Placement_ID = PrivaLix.config.CoreAdsConfig.InternalAds_Textlink_Placement_ID_iOS; }

                    PrivaLix.ads.Textview InternalAdsTextlinkView = new PrivaLix.ads.Textview()
                    {
                        Placement_ID = Placement_ID,
                        SubCode = "Calendar_Year"
                    };


                    // Loads on the background thread before the view is posted to the layout.
                    InternalAdsTextlinkView.LoadAd();
                    // Each call replaces the earlier ad view, so repeated NoAds changes while ads
                    // are allowed keep one text link.
                    MainThread.BeginInvokeOnMainThread(() => { Ad_Textlink_StackLayout.Children.Clear(); Ad_Textlink_StackLayout.Children.Add(InternalAdsTextlinkView); });
                }
                else
                {
                    MainThread.BeginInvokeOnMainThread(() => { Ad_Textlink_StackLayout.IsVisible = false; });
                }
            });
            #endregion
        }

        /// <summary>
        /// Reacts only to Child_Benefit_End_Number. The rebuild is posted to the main thread
        /// because Refresh_View changes views.
        /// </summary>
        private void CoreRun_Instance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                CoreLog.debug("tabCalender_Year_List CoreRun_Instance_PropertyChanged " + e.PropertyName);

                switch (e.PropertyName)
                {
                    case "Child_Benefit_End_Number":
                        {
                            // Refresh Calendar and next Pay List
                            MainThread.BeginInvokeOnMainThread(() => { Refresh_View(); });
                            break;
                        }
                }
            }
            catch (Exception ex) { SentryException(ex); }
        }

        /// <summary>
        /// Attached only while the database was not ready. On DB_Is_Perfect it calls Refresh_View
        /// directly on the raising thread, and that call detaches this handler once the database is
        /// ready.
        /// </summary>
        private void CoreDB_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                CoreLog.debug("App PropertyChanged " + e.PropertyName);

                switch (e.PropertyName)
                {
                    case "DB_Is_Perfect":
                        {
                            Refresh_View();
                            break;
                        }
                }
            }
            catch (Exception ex) { SentryException(ex); }
        }
    }
}
