// Stand-in for the app's backend (CoreConfig.API_URL): the Kindergeld payout plan behind
// kg_termine. The Familienkasse pays by the last digit of the benefit number (0-9), spread over
// the working days of each month; this plan puts digit d on a fixed working day of the month
// (5th working day for 0 ... 16th for 9), skipping weekends and Germany's nationwide holidays.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace StubServer
{
    public static class ApiPayDate_Plan
    {
        // Working day of the month (1-based) for each last digit 0-9.
        static readonly int[] Working_Day_By_Digit = { 5, 6, 7, 8, 9, 10, 12, 13, 15, 16 };

        /// <summary>
        /// Adds the payout days of every year in Years that the list lacks. Returns true when
        /// the list changed.
        /// </summary>
        public static bool Fill_Years(List<ApiPayDate> Pay_Date_List, IEnumerable<int> Years)
        {
            bool Changed = false;
            foreach (int Year in Years)
            {
                string Year_Prefix = Year.ToString(CultureInfo.InvariantCulture) + "-";
                if (Pay_Date_List.Any(p => p.Pay_Date.StartsWith(Year_Prefix, StringComparison.Ordinal)))
                {
                    continue;
                }
                Pay_Date_List.AddRange(Year_Plan(Year));
                Changed = true;
            }
            return Changed;
        }

        public static List<ApiPayDate> Year_Plan(int Year)
        {
            var Plan = new List<ApiPayDate>();
            HashSet<DateTime> Holidays = Holidays_DE(Year);
            for (int Month = 1; Month <= 12; Month++)
            {
                var Working_Days = new List<DateTime>();
                for (var Day = new DateTime(Year, Month, 1); Day.Month == Month; Day = Day.AddDays(1))
                {
                    if (Day.DayOfWeek != DayOfWeek.Saturday && Day.DayOfWeek != DayOfWeek.Sunday && !Holidays.Contains(Day))
                    {
                        Working_Days.Add(Day);
                    }
                }
                for (int Digit = 0; Digit <= 9; Digit++)
                {
                    DateTime Pay_Day = Working_Days[Math.Min(Working_Day_By_Digit[Digit], Working_Days.Count) - 1];
                    Plan.Add(new ApiPayDate
                    {
                        Pay_Date = Pay_Day.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                        Child_Pay_Number = Digit,
                        Pay_Date_Day = Pay_Day.Day
                    });
                }
            }
            return Plan;
        }

        /// <summary>
        /// Public holidays of all German states: New Year, Good Friday, Easter Monday, Labour Day,
        /// Ascension, Whit Monday, German Unity Day, Christmas Day and Boxing Day.
        /// </summary>
        public static HashSet<DateTime> Holidays_DE(int Year)
        {
            DateTime Easter = Easter_Sunday(Year);
            return new HashSet<DateTime>
            {
                new DateTime(Year, 1, 1),
                Easter.AddDays(-2),
                Easter.AddDays(1),
                new DateTime(Year, 5, 1),
                Easter.AddDays(39),
                Easter.AddDays(50),
                new DateTime(Year, 10, 3),
                new DateTime(Year, 12, 25),
                new DateTime(Year, 12, 26)
            };
        }

        // Gregorian Easter (anonymous Gregorian algorithm).
        static DateTime Easter_Sunday(int Year)
        {
            int a = Year % 19, b = Year / 100, c = Year % 100, d = b / 4, e = b % 4;
            int f = (b + 8) / 25, g = (b - f + 1) / 3, h = (19 * a + b - d - g + 15) % 30;
            int i = c / 4, k = c % 4, l = (32 + 2 * e + 2 * i - h - k) % 7, m = (a + 11 * h + 22 * l) / 451;
            int Month = (h + l - 7 * m + 114) / 31, Day = (h + l - 7 * m + 114) % 31 + 1;
            return new DateTime(Year, Month, Day);
        }
    }
}
