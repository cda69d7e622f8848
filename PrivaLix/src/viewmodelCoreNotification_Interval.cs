/*
 * Works out a reminder window from an interval code such as "2D", "1W", "1M" or a weekday like
 * "Mon". The start comes from the first stored notification of that type and code; if none is
 * stored, the current local time is moved forward by one interval. The constructor then sets the
 * repeat step and an end time. The end time is counted from the current time, not from the start,
 * and depends only on the code.
 */
using System;

using Newtonsoft.Json;

using Xamarin.Forms;
using PrivaLix.service;
using PrivaLix.db;
using PrivaLix.debug;

namespace PrivaLix
{
    public class viewmodelCoreNotification_Interval
    {
        /// <summary>
        /// Either the first matching notification's local time or now moved forward by one
        /// interval.
        /// </summary>
        public DateTime Interval_Start_DateTime { get; set; }
        /// <summary>
        /// Current local time plus a span chosen by End_DateTime.
        /// </summary>
        public DateTime Interval_End_DateTime { get; set; }
        /// <summary>
        /// The raw code passed to the constructor.
        /// </summary>
        public string Interval_In { get; set; } = "";
        /// <summary>
        /// Repeat step: counted codes are kept, weekday codes become "1W", and any other code
        /// leaves "1D".
        /// </summary>
        public string Interval_Run { get; set; } = "1D";

        public viewmodelCoreNotification_Interval(string Resync_Type, string Notification_Interval)
        {
            bool Get_First_DateTime_From_DB = true;
            Interval_Start_DateTime = CoreClock.DateTimeNow(CoreClock.Clock_Format_Local);
            // Set from the current time before any database value, so the end window never depends
            // on the stored start.
            Interval_End_DateTime = Interval_Start_DateTime;

            Interval_In = Notification_Interval;

            // Search StartDate in DB

            table_notification_list Notification_First_By_Type_And_Interval = CoreNotification.First_By_Type_And_Interval(Resync_Type, Interval_In);
            CoreLog.debugJSON("viewmodelCoreNotification_Interval First_By_Type_And_Interval", Notification_First_By_Type_And_Interval);

            if (Notification_First_By_Type_And_Interval != null){
                Interval_Start_DateTime = Notification_First_By_Type_And_Interval.Notification_List_DateTime_Local;
                Get_First_DateTime_From_DB = false; // Use Those time for next Reminder Date
            }

            // The start is computed only when no stored notification was found.
            if (Get_First_DateTime_From_DB){
                Start_DateTime();
            }

            Interval_Run_Check();
            End_DateTime();

            CoreLog.debug("viewmodelCoreNotification_Interval Interval_Run " + Interval_Run + " Interval_Start_DateTime " + Interval_Start_DateTime.ToString() + " Interval_End_DateTime " + Interval_End_DateTime.ToString());

        }

