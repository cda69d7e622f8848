/*
 * Shows one month's payment dates in a Xamarin.Forms view, with an optional internal text-link ad
 * below them. Refresh_View reads the pay_date_list rows whose Pay_Date starts with Calendar_Date
 * and turns each row into a viewmodelPay_Date in Items. If the database is not ready yet, it
 * subscribes to CoreDB_Property.PropertyChanged, and a later DB_Is_Perfect notification calls it
 * again. Refresh_Ad_View works on a background task and marshals every layout change back to the
 * main thread.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using PrivaLix;
using PrivaLix.debug;

using System;
using System.Threading.Tasks;

using System.ComponentModel;
using System.Collections.ObjectModel;

using PrivaLix.ads;
using PrivaLix.config;
using static PrivaLix.CoreDB;
using Xamarin.Essentials;
using System.Collections.Generic;
using EVTEREX.ic_db;
using EVTEREX.ic_viewmodel;
using EVTEREX.evnetixmodel;

namespace EVTEREX.evnetix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class viewCalender_Month : ContentView
    {
        /// <summary>
        /// Prefix matched against Pay_Date with a trailing SQL wildcard, so it must be set before
        /// Refresh_View runs.
        /// </summary>
        internal string Calendar_Date;
        /// <summary>
        /// Replaced with a new collection on every successful refresh rather than cleared.
        /// </summary>
        internal ObservableCollection<viewmodelPay_Date> Items;

        public viewCalender_Month()
        {
            try
            {
                CoreLog.debug("viewCalender_Month start");
                InitializeComponent();

                // The bindings come from a shared page model held by Pagemodel_Holder, not from
                // this view's own fields.
                BindingContext = Pagemodel_Holder.Pagemodel_Calender_Month_Instance;
            }
            catch (Exception ex)
            {
                // Errors are reported rather than rethrown, so creating the view never throws.
                CoreExceptionHandler.SentryException(ex);
            }
        }

        private void Ad_List_PropertyChanged(object sender, System.EventArgs e)
        {
            Refresh_Ad_View();
        }

        public void Refresh_View()
        {
            
            try
            {
                CoreLog.debug("tabCalender_Month Refresh_View with Calendar_Date_In " + Calendar_Date);

                if (CoreDB_Property.DB_Is_Perfect)
                {
                    // Detaching the handler once the database is ready stops later DB_Is_Perfect
                    // notifications from triggering more refreshes; removing a handler that is not
                    // attached does nothing.
                    CoreDB_Property.PropertyChanged -= CoreDB_PropertyChanged;

                    Items = new ObservableCollection<viewmodelPay_Date>();

                    // The prefix is passed as a parameter, and the rows are sorted by
                    // Child_Pay_Number.
                    List<table_pay_date_list> datum = PrivaLix.CoreDB.Query<table_pay_date_list>("select * from pay_date_list where Pay_Date like ? order by Child_Pay_Number ASC", Calendar_Date + "%");

                    foreach (table_pay_date_list list in datum)
                    {
                        // ParseExact throws if Pay_Date is not in yyyy-MM-dd form. The catch below
                        // then ends the loop with Items only partly filled.
                        System.DateTime sDate = System.DateTime.ParseExact(list.Pay_Date, "yyyy-MM-dd",
                                     App.CultureInfoDE);
                        // Each entry holds the local-format date, the stored day value, the
                        // payment number and the day name in parentheses.
                        Items.Add(new viewmodelPay_Date(
                            CoreClock.getDate(sDate, CoreClock.Clock_Format_Local, App.CultureInfoDE),
                            list.Pay_Date_Day,
                            list.Child_Pay_Number,
                            "(" + CoreClock.getDayName(sDate, CoreClock.Clock_Format_Local, System.Globalization.CultureInfo.CurrentCulture, App.CultureInfoDE) + ")"
                        ));
                    }
                }
                else
                {
                    // The view waits for the database to report DB_Is_Perfect and then retries
                    // through CoreDB_PropertyChanged.
                    CoreDB_Property.PropertyChanged += CoreDB_PropertyChanged;
                }

            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
        }

        private void Refresh_Ad_View()
        {
            // Runs on the thread pool, so every change to Ad_Textlink_StackLayout goes through
            // BeginInvokeOnMainThread.
            Task.Run(async () =>
            {
                if (PrivaLix.CoreRun.Get<bool>("Ads_Allowed_Show"))
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        Ad_Textlink_StackLayout.IsVisible = true;
                    });

                    // The placement ID set here is overwritten by the platform check that follows.
                    Textview InternalAdsTextlinkView = new Textview()
                    {
                        Placement_ID = CoreAdsConfig.InternalAds_Textlink_Placement_ID_iOS
                    };

                    if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
                    {
                        InternalAdsTextlinkView.Placement_ID = CoreAdsConfig.InternalAds_Textlink_Placement_ID_iOS;
                    }
                    else
                    {
                        InternalAdsTextlinkView.Placement_ID = CoreAdsConfig.InternalAds_Textlink_Placement_ID_Android;
                    }

                    InternalAdsTextlinkView.LoadAd();

                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        // Each run with ads allowed appends another ad view to the layout.
                        Ad_Textlink_StackLayout.Children.Add(InternalAdsTextlinkView);
                    });

                } else
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        Ad_Textlink_StackLayout.IsVisible = false;
                    });
                }
                
            });

        }


        // page property changed
        private void CoreRun_Instance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // debug
                CoreLog.debug("tabCalender_Month CoreRun_Instance_PropertyChanged " + e.PropertyName);

                // Only Child_Benefit_End_Number leads to a refresh, and that refresh is queued on
                // the main thread.
                switch (e.PropertyName)
                {
                    case "Child_Benefit_End_Number":
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            Refresh_View();
                        });
                        break;

                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
        }

        // propertchanged app
        private void CoreDB_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                CoreLog.debug("App PropertyChanged " + e.PropertyName);

                switch (e.PropertyName)
                {
                    case "DB_Is_Perfect":
                        // Refresh_View checks DB_Is_Perfect again and detaches this handler once
                        // the flag is true.
                        Refresh_View();
                        break;

                    default:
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
