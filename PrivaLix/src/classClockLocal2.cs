/*
 * Static helpers for time, holding no state. They convert between Unix seconds and DateTime,
 * measure spans from the current local time, and format date, weekday and month names with
 * CoreRun.System_Culture. Weekday placeholders (WD:0) to (WD:6) in a text can be replaced by short
 * or full day names, and EachDay yields every day of a range.
 */
using System;
using System.Collections.Generic;

namespace PrivaLix
{
    public class classClockLocal2
    {
        #region Class Funtions

        // Time
        public static DateTime DateTimeNow() { return DateTime.Now; }
        /// <summary>
        /// Treats Timestamp as seconds after the Unix epoch in UTC and returns local time; for
        /// example, 60 gives one minute past the epoch, shown in the device's zone.
        /// </summary>
        public static DateTime ToDateTimeDP(long Timestamp)
        {
            debug.CoreLog.debug("classClockLocal ToDateTime " + Timestamp, false);
            var dateTime1 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            var dateTime2 = dateTime1.AddSeconds(Timestamp);

            return dateTime2.ToLocalTime();
        }

        /// <summary>
        /// Converts to UTC before subtracting the epoch. DateTime subtraction ignores Kind, so the
        /// unspecified-kind epoch acts as UTC; one minute past the epoch in UTC gives 60, and
        /// fractions of a second are truncated.
        /// </summary>
        public static long ToUnixTimeDP(DateTime input)
        {
            return (long)input.ToUniversalTime().Subtract(new DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds;
        }
        /// <summary>
        /// Positive while input lies in the future and negative once it has passed, truncated to
        /// whole seconds.
        /// </summary>
        public static long TotalSecondsLeftDP(DateTime input)
        {
            // Both sides are in UTC, so the result does not depend on the device's UTC offset.
            return (long)input.ToUniversalTime().Subtract(DateTime.UtcNow).TotalSeconds;
        }
        public static long UnixTimeNowDP()
        {
            // Integer division drops the milliseconds; for example, 1500 ms after the epoch gives
            // 1.
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000;
        }

        public static string getDate(DateTime input)
        {
            return input.ToString(CoreRun.System_Culture.DateTimeFormat.ShortDatePattern, CoreRun.System_Culture);
        }
        public static string getDateTimeShort(DateTime input)
        {
            return input.ToString(CoreRun.System_Culture.DateTimeFormat.ShortDatePattern + " " + CoreRun.System_Culture.DateTimeFormat.ShortTimePattern, CoreRun.System_Culture);
        }
        public static string getDateUS(DateTime input)
        {
            return input.ToString("yyyy-MM-dd", CoreRun.System_Culture);
        }
        // end date

        // diffs
        public static long getHoursDiffs(DateTime DateTime_End)
        {
            // Now minus the argument, so a past DateTime_End gives a positive count; subtraction
            // ignores Kind, so DateTime_End is read as if it were local time.
            var DateTime_Diffs = DateTimeNow().Subtract(DateTime_End);
            // TotalHours is the whole span in hours, truncated toward zero; a difference of 50
            // hours returns 50.
            return (long)DateTime_Diffs.TotalHours;
        }
        public static long getDaysDiffs(DateTime DateTime_End)
        {
            var DateTime_Diffs = DateTimeNow().Subtract(DateTime_End);
            // Days is the whole-day part of the span, truncated toward zero: 36 hours gives 1, and
            // minus 36 hours gives -1.
            return DateTime_Diffs.Days;
        }
        public static long getDaysDiffs(DateTime DateTime_Start, DateTime DateTime_End)
        {
            // Positive when DateTime_End is after DateTime_Start, with the same truncation as
            // above.
            var DateTime_Diffs = DateTime_End.Subtract(DateTime_Start);
            return DateTime_Diffs.Days;
        }
        // end diffs

        // WeekDay For User
        public static string getShortDayName(int day)
        {
            // Index 0 is Sunday through 6 for Saturday, matching DayOfWeek; any other value throws
            // IndexOutOfRangeException.
            return CoreRun.System_Culture.DateTimeFormat.AbbreviatedDayNames[day];
        }
        public static string getShortDayName(DateTime day)
        {
            return day.ToString("ddd", CoreRun.System_Culture);
        }
        public static string replaceShortDayName(string String_To_Replace)
        {
            string[] AbbreviatedDayNames = CoreRun.System_Culture.DateTimeFormat.AbbreviatedDayNames;

            // Each (WD:n) placeholder becomes the culture's short day name in brackets; with an
            // English culture, "Open (WD:1)" becomes "Open (Mon)". Text without placeholders is
            // returned unchanged.
            String_To_Replace = String_To_Replace.Replace("(WD:0)", "(" + AbbreviatedDayNames[0] + ")");
            String_To_Replace = String_To_Replace.Replace("(WD:1)", "(" + AbbreviatedDayNames[1] + ")");
            String_To_Replace = String_To_Replace.Replace("(WD:2)", "(" + AbbreviatedDayNames[2] + ")");
            String_To_Replace = String_To_Replace.Replace("(WD:3)", "(" + AbbreviatedDayNames[3] + ")");
            String_To_Replace = String_To_Replace.Replace("(WD:4)", "(" + AbbreviatedDayNames[4] + ")");
            String_To_Replace = String_To_Replace.Replace("(WD:5)", "(" + AbbreviatedDayNames[5] + ")");
            String_To_Replace = String_To_Replace.Replace("(WD:6)", "(" + AbbreviatedDayNames[6] + ")");

            return String_To_Replace;
        }
        public static string getDayName(int day)
        {
            return CoreRun.System_Culture.DateTimeFormat.DayNames[day];
        }
        public static string getDayName(DateTime day)
        {
            return day.ToString("dddd", CoreRun.System_Culture);
        }
        public static string replaceDayName(string String_To_Replace)
        {
            string[] DayNames = CoreRun.System_Culture.DateTimeFormat.DayNames;

            // Same mapping as replaceShortDayName but with full names; for example, (WD:1) gives
            // (Monday) in English.
            String_To_Replace = String_To_Replace.Replace("(WD:0)", "(" + DayNames[0] + ")");
            String_To_Replace = String_To_Replace.Replace("(WD:1)", "(" + DayNames[1] + ")");
            String_To_Replace = String_To_Replace.Replace("(WD:2)", "(" + DayNames[2] + ")");
            String_To_Replace = String_To_Replace.Replace("(WD:3)", "(" + DayNames[3] + ")");
            String_To_Replace = String_To_Replace.Replace("(WD:4)", "(" + DayNames[4] + ")");
            String_To_Replace = String_To_Replace.Replace("(WD:5)", "(" + DayNames[5] + ")");
            String_To_Replace = String_To_Replace.Replace("(WD:6)", "(" + DayNames[6] + ")");

            return String_To_Replace;
        }
        // end weekday

        // Month For User
        public static string getShortMonthName(int month)
        {
            // month runs from 1 to 12 and is shifted to the zero-based array. A value of 0 throws,
            // and 13 hits the empty thirteenth entry that the culture's month arrays carry.
            return CoreRun.System_Culture.DateTimeFormat.AbbreviatedMonthNames[month-1];
        }
        public static string getShortMonthName(DateTime month)
        {
            return month.ToString("MMM", CoreRun.System_Culture);
        }
        public static string getMonthName(int month)
        {
            return CoreRun.System_Culture.DateTimeFormat.MonthNames[month - 1];
        }
        public static string getMonthName(DateTime month)
        {
            return month.ToString("MMMM", CoreRun.System_Culture);
        }
        // end Month

        // For TimeRange
        public static IEnumerable<DateTime> EachDay(DateTime from, DateTime thru)
        {
            // Compares dates only, so both ends are included whatever their times. From the 30th
            // at 15:00 through the 1st of the next month at 08:00 yields three midnights, and if
            // from is after thru, nothing is yielded.
            for (var day = from.Date; day.Date <= thru.Date; day = day.AddDays(1))
                yield return day;
        }
        #endregion
    }
}
