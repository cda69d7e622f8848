/*
 * Builds the list of payout dates of all pay numbers for one month from pay_date_list. Each row
 * becomes a viewmodelPay_Date holding a formatted date, the day, the pay number and the weekday in
 * parentheses. Rows are matched by the "yyyy-MM" prefix of their Pay_Date text, and the result is
 * published to Month_List_OC on the UI thread.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using PrivaLix;
using PrivaLix.debug;
using EVTEREX.ic_db;
using EVTEREX.ic_viewmodel;
using Xamarin.Essentials;

namespace EVTEREX.ic_tabmodel
{
    public class tabmodelCalender_Month
    {
        public DateTime Calendar_Date { get; set; }
        public string Calendar_Date_Short { get; set; }
        public ObservableCollection<viewmodelPay_Date> Month_List_OC { get; set; }

        public tabmodelCalender_Month(DateTime Calendar_Date_In)
        {
            Calendar_Date = Calendar_Date_In;
            // The month key is formatted with the German culture, giving a prefix of the
            // "yyyy-MM-dd" Pay_Date strings parsed below.
            Calendar_Date_Short = Calendar_Date.ToString("yyyy-MM", App.CultureInfoDE);

            try
            {
                var Child_Pay_Number = "";
                if (!string.IsNullOrWhiteSpace(CoreRun.Get<string>("Child_Benefit_End_Number", null)))
                {
                    Child_Pay_Number = CoreRun.Get<string>("Child_Benefit_End_Number", null);
                }

                var Items = new ObservableCollection<viewmodelPay_Date>();
                // The LIKE pattern appends "%" to the month key, so every day of that month
                // matches; rows come back ordered by pay number.
                var Calendar_List = CoreDB.Query<table_pay_date_list>("select * from pay_date_list where Pay_Date like ? order by Child_Pay_Number ASC", Calendar_Date_Short + "%");
                foreach (var Calendar_Data in Calendar_List)
                {
                    // This local hides the Calendar_Date property inside the loop. A Pay_Date not
                    // in "yyyy-MM-dd" form throws, which ends the loop and is reported, leaving
                    // Month_List_OC unset.
                    var Calendar_Date = DateTime.ParseExact(Calendar_Data.Pay_Date,"yyyy-MM-dd", App.CultureInfoDE);
                    Items.Add(new viewmodelPay_Date(
                        CoreClock.getDate(Calendar_Date, CoreClock.Clock_Format_Local, App.CultureInfoDE),
                        Calendar_Data.Pay_Date_Day, 
                        Calendar_Data.Child_Pay_Number, 
                        "("+CoreClock.getDayName(Calendar_Date, CoreClock.Clock_Format_Local, System.Globalization.CultureInfo.CurrentCulture, App.CultureInfoDE)+")"));
                }
                 
                // The list is assigned through the UI thread. When the constructor runs on another
                // thread, the property may still be null right after it returns.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    Month_List_OC = Items;
                });
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
        }
    }
}
