/*
 * Display row for one payout date in the year list. The constructor does not set
 * BackgroundColor_Year; tabmodelCalender_Year assigns it after building each row. The property is
 * a System.Drawing.Color, not the Xamarin.Forms type.
 */
using System.Drawing;
using PrivaLix;
using EVTEREX.ic_db;
using EVTEREX.evnetixmodel;
using Newtonsoft.Json.Linq;

namespace EVTEREX.ic_viewmodel
{
    public class viewmodelPay_Date_Year
    {
        public string Pay_Date { get; set; }
        public int Pay_Date_Day { get; set; }
        public int Child_Pay_Number { get; set; }
        public string Pay_Date_Month_Name { get; set; }
        public string Pay_Date_Week_Day { get; set; }
        public Color BackgroundColor_Year { get; set; }

        public viewmodelPay_Date_Year(string Pay_Date, int Pay_Date_Day, int Child_Pay_Number, string Pay_Date_Month_Name, string Pay_Date_Week_Day)
        {
            this.Pay_Date = Pay_Date;
            this.Pay_Date_Day = Pay_Date_Day;
            this.Child_Pay_Number = Child_Pay_Number;
            this.Pay_Date_Month_Name = Pay_Date_Month_Name;
            this.Pay_Date_Week_Day = Pay_Date_Week_Day;
        }
    }
}
