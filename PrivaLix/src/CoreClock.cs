/*
 * Static helpers that read the current time, format DateTime values through a CultureInfo, measure
 * elapsed minutes, hours, days and months, step through date ranges, and give day names, month
 * names, ages and zodiac signs. Most methods take Clock_Format_Requested. In the formatting and
 * naming methods, a value equal to Clock_Format_UTC sends the input through ToLocalTime first, and
 * any other value leaves it as it is. Overloads without a culture pass CoreRun.System_Culture to
 * the culture overload, so that shared setting decides the output unless a culture is given. No
 * state is kept between calls apart from the two format constants.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using PrivaLix.debug;
using PrivaLix.helper;

namespace PrivaLix
{
    public class CoreClock
    {
        /// <summary>
        /// These are the format codes passed as Clock_Format_Requested or Clock_Format_Is. Methods
        /// test only for equality with one of them, so any other integer falls into the else branch
        /// of whichever test a method makes. DateTimeNow then treats it as UTC, while the
        /// formatters skip the ToLocalTime step just as they do for Clock_Format_Local.
        /// </summary>
        public static readonly int Clock_Format_UTC = 1;
        public static readonly int Clock_Format_Local = 2;

        #region Check Time Span

        /// <summary>
        /// Gives the current UTC time as invariant text down to milliseconds, so the digits and
        /// separators match on every culture setting; the value is never converted to local time.
        /// </summary>
        public static string DateTimeMillisecondsNow()
        {
            var Now = DateTime.UtcNow;
            string FormattedDateTime = Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
            return FormattedDateTime;

        }

        /// <summary>
        /// Returns local now only for Clock_Format_Local; Clock_Format_UTC and any unknown code
        /// return UtcNow. The elapsed-time helpers below subtract against this value, so their
        /// input must be in the zone the code asks for.
        /// </summary>
        public static DateTime DateTimeNow(int Clock_Format_Requested)
        {
            if (Clock_Format_Requested == Clock_Format_Local)
            {
                return DateTime.Now;
            }
            else
            {
                return DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Gives the seconds from now until input: positive while input lies ahead, negative once
        /// it has passed. The cast to long drops the fraction toward zero, so 90.7 seconds ahead
        /// gives 90 and 0.4 seconds past gives 0.
        /// </summary>
        public static long TotalSecondsLeft(DateTime input, int Clock_Format_Requested)
        {
            // Under UTC the input becomes local here, so it is compared with local now.
            // Subtract ignores Kind, so the two sides must be in the same zone.
            if (Clock_Format_Requested == Clock_Format_UTC) { input = input.ToLocalTime(); }
            return (long)input.Subtract(Clock_Format_Requested == Clock_Format_UTC ? DateTime.Now : DateTimeNow(Clock_Format_Requested)).TotalSeconds;
        }

        /// <summary>
        /// Formats with the short date pattern of CoreRun.System_Culture through the overload
        /// below.
        /// </summary>
        public static string getDate(DateTime input, int Clock_Format_Requested)
        {
            return getDate(input, Clock_Format_Requested, CoreRun.System_Culture);
        }

        public static string getDate(DateTime input, int Clock_Format_Requested, CultureInfo Clock_CultureInfo)
        {
            // ToLocalTime returns a Local value unchanged and treats an Unspecified value as UTC,
            // so under Clock_Format_UTC only Utc or Unspecified inputs are shifted by the offset.
            if (Clock_Format_Requested == Clock_Format_UTC) { input = input.ToLocalTime(); }
            // The pattern, names and separators all come from Clock_CultureInfo.
            return input.ToString(Clock_CultureInfo.DateTimeFormat.ShortDatePattern, Clock_CultureInfo);
        }

        /// <summary>
        /// Adds a count of seconds to midnight at the Unix epoch, tagged with the Kind the format
        /// code asks for. Zero or a negative count gives DateTime.MinValue, which the check methods
        /// below read as never set. For example, 86400 gives midnight one day after the epoch.
        /// </summary>
        public static DateTime ToDateTimeCorrect(long Timestamp_utc, int Clock_Format_Requested)
        {
            CoreLog.debug("classClock ToDateTimeCorrect " + Timestamp_utc.ToString(), false);
            if (Timestamp_utc > 0)
            {
                if (Clock_Format_Requested == Clock_Format_Local)
                {
                    // Kind.Local here only sets the tag, so the clock digits match those of the
                    // Utc branch for the same count.
                    return new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Local).AddSeconds(Timestamp_utc);
                }
                else
                {
                    return new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc).AddSeconds(Timestamp_utc);
                }
            }
            else
            {
                return DateTime.MinValue;
            }
        }

        public static string getDateShort(DateTime input, int Clock_Format_Requested)
        {
            return getDateShort(input, Clock_Format_Requested, CoreRun.System_Culture);
        }

        public static string getDateShort(DateTime input, int Clock_Format_Requested, CultureInfo Clock_CultureInfo)
        {
            if (Clock_Format_Requested == Clock_Format_UTC) { input = input.ToLocalTime(); }
            // Shortens a four-digit year in the culture pattern to two digits, so dd.MM.yyyy
            // becomes dd.MM.yy; a pattern without yyyy is used unchanged.
            string dateFormatString = Clock_CultureInfo.DateTimeFormat.ShortDatePattern.Replace("yyyy", "yy");
            return input.ToString(dateFormatString, Clock_CultureInfo);
        }

        public static string getDateTimeShort(DateTime input, int Clock_Format_Requested)
        {
            return getDateTimeShort(input, Clock_Format_Requested, CoreRun.System_Culture);
        }

        public static string getDateTimeShort(DateTime input, int Clock_Format_Requested, CultureInfo Clock_CultureInfo)
        {
            if (Clock_Format_Requested == Clock_Format_UTC) { input = input.ToLocalTime(); }
            // Joins the culture's short date and short time patterns with one space and formats in
            // one call, so both halves follow the same culture.
            string dateFormatString = Clock_CultureInfo.DateTimeFormat.ShortDatePattern + " " + Clock_CultureInfo.DateTimeFormat.ShortTimePattern;
            return input.ToString(dateFormatString, Clock_CultureInfo);
        }

        /// <summary>
        /// Uses year-month-day with the invariant culture, so the text is the same whatever
        /// CoreRun.System_Culture holds; only the UTC-to-local step depends on the format code.
        /// </summary>
        public static string getDateUS(DateTime input, int Clock_Format_Requested)
        {
            if (Clock_Format_Requested == Clock_Format_UTC) { input = input.ToLocalTime(); }
            return input.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Formats input exactly as given, with no zone conversion, as invariant year-month-day
        /// hour:minute:second text to the whole second.
        /// </summary>
        public static string getSyncDateTime(DateTime input)
        {
            return input.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Gives the minutes from DateTime_End until now, positive when DateTime_End is past.
        /// Math.Round with no mode rounds halves to even, so 90.5 minutes gives 90 and 91.5 gives
        /// 92. The rounded double passes through text before Convert.ToInt64 makes it a long.
        /// </summary>
        public static long getMinutesDiffs(DateTime DateTime_End, int Clock_Format_Requested)
        {
            long Minutes_Diffs = System.Convert.ToInt64(Math.Round(DateTimeNow(Clock_Format_Requested).Subtract(DateTime_End).TotalMinutes, 0).ToString());
            return Minutes_Diffs;
        }

        /// <summary>
        /// Returns true for DateTime.MinValue, so a never-set time counts as due. Otherwise it
        /// returns true once the rounded minute count from getMinutesDiffs reaches HoursDiff, which
        /// is compared as a number of minutes.
        /// </summary>
        public static bool getMinutesDiffs(DateTime DateTime_End, int Clock_Format_Requested, int HoursDiff)
        {
            if (DateTime_End == DateTime.MinValue) { return true; }

            if (CoreClock.getMinutesDiffs(DateTime_End, Clock_Format_Requested) >= System.Convert.ToInt64(HoursDiff)) { return true; }
            return false;
        }

        /// <summary>
        /// Works like getMinutesDiffs but in rounded hours: 2.5 hours gives 2 and 3.5 gives 4 under
        /// round-half-to-even.
        /// </summary>
        public static long getHoursDiffs(DateTime DateTime_End, int Clock_Format_Requested)
        {
            long Hours_Diffs = System.Convert.ToInt64(Math.Round(DateTimeNow(Clock_Format_Requested).Subtract(DateTime_End).TotalHours, 0).ToString());
            return Hours_Diffs;
        }


        /// <summary>
        /// Returns true for DateTime.MinValue, or once at least HoursDiff rounded hours separate
        /// DateTime_End from now. A DateTime_End in the future gives a negative count, and so false
        /// for any positive HoursDiff.
        /// </summary>
        public static bool checkHoursDiffs(DateTime DateTime_End, int Clock_Format_Requested, int HoursDiff)
        {
            if (DateTime_End == DateTime.MinValue) { return true; }

            if (CoreClock.getHoursDiffs(DateTime_End, Clock_Format_Requested) >= System.Convert.ToInt64(HoursDiff)) { return true; }
            return false;
        }

        /// <summary>
        /// TimeSpan.Days counts whole days and drops the rest toward zero, so 1 day 23 hours gives
        /// 1 and a DateTime_End 36 hours ahead gives -1.
        /// </summary>
        public static int getDaysDiffs(DateTime DateTime_End, int Clock_Format_Requested)
        {
            int Days_Diffs = DateTimeNow(Clock_Format_Requested).Subtract(DateTime_End).Days;
            return Days_Diffs;
        }

        /// <summary>
        /// Gives the whole days from DateTime_Start to DateTime_End with the same truncation;
        /// neither value is converted, so both should share one zone.
        /// </summary>
        public static int getDaysDiffs(DateTime DateTime_Start, DateTime DateTime_End, int Clock_Format_Requested)
        {
            int Days_Diffs = DateTime_End.Subtract(DateTime_Start).Days;
            return Days_Diffs;
        }


        /// <summary>
        /// Returns true for DateTime.MinValue, or once at least DaysDiff whole days have passed
        /// since DateTime_End.
        /// </summary>
        public static bool checkDaysDiffs(DateTime DateTime_End, int Clock_Format_Requested, int DaysDiff)
        {
            if (DateTime_End == DateTime.MinValue) { return true; }
            if (CoreClock.getDaysDiffs(DateTime_End, Clock_Format_Requested) >= System.Convert.ToInt32(DaysDiff)) { return true; }
            return false;
        }

        /// <summary>
        /// Only DateTime_End is checked for DateTime.MinValue. A MinValue start gives a day count
        /// in the hundreds of thousands, and so true for any ordinary DaysDiff.
        /// </summary>
        public static bool checkDaysDiffs(DateTime DateTime_Start, DateTime DateTime_End, int Clock_Format_Requested, int DaysDiff)
        {
            if (DateTime_End == DateTime.MinValue) { return true; }
            if (CoreClock.getDaysDiffs(DateTime_Start, DateTime_End, Clock_Format_Requested) >= System.Convert.ToInt32(DaysDiff)) { return true; }
            return false;
        }

        /// <summary>
        /// Counts calendar-month boundaries from now to DateTime_End and ignores the days:
        /// Year*12+Month of each side are subtracted. A DateTime_End on the last day of a month and
        /// a now on the first day of the next month give -1, although only one day lies between
        /// them. The result is positive when DateTime_End falls in a later month.
        /// </summary>
        public static int getMonthsDiffs(DateTime DateTime_End, int Clock_Format_Requested)
        {
            DateTime Now = CoreClock.DateTimeNow(Clock_Format_Requested);
            int Months_Diffs = DateTime_End.Month + DateTime_End.Year * 12 - (Now.Month + Now.Year * 12);
            return Months_Diffs;
        }

        /// <summary>
        /// Counts month boundaries from DateTime_Start to DateTime_End. For example, month 12 of
        /// year Y to month 1 of year Y+1 gives (Y+1)*12+1-(Y*12+12) = 1.
        /// </summary>
        public static int getMonthsDiffs(DateTime DateTime_Start, DateTime DateTime_End, int Clock_Format_Requested)
        {
            int Months_Diffs = DateTime_End.Month + DateTime_End.Year * 12 - (DateTime_Start.Month + DateTime_Start.Year * 12);
            return Months_Diffs;
        }

        /// <summary>
        /// getMonthsDiffs is negative for a past DateTime_End, so it is negated here. The method
        /// returns true for DateTime.MinValue, or when DateTime_End lies at least MonthsDiff
        /// calendar months back.
        /// </summary>
        public static bool checkMonthsDiffs(DateTime DateTime_End, int Clock_Format_Requested, int MonthsDiff)
        {
            if (DateTime_End == DateTime.MinValue) { return true; }
            if (-CoreClock.getMonthsDiffs(DateTime_End, Clock_Format_Requested) >= System.Convert.ToInt32(MonthsDiff)) { return true; }
            return false;
        }
            #endregion

        #region Week Day Names

        public static string getShortDayName(int day)
        {
            return getShortDayName(day, CoreRun.System_Culture);
        }

        /// <summary>
        /// Index 0 is Sunday and 6 is Saturday, following DayOfWeek; a day outside 0 to 6 throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static string getShortDayName(int day, CultureInfo Clock_CultureInfo)
        {
            return Clock_CultureInfo.DateTimeFormat.AbbreviatedDayNames[day];
        }

        public static string getShortDayName(DateTime input, int Clock_Format_Requested)
        {
            return getShortDayName(input, Clock_Format_Requested, CoreRun.System_Culture);
        }

        /// <summary>
        /// The ddd pattern gives the culture's abbreviated name for the input's weekday, after the
        /// optional conversion to local time.
        /// </summary>
        public static string getShortDayName(DateTime input, int Clock_Format_Requested, CultureInfo Clock_CultureInfo)
        {
            if (Clock_Format_Requested == Clock_Format_UTC) { input = input.ToLocalTime(); }
            return input.ToString("ddd", Clock_CultureInfo);
        }


        public static string replaceShortDayName(string String_To_Replace)
        {
            return replaceShortDayName(String_To_Replace, CoreRun.System_Culture);
        }
        /// <summary>
        /// Swaps each (WD:n) token for the culture's abbreviated day name inside the same
        /// parentheses, so (WD:1) becomes (Mon) in an English culture. getDayNameReplacer writes
        /// these tokens, so text can be stored without a culture and named later in whichever
        /// culture is passed here. Text without tokens comes back unchanged, and a null string
        /// throws.
        /// </summary>
        public static string replaceShortDayName(string String_To_Replace, CultureInfo Clock_CultureInfo)
        {
            var Day_Names = Clock_CultureInfo.DateTimeFormat.AbbreviatedDayNames;

            String_To_Replace = String_To_Replace.Replace("(WD:0)", "(" + Day_Names[0] + ")");
            String_To_Replace = String_To_Replace.Replace("(WD:1)", "(" + Day_Names[1] + ")");
            String_To_Replace = String_To_Replace.Replace("(WD:2)", "(" + Day_Names[2] + ")");
            String_To_Replace = String_To_Replace.Replace("(WD:3)", "(" + Day_Names[3] + ")");
            String_To_Replace = String_To_Replace.Replace("(WD:4)", "(" + Day_Names[4] + ")");
            String_To_Replace = String_To_Replace.Replace("(WD:5)", "(" + Day_Names[5] + ")");
            String_To_Replace = String_To_Replace.Replace("(WD:6)", "(" + Day_Names[6] + ")");

            return String_To_Replace;
        }

        public static string getDayName(int day)
        {
            return getDayName(day, CoreRun.System_Culture);
        }
        /// <summary>
        /// DayNames is indexed like AbbreviatedDayNames, 0 for Sunday to 6 for Saturday.
        /// </summary>
        public static string getDayName(int day, CultureInfo CultureInfo_Prio)
        {
            return CultureInfo_Prio.DateTimeFormat.DayNames[day];
        }
        public static string getDayName(DateTime input, int Clock_Format_Requested)
        {
            return getDayName(input, Clock_Format_Requested, CoreRun.System_Culture);
        }
        public static string getDayName(DateTime input, int Clock_Format_Requested, CultureInfo CultureInfo_Prio)
        {
            if (Clock_Format_Requested == Clock_Format_UTC) { input = input.ToLocalTime(); }
            string Output = input.ToString("dddd", CultureInfo_Prio);
            return Output;
        }
        /// <summary>
        /// If the preferred culture gives empty or whitespace text, the same instant is formatted
        /// again with CultureInfo_Fallback.
        /// </summary>
        public static string getDayName(DateTime input, int Clock_Format_Requested, CultureInfo CultureInfo_Prio, CultureInfo CultureInfo_Fallback)
        {
            if (Clock_Format_Requested == Clock_Format_UTC) { input = input.ToLocalTime(); }
            string Output = input.ToString("dddd", CultureInfo_Prio);
            if (string.IsNullOrWhiteSpace(Output)) { Output = input.ToString("dddd", CultureInfo_Fallback); }
            return Output;
        }

        public static string getDayNameReplacer(DateTime input, int Clock_Format_Requested)
        {
            return getDayNameReplacer(input, Clock_Format_Requested, CoreRun.System_Culture);
        }
        /// <summary>
        /// Maps the weekday to a (WD:n) token whose n equals the DayOfWeek value, which is the
        /// index used by replaceDayName and replaceShortDayName. Sunday falls through to (WD:0).
        /// </summary>
        public static string getDayNameReplacer(DateTime input, int Clock_Format_Requested, CultureInfo Clock_CultureInfo)
        {
            if (Clock_Format_Requested == Clock_Format_UTC) { input = input.ToLocalTime(); }
            if (input.DayOfWeek == DayOfWeek.Monday) return "(WD:1)";
            if (input.DayOfWeek == DayOfWeek.Tuesday) return "(WD:2)";
            if (input.DayOfWeek == DayOfWeek.Wednesday) return "(WD:3)";
            if (input.DayOfWeek == DayOfWeek.Thursday) return "(WD:4)";
            if (input.DayOfWeek == DayOfWeek.Friday) return "(WD:5)";
            if (input.DayOfWeek == DayOfWeek.Saturday) return "(WD:6)";
            return "(WD:0)";
        }

        public static string replaceDayName(string String_To_Replace)
        {
            return replaceDayName(String_To_Replace,CoreRun.System_Culture);
        }
        /// <summary>
        /// Does the same token swap as replaceShortDayName but with full day names, so (WD:0)
        /// becomes (Sunday) in an English culture; a token such as (WD:7) is left as it is.
        /// </summary>
        public static string replaceDayName(string String_To_Replace, CultureInfo Clock_CultureInfo)
        {
            var Day_Names = Clock_CultureInfo.DateTimeFormat.DayNames;

            String_To_Replace = String_To_Replace.Replace("(WD:0)", "(" + Day_Names[0] + ")");
            String_To_Replace = String_To_Replace.Replace("(WD:1)", "(" + Day_Names[1] + ")");
            String_To_Replace = String_To_Replace.Replace("(WD:2)", "(" + Day_Names[2] + ")");
            String_To_Replace = String_To_Replace.Replace("(WD:3)", "(" + Day_Names[3] + ")");
            String_To_Replace = String_To_Replace.Replace("(WD:4)", "(" + Day_Names[4] + ")");
            String_To_Replace = String_To_Replace.Replace("(WD:5)", "(" + Day_Names[5] + ")");
            String_To_Replace = String_To_Replace.Replace("(WD:6)", "(" + Day_Names[6] + ")");

            return String_To_Replace;
        }
        #endregion

        #region Month Names

        public static string getShortMonthName(int month)
        {
            return getShortMonthName(month, CoreRun.System_Culture);
        }
        /// <summary>
        /// month runs from 1 to 12, and the minus one matches the zero-based array, so 0 throws
        /// IndexOutOfRangeException. The array has a thirteenth entry, empty in twelve-month
        /// calendars, so 13 returns that entry instead of failing.
        /// </summary>
        public static string getShortMonthName(int month, CultureInfo Clock_CultureInfo)
        {
            return Clock_CultureInfo.DateTimeFormat.AbbreviatedMonthNames[month - 1];
        }
        public static string getShortMonthName(DateTime input, int Clock_Format_Requested)
        {
            return getShortMonthName(input, Clock_Format_Requested, CoreRun.System_Culture);
        }
        public static string getShortMonthName(DateTime input, int Clock_Format_Requested, CultureInfo Clock_CultureInfo)
        {
            if (Clock_Format_Requested == Clock_Format_UTC) { input = input.ToLocalTime(); }
            return input.ToString("MMM", Clock_CultureInfo);
        }

        public static string getMonthName(int month)
        {
            return getMonthName(month, CoreRun.System_Culture);
        }
        /// <summary>
        /// Uses the same indexing as getShortMonthName: 1 gives the first full month name.
        /// </summary>
        public static string getMonthName(int month, CultureInfo CultureInfo_Prio)
        {
            return CultureInfo_Prio.DateTimeFormat.MonthNames[month - 1];
        }
        /// <summary>
        /// Only the first month name is tested. If it is empty or whitespace, the whole array comes
        /// from CultureInfo_Fallback, so names from the two cultures are never mixed.
        /// </summary>
        public static string getMonthName(int month, CultureInfo CultureInfo_Prio, CultureInfo CultureInfo_Fallback)
        {
           var MonthNames = CultureInfo_Prio.DateTimeFormat.MonthNames;
           if (String.IsNullOrWhiteSpace(MonthNames[0])) { MonthNames = CultureInfo_Fallback.DateTimeFormat.MonthNames; }
           
           return MonthNames[month - 1];
        }

        /// <summary>
        /// Converts once here, and the overload below converts again under the same code.
        /// ToLocalTime leaves a Local value unchanged, so the second step has no further effect.
        /// </summary>
        public static string getMonthName(DateTime input, int Clock_Format_Requested)
        {
            if (Clock_Format_Requested == Clock_Format_UTC) { input = input.ToLocalTime(); }
            return getMonthName(input, Clock_Format_Requested, CoreRun.System_Culture);
        }
        public static string getMonthName(DateTime input, int Clock_Format_Requested, CultureInfo Clock_CultureInfo)
        {
            CoreLog.debug("CoreClock getMonthName culture " + Clock_CultureInfo.TextInfo.CultureName, false);
            if (Clock_Format_Requested == Clock_Format_UTC) { input = input.ToLocalTime(); }
            // The value is formatted as it stands after the conversion above.
            return input.ToString("MMMM", Clock_CultureInfo);
        }
        #endregion

        #region Each Time/Date Manager

        /// <summary>
        /// Lazily yields each calendar day from from to thru, both ends included, as from.Date
        /// stepped a day at a time. The loop compares dates only, so the times of day never matter,
        /// and a from later than thru yields nothing. Each value keeps the Kind of from.
        /// </summary>
        public static IEnumerable<DateTime> EachDay(DateTime from, DateTime thru, int Clock_Format_Requested)
        {
            if (Clock_Format_Requested == Clock_Format_UTC)
            {
                from = from.ToLocalTime();
                thru = thru.ToLocalTime();
            }
            for (var day = from.Date; day.Date <= thru.Date; day = day.AddDays(1))
                yield return day;
        }

        /// <summary>
        /// Yields start-of-day values from from to thru, both ends included, stepping by an
        /// interval code such as 2D, 1W or 3M. The first character is read as the count and the
        /// last letter as the unit. A code ending in none of D, W or M steps one day. A first
        /// character that is not a digit makes int.Parse throw when enumeration starts, since the
        /// body runs lazily.
        /// </summary>
        public static IEnumerable<DateTime> EachInterval(string Interval, DateTime from, System.DateTime thru, int Clock_Format_Requested)
        {

            if (Clock_Format_Requested == Clock_Format_UTC)
            {
                from = from.ToLocalTime();
                thru = thru.ToLocalTime();
            }
            // StartOfTheDay builds a new value without a Kind, so the converted inputs, and every
            // yielded value, are Unspecified from here on.
            from = from.StartOfTheDay();
            thru = thru.StartOfTheDay();

            int Interval_While_Add = 1;
            string Interval_Type = "day";
            if (Interval.EndsWith("D")) { Interval_While_Add = int.Parse(Interval.Substring(0, 1)); Interval_Type = "day"; }
            // Weeks become days here, so 2W steps 14 days and runs through the same loop as the
            // day branch.
            if (Interval.EndsWith("W")) { Interval_While_Add = int.Parse(Interval.Substring(0, 1)) * 7; Interval_Type = "week"; }
            if (Interval.EndsWith("M")) { Interval_While_Add = int.Parse(Interval.Substring(0, 1)); Interval_Type = "month"; }


            if (Interval_Type == "week")
            {
                for (var day = from.Date; day.Date <= thru.Date; day = day.AddDays(Interval_While_Add)) { yield return day.StartOfTheDay(); }
            }
            else if (Interval_Type == "month")
            {
                // AddMonths keeps the day number where the target month has it and otherwise uses
                // that month's last day. The next step starts from that shorter day, so a run
                // begun on the 31st stays on the 30th or earlier after the first short month.
                for (var day = from.Date; day.Date <= thru.Date; day = day.AddMonths(Interval_While_Add)) { yield return day.StartOfTheDay(); }
            }
            else
            {
                for (var day = from.Date; day.Date <= thru.Date; day = day.AddDays(Interval_While_Add)) { yield return day.StartOfTheDay(); }
            }
        }
        #endregion

        #region Local

        /// <summary>
        /// Gives the machine's current offset from UTC in seconds, e.g. 7200 for two hours ahead
        /// and -18000 for five hours behind. It is read at call time, not for any particular date.
        /// </summary>
        public static long GetForLocal()
        {
            return long.Parse(System.DateTimeOffset.Now.Offset.TotalSeconds.ToString());

        }

        /// <summary>
        /// Shifts a seconds count by that offset, so 0 with a two-hour offset gives 7200.
        /// </summary>
        public static long AddForLocal(long TimestampUTC)
        {
            long TimestampLocal = TimestampUTC + CoreClock.GetForLocal();
            return TimestampLocal;
        }
        public static System.DateTime AddForLocal(System.DateTime inputUTC)
        {
            return inputUTC.ToLocalTime();
        }
        #endregion

        #region Stats

        /// <summary>
        /// Uses the invariant culture, so month keys look the same on every machine.
        /// </summary>
        public static string getStatMonth(DateTime input, int Clock_Format_Requested)
        {
            return getStatMonth(input, Clock_Format_Requested, CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Builds a year_month key with a four-digit year and two-digit month, so month 3 gives a
        /// key ending in _03. Keys with four-digit years sort in time order as plain text.
        /// </summary>
        public static string getStatMonth(DateTime input, int Clock_Format_Requested, CultureInfo Clock_CultureInfo)
        {

            if (Clock_Format_Requested == Clock_Format_UTC) { input = input.ToLocalTime(); }
            return input.ToString("yyyy_MM", Clock_CultureInfo);

        }

        #endregion

        #region Stats
        /// <summary>
        /// Steps input back by a range code. Only 2D, 3D, 1W, 2W, 3W and 1M are known, matched
        /// exactly and case-sensitively; any other code returns input unchanged. 1M uses AddMonths,
        /// so the day is clamped to the end of a shorter month.
        /// </summary>
        public static DateTime subtractRange(DateTime input, string Range)
        {
            if (Range == "2D") { input = input.AddDays(-2); }
            if (Range == "3D") { input = input.AddDays(-3); }
            if (Range == "1W") { input = input.AddDays(-7); }
            if (Range == "2W") { input = input.AddDays(-14); }
            if (Range == "3W") { input = input.AddDays(-21); }
            if (Range == "1M") { input = input.AddMonths(-1); }
            return input;
        }

        #endregion

        #region date-time Checks/Fixes

        /// <summary>
        /// Gives the whole years between birthDate and local now: the year difference, less one
        /// while this year's birthday is still ahead. Someone born on day 29 of month 2 is one year
        /// short on day 28 of month 2 in a common year, and gains the year on day 1 of month 3.
        /// </summary>
        public static int getAge(DateTime birthDate, int Clock_Format_Requested)
        {
            if (Clock_Format_Requested == Clock_Format_UTC) { birthDate = birthDate.ToLocalTime(); }
            int age = 0;
            try
            {
                CoreLog.debug("CoreClock getAge " + birthDate.ToString(), false);
                {
                    // Save today's date.
                    var today = DateTime.Now;
                    // Calculate the age.
                    age = today.Year - birthDate.Year;
                    // One year less if this year's birthday has not come yet
                    if (today.Month < birthDate.Month || (today.Month == birthDate.Month && today.Day < birthDate.Day)) age--;
                }
            }
            catch (Exception e)
            {
                // An exception goes to the shared handler and the method still returns, giving the
                // age reached so far, or 0 if the failure came before it was set.
                CoreExceptionHandler.SentryCoreB7Exception(e);
            }
            return age;
        }

        /// <summary>
        /// Gives an Unspecified value the Kind named by Clock_Format_Is without changing its ticks.
        /// A value already tagged Local or Utc is returned untouched, even when the tag disagrees
        /// with Clock_Format_Is. The formatters' ToLocalTime step depends on this tag, since it
        /// treats Unspecified as UTC.
        /// </summary>
        public static DateTime Change_Kind(DateTime DateTime_To_Check, int Clock_Format_Is)
        {
            if (DateTime_To_Check.Kind.Equals(DateTimeKind.Unspecified))
            {
                if (Clock_Format_Is == Clock_Format_UTC)
                {
                    // From Unspecified to Utc
                    return DateTime.SpecifyKind(DateTime_To_Check, System.DateTimeKind.Utc);
                }
                else
                {
                    // From Unspecified to Local
                    return DateTime.SpecifyKind(DateTime_To_Check, System.DateTimeKind.Local);
                }
            }
            else
            {
                return DateTime_To_Check;
            }
        }

        #endregion

        #region Date-Time help

        /// <summary>
        /// Returns the next date after DateTime_Now that falls on day, never the same date: on a
        /// Monday, asking for Monday gives the date seven days on. The time of day is kept.
        /// </summary>
        public static DateTime GetNextWeekday(DateTime DateTime_Now, DayOfWeek day)
        {
            DateTime_Now = DateTime_Now.AddDays(1);
            while (DateTime_Now.DayOfWeek != day) { DateTime_Now = DateTime_Now.AddDays(1); }
            return DateTime_Now;
        }
        #endregion

        #region Zodiac

        /// <summary>
        /// Maps month and day boundaries to a sign key, then looks the key up in
        /// Translator.Instance; the year and the time play no part. GetZodiacIcon uses the same
        /// boundaries, so a change here must be made there too.
        /// </summary>
        public static string GetZodiac(DateTime DateTime_Now, int Clock_Format_Requested)
        {
            // DateTimeGregorian runs before the optional ToLocalTime, so the local conversion
            // applies to the rebuilt value.
            DateTime_Now = CoreClock.DateTimeGregorian(DateTime_Now);
            if (Clock_Format_Requested == Clock_Format_UTC) { DateTime_Now = DateTime_Now.ToLocalTime(); }
            string Zodiac_Is = "";

            switch (DateTime_Now.Month)
            {
                case 1:

                    // Day 20 of month 1 still gives the Capricornus key and day 21 gives Aquarius;
                    // each month case splits the same way at its own day.
                    if (DateTime_Now.Day <= 20)
                    {
                        Zodiac_Is = Translator.Instance["Zodiak_Capricornus"];
                    }
                    else
                    {
                        Zodiac_Is = Translator.Instance["Zodiak_Aquarius"];
                    }
                    break;
                case 2:

                    if (DateTime_Now.Day <= 19)
                    {
                        Zodiac_Is = Translator.Instance["Zodiak_Aquarius"];
                    }
                    else
                    {
                        Zodiac_Is = Translator.Instance["Zodiak_Pisces"];
                    }
                    break;
                case 3:

                    if (DateTime_Now.Day <= 20)
                    {
                        Zodiac_Is = Translator.Instance["Zodiak_Pisces"];
                    }
                    else
                    {
                        Zodiac_Is = Translator.Instance["Zodiak_Aries"];
                    }
                    break;

                case 4:

                    if (DateTime_Now.Day <= 20)
                    {
                        Zodiac_Is = Translator.Instance["Zodiak_Aries"];
                    }
                    else
                    {
                        Zodiac_Is = Translator.Instance["Zodiak_Taurus"];
                    }
                    break;
                case 5:
                    if (DateTime_Now.Day <= 21)
                    {
                        Zodiac_Is = Translator.Instance["Zodiak_Taurus"];
                    }
                    else
                    {
                        Zodiac_Is = Translator.Instance["Zodiak_Gemini"];
                    }
                    break;
                case 6:
                    if (DateTime_Now.Day <= 22)
                    {
                        Zodiac_Is = Translator.Instance["Zodiak_Gemini"];
                    }
                    else
                    {
                        Zodiac_Is = Translator.Instance["Zodiak_Cancer"];
                    }
                    break;

                case 7:
                    if (DateTime_Now.Day <= 22)
                    {
                        Zodiac_Is = Translator.Instance["Zodiak_Cancer"];
                    }
                    else
                    {
                        Zodiac_Is = Translator.Instance["Zodiak_Leo"];
                    }
                    break;
                case 8:
                    if (DateTime_Now.Day <= 23)
                    {
                        Zodiac_Is = Translator.Instance["Zodiak_Leo"];
                    }
                    else
                    {
                        Zodiac_Is = Translator.Instance["Zodiak_Virgo"];
                    }
                    break;

                case 9:
                    if (DateTime_Now.Day <= 23)
                    {
                        Zodiac_Is = Translator.Instance["Zodiak_Virgo"];
                    }
                    else
                    {
                        Zodiac_Is = Translator.Instance["Zodiak_Libra"];
                    }
                    break;

                case 10:
                    if (DateTime_Now.Day <= 23)
                    {
                        Zodiac_Is = Translator.Instance["Zodiak_Libra"];
                    }
                    else
                    {
                        Zodiac_Is = Translator.Instance["Zodiak_Scorpio"];
                    }
                    break;

                case 11:
                    if (DateTime_Now.Day <= 22)
                    {
                        Zodiac_Is = Translator.Instance["Zodiak_Scorpio"];
                    }
                    else
                    {
                        Zodiac_Is = Translator.Instance["Zodiak_Sagittarius"];
                    }
                    break;

                case 12:

                    if (DateTime_Now.Day <= 21)
                    {
                        Zodiac_Is = Translator.Instance["Zodiak_Sagittarius"];
                    }
                    else
                    {
                        Zodiac_Is = Translator.Instance["Zodiak_Capricornus"];
                    }
                    break;
            }
            // DateTime.Month is always 1 to 12, so one case always replaces the empty start value.
            return Zodiac_Is;
        }

        /// <summary>
        /// Uses the same month and day boundaries as GetZodiac, but returns an icon class name
        /// string instead of a translation key.
        /// </summary>
        public static string GetZodiacIcon(DateTime DateTime_Now, int Clock_Format_Requested)
        {
            DateTime_Now = CoreClock.DateTimeGregorian(DateTime_Now);
            if (Clock_Format_Requested == Clock_Format_UTC) { DateTime_Now = DateTime_Now.ToLocalTime(); }
            string Zodiac_Is = "";

            switch (DateTime_Now.Month)
            {
                case 1:

                    if (DateTime_Now.Day <= 20)
                    {
                        Zodiac_Is = "mdi-zodiac-capricorn";
                    }
                    else
                    {
                        Zodiac_Is = "mdi-zodiac-aquarius";
                    }
                    break;
                case 2:

                    if (DateTime_Now.Day <= 19)
                    {
                        Zodiac_Is = "mdi-zodiac-aquarius";
                    }
                    else
                    {
                        Zodiac_Is = "mdi-zodiac-pisces";
                    }
                    break;
                case 3:

                    if (DateTime_Now.Day <= 20)
                    {
                        Zodiac_Is = "mdi-zodiac-pisces";
                    }
                    else
                    {
                        Zodiac_Is = "mdi-zodiac-aries";
                    }
                    break;

                case 4:

                    if (DateTime_Now.Day <= 20)
                    {
                        Zodiac_Is = "mdi-zodiac-aries";
                    }
                    else
                    {
                        Zodiac_Is = "mdi-zodiac-taurus";
                    }
                    break;
                case 5:
                    if (DateTime_Now.Day <= 21)
                    {
                        Zodiac_Is = "mdi-zodiac-taurus";
                    }
                    else
                    {
                        Zodiac_Is = "mdi-zodiac-gemini";
                    }
                    break;
                case 6:
                    if (DateTime_Now.Day <= 22)
                    {
                        Zodiac_Is = "mdi-zodiac-gemini";
                    }
                    else
                    {
                        Zodiac_Is = "mdi-zodiac-cancer";
                    }
                    break;

                case 7:
                    if (DateTime_Now.Day <= 22)
                    {
                        Zodiac_Is = "mdi-zodiac-cancer";
                    }
                    else
                    {
                        Zodiac_Is = "mdi-zodiac-leo";
                    }
                    break;
                case 8:
                    if (DateTime_Now.Day <= 23)
                    {
                        Zodiac_Is = "mdi-zodiac-leo";
                    }
                    else
                    {
                        Zodiac_Is = "mdi-zodiac-virgo";
                    }
                    break;

                case 9:
                    if (DateTime_Now.Day <= 23)
                    {
                        Zodiac_Is = "mdi-zodiac-virgo";
                    }
                    else
                    {
                        Zodiac_Is = "mdi-zodiac-libra";
                    }
                    break;

                case 10:
                    if (DateTime_Now.Day <= 23)
                    {
                        Zodiac_Is = "mdi-zodiac-libra";
                    }
                    else
                    {
                        Zodiac_Is = "mdi-zodiac-scorpio";
                    }
                    break;

                case 11:
                    if (DateTime_Now.Day <= 22)
                    {
                        Zodiac_Is = "mdi-zodiac-scorpio";
                    }
                    else
                    {
                        Zodiac_Is = "mdi-zodiac-sagittarius";
                    }
                    break;

                case 12:

                    if (DateTime_Now.Day <= 21)
                    {
                        Zodiac_Is = "mdi-zodiac-sagittarius";
                    }
                    else
                    {
                        Zodiac_Is = "mdi-zodiac-capricorn";
                    }
                    break;
            }
            return Zodiac_Is;
        }

        /// <summary>
        /// Rebuilds the value from its Gregorian parts only when the type name of the
        /// CoreRun.System_Culture calendar lacks Gregorian; otherwise the input comes back as it
        /// is.
        /// </summary>
        private static DateTime DateTimeGregorian(DateTime DateTime_Now)
        {
            if (CoreRun.System_Culture.Calendar.GetType().Name.Contains("Gregorian"))
            {
                //Do nothing
            }
            else
            {
                // Change Calender to Gregorian
                GregorianCalendar gc = new GregorianCalendar();
                // The rebuilt value keeps year through second but drops the milliseconds and the
                // Kind, coming back Unspecified, which the callers' ToLocalTime then treats as
                // UTC.
                DateTime_Now = new DateTime(gc.GetYear(DateTime_Now), gc.GetMonth(DateTime_Now), gc.GetDayOfMonth(DateTime_Now), gc.GetHour(DateTime_Now), gc.GetMinute(DateTime_Now), gc.GetSecond(DateTime_Now), gc);
            }
            return DateTime_Now;
        }
        #endregion
    }
}
