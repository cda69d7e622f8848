/*
 * Prepares the detail view of one month. It finds the earliest payout date for the user's pay
 * number, derives the day the money reaches the account, and fills the amount, date and bonus
 * texts. The monthly sums come from run settings keyed "Child_Benefit_<yyyy-MM>_Sum" and
 * "_Bonus_Sum". They are computed from the global child list only while the sum is missing, and
 * reused on later constructions of the same month. The bonus notice appears only for a non-empty
 * bonus sum other than "0", and it uses a configured payout date when the month has one.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using PrivaLix;
using PrivaLix.debug;
using PrivaLix.helper;
using EasyCalendarControl;
using EVTEREX.ic_class;
using EVTEREX.ic_db;
using EVTEREX.evnetixmodel;
using EVTEREX.ic_viewmodel;

namespace EVTEREX.ic_tabmodel
{
    public class tabmodelCalender_Month_Detail
    {
        public DateTime Calendar_Date { get; set; }
        public string Calendar_Date_Short { get; set; }
        
        public DateTime Calendar_Detail_Child_Pay_Date { get; set; }
        
        public string Child_Pay_Amount_Text { get; set; }
        public string Child_Pay_Date_Text { get; set; }
        public string Child_Pay_Date_Account_Text { get; set; }
        public string Child_Bonus_HtmlText { get; set; }
        public bool Child_Bonus_Visible { get; set; }
        
        public Calendar_Date_Marker_List Calendar_Detail_Marker_List_Prepare { get; set; }

        public tabmodelCalender_Month_Detail(DateTime Calendar_Date_In)
        {
            Calendar_Date = Calendar_Date_In;
            Calendar_Date_Short = Calendar_Date.ToString("yyyy-MM", App.CultureInfoDE);
            
            try
            {
                // A blank or missing Child_Benefit_End_Number leaves an empty pay number for the
                // query below.
                var Child_Pay_Number = "";
                if (!string.IsNullOrWhiteSpace(CoreRun.Get<string>("Child_Benefit_End_Number", null)))
                {
                    Child_Pay_Number = CoreRun.Get<string>("Child_Benefit_End_Number", null);
                }
                
                // Ordering by Pay_Date_Day with limit 1 picks the earliest payout day of the month
                // for this pay number. When no row is found, both dates and both date texts stay
                // unset.
                var Calendar_List = CoreDB.Query<table_pay_date_list>("select * from pay_date_list where Pay_Date like ? and Child_Pay_Number=? order by Pay_Date_Day ASC limit 1", Calendar_Date_Short + "%", Child_Pay_Number);
                if (Calendar_List.Count > 0)
                {
                    // Calendar_Detail_Child_Pay_Date first holds the payout date and, after the
                    // following steps, the account date.
                    Calendar_Detail_Child_Pay_Date       = DateTime.ParseExact(Calendar_List[0].Pay_Date, "yyyy-MM-dd", App.CultureInfoDE);
                    var Payout_Date = Calendar_Detail_Child_Pay_Date;
                    Child_Pay_Date_Text = CoreClock.getDate(Calendar_Detail_Child_Pay_Date, CoreClock.Clock_Format_Local, App.CultureInfoDE);
                        
                    // Das Konto wird erst am Tag danach aufgefüllt
                    Calendar_Detail_Child_Pay_Date = Calendar_Detail_Child_Pay_Date.AddDays(1);
                        
                    // A Saturday moves forward two days and a Sunday one day, so both land on
                    // Monday. Example: a Friday payout gives Saturday and then Monday as the
                    // account date, while a Wednesday payout gives Thursday.
                    if (Calendar_Detail_Child_Pay_Date.DayOfWeek == DayOfWeek.Saturday)
                    {
                        Calendar_Detail_Child_Pay_Date = Calendar_Detail_Child_Pay_Date.AddDays(2);
                    }
                    else if (Calendar_Detail_Child_Pay_Date.DayOfWeek == DayOfWeek.Sunday)
                    {
                        Calendar_Detail_Child_Pay_Date = Calendar_Detail_Child_Pay_Date.AddDays(1);
                    }
                        
                    Child_Pay_Date_Account_Text = CoreClock.getDate(Calendar_Detail_Child_Pay_Date, CoreClock.Clock_Format_Local, App.CultureInfoDE);
                }
                    
                // Berechnung neu durchführen
                if (Calendar_List.Count > 0 && string.IsNullOrWhiteSpace(CoreRun.Get<string>("Child_Benefit_" + Calendar_Date_Short + "_Sum", null)))
                {
                    // Computes only when a pay date row was found and no sum is cached for this
                    // month. It works on a copy of the global child list and uses the account
                    // date, not the payout date. The bonus sum is saved together with the sum.
                    var Calculate_Now = classCalculateChildBenefit.Child_List_Enrich(
                        new ObservableCollection<viewmodelChild_List_Row>(Pagemodel_Holder.Pagemodel_Global_Instance.Child_List_OC),
                        Calendar_Date.Year,
                        Calendar_Date.Month, 
                        Calendar_Detail_Child_Pay_Date
                        );
                    
                    // Both results are stored as text via ToString; because they persist, later
                    // constructions of the same month skip the calculation.
                    CoreRun.Save<string>("Child_Benefit_" + Calendar_Date_Short + "_Sum", Calculate_Now["Child_Benefit_Sum"].ToString());
                    CoreRun.Save<string>("Child_Benefit_" + Calendar_Date_Short + "_Bonus_Sum", Calculate_Now["Child_Benefit_Bonus_Sum"].ToString());
                }
                    
                // When no sum is cached, the null value concatenates as empty, leaving only "
                // Euro".
                Child_Pay_Amount_Text = CoreRun.Get<string>("Child_Benefit_" + Calendar_Date_Short + "_Sum", null) + " Euro";
                // The bonus block runs unless the cached bonus sum is exactly "0" or empty; a
                // missing (null) value passes both tests.
                if (CoreRun.Get<string>("Child_Benefit_" + Calendar_Date_Short + "_Bonus_Sum", null) != "0" 
                    && CoreRun.Get<string>("Child_Benefit_" + Calendar_Date_Short + "_Bonus_Sum", null) != "")
                {
                    // By default the bonus date is the day after the account date, moved past a
                    // weekend in the same way. Example: a Monday account date gives Tuesday; a
                    // Friday account date gives Saturday and then Monday.
                    var Bonus_Date = Calendar_Detail_Child_Pay_Date.AddDays(1);
                    if (Bonus_Date.DayOfWeek == DayOfWeek.Saturday)
                    {
                        Bonus_Date = Bonus_Date.AddDays(2);
                    }
                    else if (Bonus_Date.DayOfWeek == DayOfWeek.Sunday)
                    {
                        Bonus_Date = Bonus_Date.AddDays(1);
                    }
                    var Bonus_Date_Text = CoreClock.getDate(Bonus_Date, CoreClock.Clock_Format_Local, App.CultureInfoDE);
                        
                    // A configured payout list for the month replaces the default date. It is
                    // indexed by the pay number parsed as an int; an empty pay number keeps the
                    // default date.
                    if (ConfigProject.Child_Bonus_Payout_List.ContainsKey(Calendar_Date_Short) && Int32.TryParse(Child_Pay_Number, out int Child_Pay_Index))
                    {
                        // For each month, the configured list holds "yyyy-MM-dd" strings indexed
                        // by pay number. An index outside the list throws and is reported, leaving
                        // the bonus text and its visibility unset.
                        Bonus_Date = DateTime.ParseExact(ConfigProject.Child_Bonus_Payout_List[Calendar_Date_Short][Child_Pay_Index],"yyyy-MM-dd", App.CultureInfoDE);
                        Bonus_Date_Text = CoreClock.getDate(Bonus_Date, CoreClock.Clock_Format_Local, App.CultureInfoDE);
                    }
                
                    Child_Bonus_Visible = true;
                    // The notice joins a red-styled translated "Attention_" label with the
                    // Attention_Text_Bonus2 template. The template is filled with the bonus sum as
                    // {0} and the bonus date text as {1}.
                    Child_Bonus_HtmlText = "<span style=\"color:#ca020d;\">"+ Translator.Instance["Attention_"] +"</span> "+ String.Format(Translator.Instance["Attention_Text_Bonus2"], CoreRun.Get<string>("Child_Benefit_" + Calendar_Date_Short  + "_Bonus_Sum", null), Bonus_Date_Text);
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
        }
    }
}
