/*
 * Shows the pay dates stored for one calendar period as a list, with an optional text-link ad
 * beneath it. The constructor binds the first list and subscribes to two events: a change to the
 * stored Child_Benefit_End_Number rebuilds the list, and a change to the no-ads state reloads the
 * ad area. Refresh_View reads from CoreDB only once it reports DB_Is_Perfect; before that it
 * subscribes to the database's PropertyChanged event and runs again when that property changes.
 */
using PrivaLix;
using PrivaLix.ads;
using PrivaLix.config;
using PrivaLix.db;
using PrivaLix.debug;
using PrivaLix.helper;
using EVTEREX.ic_db;
using EVTEREX.ic_viewmodel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EVTEREX.evnetix
{

	/// <summary>
	/// tabCalender_List Page
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class tabCalender_List : ContentPage
    {
        /// <summary>
        /// Date prefix used in the LIKE filter of the pay-date query; a month prefix in yyyy-MM
        /// form matches every day of that month.
        /// </summary>
        internal string Calendar_Date;
        /// <summary>
        /// Replaced with a new collection on each successful refresh and bound again, rather than
        /// cleared and refilled.
        /// </summary>
        internal ObservableCollection<viewmodelPay_Date> Items;

        /// <summary>
        /// tabCalender_List Page aufrufen
        /// </summary>
        public tabCalender_List(string Calendar_Date_In)
        {
            try
            {
                CoreLog.debug("tabCalender_List start with Calendar_Date_In " + Calendar_Date_In);
                InitializeComponent();
                Calendar_Date = Calendar_Date_In;

                //Child_Benefit_End_Number_Change Tapped
                TapGestureRecognizer Child_Benefit_End_Number_Change_Tapped = new TapGestureRecognizer();

                // The tap opens the page where the child benefit number is changed; the box
                // holding this view is shown only while that number is "50".
                Child_Benefit_End_Number_Change_Tapped.Tapped += (sender, e) =>
                {
                    CoreMenu.Navigate_To("pageChild_Benefit_Number");
                };
                Child_Benefit_End_Number_Change.GestureRecognizers.Add(Child_Benefit_End_Number_Change_Tapped);

                // The list and the ad area are filled before the change handlers are attached, so
                // the first display does not depend on any event firing.
                Refresh_View();
                Refresh_Ad_View();
                CoreViewmodel.CoreRun_Instance.PropertyChanged += CoreRun_Instance_PropertyChanged;
                CrossCoreAds.On_NoAds_Change += Ad_List_PropertyChanged;
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
        }

        /// <summary>
        /// Liste aktualisieren
        /// </summary>
        public void Refresh_View()
        {
            try
            {
                CoreLog.debug("tabCalender_List Refresh_View with Calendar_Date_In " + Calendar_Date);

                //Hide box unless Number is 50
                Child_Benefit_End_Number_Change_Box.IsVisible = CoreRun.Get<string>("Child_Benefit_End_Number") == "50";

                if (CoreDB.CoreDB_Property.DB_Is_Perfect) //Wenn CoreDB geladen wurde
                {
                    // Once the database is ready, the readiness handler is detached so later
                    // database property changes do not rebuild the list again.
                    CoreDB.CoreDB_Property.PropertyChanged -= CoreDB_PropertyChanged;

                    Items = new ObservableCollection<viewmodelPay_Date>();



                    // The trailing "%" makes this a prefix match on Pay_Date, and rows are ordered
                    // by Child_Pay_Number ascending.
                    List<table_pay_date_list> pay_date_list = CoreDB.Query<table_pay_date_list>("select * from pay_date_list where Pay_Date like ? order by Child_Pay_Number ASC", Calendar_Date + "%");
                    foreach (table_pay_date_list single_list in pay_date_list)
                    {
                        // Pay_Date must be exactly yyyy-MM-dd; any other text throws, the catch
                        // below logs it, and the list is not bound for this refresh.
                        DateTime parsedate = DateTime.ParseExact(single_list.Pay_Date, "yyyy-MM-dd", App.CultureInfoDE);

                        // Each row holds the locally formatted date, the stored day, the child pay
                        // number, and the weekday name in parentheses.
                        Items.Add(new viewmodelPay_Date(CoreClock.getDate(parsedate, CoreClock.Clock_Format_Local, App.CultureInfoDE), single_list.Pay_Date_Day, single_list.Child_Pay_Number, "(" + CoreClock.getDayName(parsedate, CoreClock.Clock_Format_Local, CultureInfo.CurrentCulture, App.CultureInfoDE) + ")"));
                    }

                    BindableLayout.SetItemsSource(saved_properties_list, Items);
                }
                else
                {
                    // The list stays unbound until CoreDB_PropertyChanged sees DB_Is_Perfect and
                    // calls this method again.
                    CoreDB.CoreDB_Property.PropertyChanged += CoreDB_PropertyChanged;
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
        }

        /// <summary>
        /// Werbung erneut laden
        /// </summary>
        private void Ad_List_PropertyChanged(object sender, EventArgs e)
        {
            Refresh_Ad_View();
        }

        /// <summary>
        /// Werbung laden und entsprechende Spalte ein oder ausblenden
        /// </summary>
        private void Refresh_Ad_View()
        {
            // The ad setting is read and the ad loaded on a background task, and every layout
            // change is sent back to the main thread.
            _ = Task.Run(async () =>
            {
                if (CoreRun.Get<bool>("Ads_Allowed_Show")) //Wenn Ads erlaubt sind
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        Ad_Textlink_StackLayout.IsVisible = true;
                    });

                    // The Android placement ID is the default and is replaced only when the
                    // runtime platform is iOS.
                    string InternalAds_Textlink_Placement_ID = CoreAdsConfig.InternalAds_Textlink_Placement_ID_Android;

                    if (Device.RuntimePlatform is "iOS")
                    {
                        InternalAds_Textlink_Placement_ID = CoreAdsConfig.InternalAds_Textlink_Placement_ID_iOS;
                    }

                    Textview InternalAdsTextlinkView = new Textview { Placement_ID = InternalAds_Textlink_Placement_ID, SubCode = "Calendar_Month" };
                    // The ad view is loaded before it replaces any earlier child, so the stack
                    // holds at most one text-link view after each refresh.
                    InternalAdsTextlinkView.LoadAd();

                    MainThread.BeginInvokeOnMainThread(() =>
                    {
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

        /// <summary>
        /// Callback von CrossSecureStorage
        /// </summary>
        private void CoreRun_Instance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                CoreLog.debug("tabCalender_List CoreRun_Instance_PropertyChanged " + e.PropertyName);

                switch (e.PropertyName) //Unterscheidung von verschiedenen Properties
                {
                    // Only this property triggers a rebuild; Refresh_View runs on the main thread
                    // because it updates visibility and the list binding.
                    case "Child_Benefit_End_Number":
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            Refresh_View();
                        });
                        break;
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
        }

        /// <summary>
        /// Callback von Core
        /// </summary>
        private void CoreDB_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                CoreLog.debug("App PropertyChanged " + e.PropertyName);

                switch (e.PropertyName) //Unterscheidung von verschiedenen Properties
                {
                    // This is the readiness signal that Refresh_View waits for; on this call it
                    // finds the database ready and builds the list.
                    case "DB_Is_Perfect":
                        Refresh_View();
                        break;
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
        }
    }
}
