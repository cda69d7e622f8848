/*
 * Maps a binding value to a bool: null becomes false, and every other value becomes true,
 * including an empty string or zero.
 */
using System;

using Xamarin.Forms;
using SQLite;

namespace EVTEREX.Converters
{
    public class NullToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only: writing back yields null.
            return null;
        }
    }
}