        private void Start_DateTime(){

            if (Interval_In.EndsWith("D"))
            {
                // The count is the single leading character, so "2D" adds 2 days, "3W" adds 21
                // days and "1M" one calendar month.
                Interval_Start_DateTime = Interval_Start_DateTime.AddDays(int.Parse(Interval_In.Substring(0,1)));
            }
            else if (Interval_In.EndsWith("W"))
            {
                Interval_Start_DateTime = Interval_Start_DateTime.AddDays(int.Parse(Interval_In.Substring(0, 1)) * 7);
            }
            else if (Interval_In.EndsWith("M"))
            {
                Interval_Start_DateTime = Interval_Start_DateTime.AddMonths(int.Parse(Interval_In.Substring(0, 1)));
            }
            else if (Interval_In == "Mon")
            {
                // Weekday codes pass the suffix tests above because EndsWith is case-sensitive
                // ("Wed" ends in lowercase d); each moves the start with CoreClock.GetNextWeekday.
                Interval_Start_DateTime = CoreClock.GetNextWeekday(Interval_Start_DateTime,DayOfWeek.Monday);
            }
            else if (Interval_In == "Tue")
            {
                Interval_Start_DateTime = CoreClock.GetNextWeekday(Interval_Start_DateTime, DayOfWeek.Tuesday);
            }
            else if (Interval_In == "Wed")
            {
                Interval_Start_DateTime = CoreClock.GetNextWeekday(Interval_Start_DateTime, DayOfWeek.Wednesday);
            }
            else if (Interval_In == "Thu")
            {
                Interval_Start_DateTime = CoreClock.GetNextWeekday(Interval_Start_DateTime, DayOfWeek.Thursday);
            }
            else if (Interval_In == "Fri")
            {
                Interval_Start_DateTime = CoreClock.GetNextWeekday(Interval_Start_DateTime, DayOfWeek.Friday);
            }
            else if (Interval_In == "Sat")
            {
                Interval_Start_DateTime = CoreClock.GetNextWeekday(Interval_Start_DateTime, DayOfWeek.Saturday);
            }
            else if (Interval_In == "Sun")
            {
                // An unrecognised code matches no branch and leaves the start at the current time.
                Interval_Start_DateTime = CoreClock.GetNextWeekday(Interval_Start_DateTime, DayOfWeek.Sunday);
            }
        }

        private void Interval_Run_Check(){

            if (Interval_In.EndsWith("D"))
            {
                // Counted codes are their own repeat step, e.g. "2W" repeats every two weeks.
                Interval_Run = Interval_In;
            }
            else if (Interval_In.EndsWith("W"))
            {
                Interval_Run = Interval_In;
            }
            else if (Interval_In.EndsWith("M"))
            {
                Interval_Run = Interval_In;
            }
            else if (Interval_In == "Mon")
            {
                // A weekday reminder repeats weekly.
                Interval_Run = "1W";
            }
            else if (Interval_In == "Tue")
            {
                Interval_Run = "1W";
            }
            else if (Interval_In == "Wed")
            {
                Interval_Run = "1W";
            }
            else if (Interval_In == "Thu")
            {
                Interval_Run = "1W";
            }
            else if (Interval_In == "Fri")
            {
                Interval_Run = "1W";
            }
            else if (Interval_In == "Sat")
            {
                Interval_Run = "1W";
            }
            else if (Interval_In == "Sun")
            {
                Interval_Run = "1W";
            }
        }

        private void End_DateTime(){
            // Window lengths by code: "1D" 14 days; "2D" and "3D" one month; "4D" to "6D" and "1W"
            // two months; "2W" and "1M" four months.
            if (Interval_In == "1D")
            {
                Interval_End_DateTime = Interval_End_DateTime.AddDays(14);
            }
            else if (Interval_In == "2D")
            {
                Interval_End_DateTime = Interval_End_DateTime.AddMonths(1);
            }
            else if (Interval_In == "3D")
            {
                Interval_End_DateTime = Interval_End_DateTime.AddMonths(1);
            }
            else if (Interval_In == "4D")
            {
                Interval_End_DateTime = Interval_End_DateTime.AddMonths(2);
            }
            else if (Interval_In == "5D")
            {
                Interval_End_DateTime = Interval_End_DateTime.AddMonths(2);
            }
            else if (Interval_In == "6D")
            {
                Interval_End_DateTime = Interval_End_DateTime.AddMonths(2);
            }
            else if (Interval_In == "1W")
            {
                Interval_End_DateTime = Interval_End_DateTime.AddMonths(2);
            }
            else if (Interval_In == "2W")
            {
                Interval_End_DateTime = Interval_End_DateTime.AddMonths(4);
            }
            else if (Interval_In == "1M")
            {
                Interval_End_DateTime = Interval_End_DateTime.AddMonths(4);
            }
            else
            {
                // Every other code, including weekdays and counts such as "3W" or "2M", gets two
                // months; e.g. "Mon" ends at now plus two months.
                Interval_End_DateTime = Interval_End_DateTime.AddMonths(2);
            }
        }
    }
}
