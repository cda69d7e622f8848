/*
 * Handles start-up and scheduling tasks around stored preferences and the local pay_date_list
 * table. DoAfterInit moves old preference keys to new ones and normalises
 * Child_Benefit_End_Number. SelectPayMonth then uses that number to choose a pay_date_list row and
 * derive the month index of the next payment. The calendar methods compare a server-reported
 * version with Termin_Version. The force path rebuilds the table from a downloaded pipe-delimited
 * CSV through Calendar_List_Create_New, then clears the child payout cache and stores the version.
 * The calendar and pay-month methods report errors through CoreExceptionHandler instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

using Xamarin.Forms;
using PrivaLix;
using Xamarin.Essentials;
using System.Globalization;
using PrivaLix.config;
using Forms9Patch;

using Newtonsoft.Json;
using System.Net.Http;
using System.Net;
using PrivaLix.debug;

using CsvHelper;
using CsvHelper.Configuration;
using System.Linq;
using System.IO;

namespace EVTEREX.ic_class
{
    class classSystem
    {
        public static Int32 New_App_Version;

        /// <summary>
        /// The one instance App.Check_Kinderbonus runs its check on.
        /// </summary>
        public static classSystem Run_Instance = new classSystem();

        /// <summary>
        /// The child-bonus (Kinderbonus) check: asks the server (page kg_kinderbonus_check, at most
        /// every 14 days) for the bonus months and amounts; on a change App.Month_Bonus_Sync_DB
        /// stores them, clears the payout cache and recalculates the children's amounts.
        /// </summary>
        public async Task<bool> Kinderbonus_Check_Feedback_And_CalcCase()
        {
            CoreLog.debug("classSystem Kinderbonus_Check_Feedback_And_CalcCase start", false);
            App.Month_Bonus_Sync_DB();
            return true;
        }

        /// <summary>
        /// Each old key is removed after its value is copied, so a later run skips that step.
        /// </summary>
        public static void DoAfterInit()
        {
            if (CorePreferences.ContainsKey("Mobile_Device_Allowed_Commercial2"))
            {
                // This migration sits outside any try, so an exception here leaves DoAfterInit and
                // reaches the caller.
                CoreRun.Save<bool>("Mobile_Device_Allowed_Commercial", (bool)CoreRun.Get<bool>("Mobile_Device_Allowed_Commercial2"));
                CoreRun.Remove("Mobile_Device_Allowed_Commercial2");
            }

            try
            {
                if (CorePreferences.ContainsKey("Notification_Show"))
                {
                    CoreRun.Save<bool>("Notification_Child_Benefit", (bool)CoreRun.Get<bool>("Notification_Show"));
                    CoreRun.Remove("Notification_Show");
                }
            } catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }

            bool must_override = false;

            // Both probes pass true as the third argument. A throw from the string read marks the
            // stored value as not string-typed, which triggers the int probe below.
            try {
                CoreLog.debug("classSystem Child_Benefit_End_Number test string", false);
                string test_this = CoreRun.Get<string>("Child_Benefit_End_Number", null, true);
                CoreLog.debug("classSystem Child_Benefit_End_Number match string", false);
            } catch {
                must_override = true;
            }
            if (must_override)
            {
                try
                {
                    CoreLog.debug("classSystem Child_Benefit_End_Number test int", false);
                    int test_this = CoreRun.Get<int>("Child_Benefit_End_Number", null, true);
                    CoreLog.debug("classSystem Child_Benefit_End_Number match int", false);
                    // A stored int is rewritten as text, for example 7 becomes "7". If neither
                    // read succeeds, the catch resets the value to "".
                    CoreRun.Save<string>("Child_Benefit_End_Number", test_this.ToString());
                    CoreLog.debug("classSystem Child_Benefit_End_Number saved as string", false);
                }
                catch {
                    CoreLog.debug("classSystem Child_Benefit_End_Number nothing match, override", false);
                    CoreRun.Save<string>("Child_Benefit_End_Number", "");
                }
            }

            // After this, only empty values, single-character values and "50" survive: "7" stays,
            // and "12" is cleared.
            if (CoreRun.Get<string>("Child_Benefit_End_Number").Length > 1 && CoreRun.Get<string>("Child_Benefit_End_Number") != "50")
            {
                CoreLog.debug("CoreRun delete Child_Benefit_End_Number", false);
                CoreRun.Save<string>("Child_Benefit_End_Number", "");
            }

        }

        /// <summary>
        /// Returns the month of the next payout as a zero-based index, from 0 to 11. With a pay
        /// number set (neither "" nor "50"), it takes that number's earliest day in the current
        /// month. Otherwise, it takes the latest day in the month across all numbers.
        /// </summary>
        public static int SelectPayMonth(){

            CoreLog.debug("classSystem SelectPayMonth start",false);

            DateTime Today_Timestamp = DateTime.Now;
            DateTime Pay_Timestamp = DateTime.Now;
            try {
                string Pay_Number_Where = "";
                object[] Pay_Number_Args = new object[0];
                if (CoreRun.Get<string>("Child_Benefit_End_Number") != "" && CoreRun.Get<string>("Child_Benefit_End_Number") != "50")
                {
                    Pay_Number_Where = " and Child_Pay_Number=? order by Pay_Date_Day ASC";
                    Pay_Number_Args = new object[] { CoreRun.Get<string>("Child_Benefit_End_Number") };
                } else {
                    Pay_Number_Where = " order by Pay_Date_Day DESC";
                }

                // The LIKE pattern is the current year and month followed by %. Pay_Date must
                // therefore be stored as yyyy-MM-dd, both for this match and for the ParseExact
                // below.
                string Year_Month_String = Pay_Timestamp.ToString("yyyy-MM-", CultureInfo.CurrentCulture);
                // The pay-number argument is appended after the LIKE argument so that the ?
                // placeholders bind in order. With no matching row, Pay_Timestamp stays at the
                // current time.
                var query = CoreDB.Query<ic_db.table_pay_date_list>("select * from pay_date_list where Pay_Date like ?" + Pay_Number_Where + " limit 1", new object[] { Year_Month_String + "%" }.Concat(Pay_Number_Args).ToArray());
                foreach (var stuff in query)
                {
                    CoreLog.debug("pageMain read out " + stuff.Pay_Date, false);
                    Pay_Timestamp = DateTime.ParseExact(stuff.Pay_Date, "yyyy-MM-dd", CultureInfo.CurrentCulture);
                }
                CoreLog.debug("classSystem SelectPayMonth " + Pay_Timestamp.ToString("yyyy-MM-dd", CultureInfo.CurrentCulture) + " " + Today_Timestamp.ToString("yyyy-MM-dd", CultureInfo.CurrentCulture), false);
                // Five days are added, then a Saturday moves two more days and a Sunday one more,
                // so both land on Monday.
                Pay_Timestamp = Pay_Timestamp.AddDays(5);
                if (Pay_Timestamp.DayOfWeek == DayOfWeek.Saturday)
                {
                    Pay_Timestamp = Pay_Timestamp.AddDays(2);
                }
                else if (Pay_Timestamp.DayOfWeek == DayOfWeek.Sunday)
                {
                    Pay_Timestamp = Pay_Timestamp.AddDays(1);
                }
                // If the shifted date is already before now, the same day next month is used.
                // AddMonths clamps to a shorter month's last day, and the weekend shift is not
                // applied again.
                if (Pay_Timestamp < Today_Timestamp)
                {
                    CoreLog.debug("classSystem SelectPayMonth add month " + Pay_Timestamp.ToString("yyyy-MM-dd", CultureInfo.CurrentCulture) + " " + Today_Timestamp.ToString("yyyy-MM-dd", CultureInfo.CurrentCulture), false);
                    Pay_Timestamp = Pay_Timestamp.AddMonths(1);

                }
                CoreLog.debug("classSystem SelectPayMonth " + Pay_Timestamp.ToString("yyyy-MM-dd", CultureInfo.CurrentCulture) + " " + Today_Timestamp.ToString("yyyy-MM-dd", CultureInfo.CurrentCulture), false);

            } catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }

            return (Pay_Timestamp.Month - 1);
        }

        /// <summary>
        /// Runs only when CoreClock.checkDaysDiffs accepts the stored timestamp against a 7-day
        /// span, or when no version is stored (0). The timestamp is saved before the request, so a
        /// failed request is not repeated until the span passes again. A newer server version only
        /// triggers CoreDB.Layer_Show_Refresh; Termin_Version is not changed here.
        /// </summary>
        public async static Task<bool> Calendar_List_Check_Online() {

            CoreLog.debug("classSystem Calendar_List_Check_Online start", false);

            try
            {
                DateTime Check_TimeStamp = (DateTime)CoreRun.Get<DateTime>("Termin_Last_Update_DateTime");
                CoreLog.debug("Termin_Last_Update_DateTime is " + Check_TimeStamp.ToString(), false);
                if (CoreClock.checkDaysDiffs(Check_TimeStamp, CoreClock.Clock_Format_UTC, 7) || (int)CoreRun.Get<int>("Termin_Version") == 0)
                {
                    CoreRun.Save<DateTime>("Termin_Last_Update_DateTime", (DateTime)CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC));
                    int Termine_Version_Online = 0;

                    Dictionary<string, string> API_Parameters_Termine_Version = new Dictionary<string, string>(){
                        {"page" , "kg_termine_version"},
                    };
                    Dictionary<string, object> return_dict_termine = CoreAPP_API.PostJSONObjectToURL(CoreConfig.API_URL, API_Parameters_Termine_Version, true);
                    if (return_dict_termine.ContainsKey("Status"))
                    {
                        string Status_return_API_termine = return_dict_termine["Status"].ToString();
                        // Status must be the text "1"; otherwise the online version stays 0.
                        // Non-numeric Termine_Version text makes Int32.Parse throw, and the catch
                        // reports it.
                        if (Status_return_API_termine == "1")
                        {
                            Termine_Version_Online = Int32.Parse(return_dict_termine["Termine_Version"].ToString());
                        }
                    }

                    if (Termine_Version_Online > (int)CoreRun.Get<int>("Termin_Version"))
                    {
                        CoreDB.Layer_Show_Refresh();
                    }
                }
            } catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
            return true;
        }

        /// <summary>
        /// Always rebuilds the table. The version stored is the larger of
        /// ConfigProject.Termin_Version and the server value: for example, 5 and 3 store 5. A
        /// failed version request leaves the server value at 0.
        /// </summary>
        public async static Task<bool> Calendar_List_Force_Fill_Async()
        {
            CoreLog.debug("classSystem Calendar_List_Force_Fill start", false);

            try
            {
                Dictionary<string, string> API_Parameters_Termine_Version = new Dictionary<string, string>(){
                        {"page" , "kg_termine_version"},
                    };
                Dictionary<string, object> return_dict_termine = CoreAPP_API.PostJSONObjectToURL(CoreConfig.API_URL, API_Parameters_Termine_Version, false);
                int Termine_Version_Online = 0;
                if (return_dict_termine.ContainsKey("Status"))
                {
                    string Status_return_API_termine = return_dict_termine["Status"].ToString();
                    if (Status_return_API_termine == "1")
                    {
                        Termine_Version_Online = Int32.Parse(return_dict_termine["Termine_Version"].ToString());
                    }
                }
                int Termine_Version = ConfigProject.Termin_Version;
                if (Termine_Version < Termine_Version_Online)
                {
                    Termine_Version = Termine_Version_Online;
                }
                bool do_update = await Calendar_List_Create_New(Termine_Version);
                return do_update;
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
            return true;
        }

        /// <summary>
        /// All rows are deleted before downloading. If the request or parse then throws, the table
        /// stays empty, Termin_Version keeps its old value, and Must_Fill_Empty_DB is not removed.
        /// </summary>
        private async static Task<bool> Calendar_List_Create_New(int Termine_Version_Online) {

            CoreLog.debug("classSystem Calendar_List_Create_New start", false);

            try {
                CoreDB.Execute("DELETE FROM pay_date_list where 1");


                // Columns split on '|' and values parse with the invariant culture. Header names
                // map to Pay_Date, Child_Pay_Number and Pay_Date_Day.
                var CSV_Config = new CsvConfiguration(CultureInfo.InvariantCulture)
                {
                    Delimiter = "|"
                };
                Dictionary<string, string> API_Parameters_List = new Dictionary<string, string>(){
                        {"APP_HASH" , CoreConfig.API_URL_Hash},
                        {"page" , "kg_termine"},
                        {"Get_Version" , "1.1"},
                    };

                // The parameters go out as a form-encoded UTF-8 body. ContentLength is set from
                // the byte count before the request stream is opened and written.
                WebRequest webReq = WebRequest.Create(CoreConfig.API_URL);
                webReq.Method = "POST";
                string postData = CoreAPP_API.GetPostDataString(API_Parameters_List);
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(postData);
                webReq.ContentType = "application/x-www-form-urlencoded";
                webReq.ContentLength = bytes.Length;
                Stream os = webReq.GetRequestStream();
                os.Write(bytes, 0, bytes.Length);
                os.Close();

                using (var response = webReq.GetResponse() as HttpWebResponse)
                {
                    using (var streamReader = new StreamReader(response.GetResponseStream()))
                    using (var csv = new CsvReader(streamReader, CSV_Config))
                    {
                        // Read and then ReadHeader must run before GetRecords so that the first
                        // line is taken as the header.
                        csv.Read();
                        csv.ReadHeader();
                        var Records_Object = csv.GetRecords<ic_db.table_pay_date_list>().ToList();

                        CoreLog.debugJSON("classSystem Calendar_List_Create_New got some data", Records_Object, false);
                        CoreDB.InsertAll(Records_Object, true);
                        CoreLog.debug("classSystem Calendar_List_Create_New insert done", false);
                    }
                }

                // The cache reset is queued on the main thread and can run after Termin_Version is
                // saved below.
                MainThread.BeginInvokeOnMainThread(() => {
                    App.Reset_Child_Payout_Cache();
                });
                CoreRun.Save<int>("Termin_Version", Termine_Version_Online);
                if (CorePreferences.ContainsKey("Must_Fill_Empty_DB"))
                {
                    CoreRun.Remove("Must_Fill_Empty_DB");
                }

            } catch (Exception ex) {
                CoreExceptionHandler.SentryException(ex);
            }
            return true;
        }
    }
}
