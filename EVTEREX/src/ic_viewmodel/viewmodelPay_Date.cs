/*
 * Display row for one payout date in the month list. The background is recomputed on each read, so
 * it follows the current Child_Benefit_End_Number setting.
 */
using PrivaLix;
using EVTEREX.ic_db;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace EVTEREX.ic_viewmodel
{
    public class viewmodelPay_Date
    {
        public string Pay_Date { get; set; }
        public int Pay_Date_Day { get; set; }
        public int Child_Pay_Number { get; set; }
        public string Pay_Date_Week_Day { get; set; }

        public Color BackgroundColor
        {
            get
            {
                // The int pay number is compared as text with the saved setting. A matching row
                // gets the highlight colour; all others stay transparent, including when the
                // setting is missing.
                if (Child_Pay_Number.ToString() == CoreRun.Get<string>("Child_Benefit_End_Number", null))
                {
                    return Color.FromHex("e6e6e6");
                }

                return Color.Transparent;
            }
        }

        public viewmodelPay_Date(string Pay_Date, int Pay_Date_Day, int Child_Pay_Number, string Pay_Date_Week_Day)
        {
            this.Pay_Date = Pay_Date;
            this.Pay_Date_Day = Pay_Date_Day;
            this.Child_Pay_Number = Child_Pay_Number;
            this.Pay_Date_Week_Day = Pay_Date_Week_Day;
        }
    }
}
