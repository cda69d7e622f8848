/*
 * Extension methods that move a DateTime to the first or last whole second of its own calendar
 * day.
 */
using System;

namespace PrivaLix
{
    public static class DateTimeExtension
    {
        /// <summary>
        /// Both results are built without a Kind, so they come back Unspecified whatever Kind d
        /// had.
        /// </summary>
        public static DateTime StartOfTheDay(this DateTime d)
        {
            return new DateTime(d.Year, d.Month, d.Day, 0, 0, 0);
        }

        public static DateTime EndOfTheDay(this DateTime d)
        {
            return new DateTime(d.Year, d.Month, d.Day, 23, 59, 59);
        }
    }
}
