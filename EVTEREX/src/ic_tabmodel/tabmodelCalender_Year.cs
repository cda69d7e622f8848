/*
 * Builds the payout dates of one year for the user's pay number as viewmodelPay_Date_Year rows.
 * Each row holds the formatted date, the day, the pay number, the short month name and the
 * weekday. The row of the month after Pagemodel_Global_Instance.Next_Pay_Month is shaded. The list
 * is published to Year_List_OC on the UI thread, and it stays empty when the pay number setting is
 * "" or "50".
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using PrivaLix;
using PrivaLix.debug;
using EVTEREX.ic_db;
using EVTEREX.evnetixmodel;
using EVTEREX.ic_viewmodel;
using Xamarin.Essentials;
using Color = System.Drawing.Color;

namespace EVTEREX.ic_tabmodel
{
    public class tabmodelCalender_Year
    {
        public int Calendar_Year { get; set; }
        public ObservableCollection<viewmodelPay_Date_Year> Year_List_OC { get; set; }

        public tabmodelCalender_Year(int Calendar_Year_In)
        {
            Calendar_Year = Calendar_Year_In;

            try
            {
                var Child_Pay_Number = "";
                if (!string.IsNullOrWhiteSpace(CoreRun.Get<string>("Child_Benefit_End_Number", null)))
                {
                    Child_Pay_Number = CoreRun.Get<string>("Child_Benefit_End_Number", null);
                }
                
                var Items = new ObservableCollection<viewmodelPay_Date_Year>();

                // Only an empty string or "50" skips the query. A missing setting returns null and
                // passes this test, but it is then bound as a null parameter, which an SQL
                // equality never matches, so the list stays empty.
                if(CoreRun.Get<string>("Child_Benefit_End_Number", null) != "" && CoreRun.Get<string>("Child_Benefit_End_Number", null) != "50")
                {
                    // The year digits followed by "%" match every month of that year for the saved
                    // pay number.
                    var Calendar_List = CoreDB.Query<table_pay_date_list>(
                        "select * from pay_date_list where Pay_Date like ? and Child_Pay_Number=? order by Child_Pay_Number ASC",
                        Calendar_Year + "%",
                        CoreRun.Get<string>("Child_Benefit_End_Number", null));
                    foreach (var Calendar_Data in Calendar_List)
                    {
                        var Calendar_Date = DateTime.ParseExact(Calendar_Data.Pay_Date, "yyyy-MM-dd", App.CultureInfoDE);
                        var Calendar_Item = new viewmodelPay_Date_Year(
                            CoreClock.getDate(Calendar_Date, CoreClock.Clock_Format_Local, App.CultureInfoDE),
                            Calendar_Data.Pay_Date_Day,
                            Calendar_Data.Child_Pay_Number,
                            CoreClock.getShortMonthName(Calendar_Date, CoreClock.Clock_Format_Local, App.CultureInfoDE),
                            "(" + CoreClock.getDayName(Calendar_Date, CoreClock.Clock_Format_Local,
                                System.Globalization.CultureInfo.CurrentCulture, App.CultureInfoDE) + ")");

                        // The month is compared with Next_Pay_Month plus one. Example: a
                        // Next_Pay_Month of 4 shades the row of month 5; every other row gets a
                        // transparent background.
                        if (Calendar_Date.Month == Pagemodel_Holder.Pagemodel_Global_Instance.Next_Pay_Month + 1)
                        {
                            Calendar_Item.BackgroundColor_Year = (Color) (Xamarin.Forms.Color.FromHex("e6e6e6"));
                        }
                        else
                        {
                            Calendar_Item.BackgroundColor_Year = (Color) Xamarin.Forms.Color.Transparent;
                        }

                        Items.Add(Calendar_Item);
                    }
                }

                // The list is assigned through the UI thread. An empty result still replaces
                // Year_List_OC with an empty collection.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    Year_List_OC = Items;
                });
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
        }
    }
}
