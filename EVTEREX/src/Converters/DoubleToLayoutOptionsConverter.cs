/*
 * Picks a layout from a bound value: a positive number gives CenterAndExpand, and anything else
 * gives FillAndExpand.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using EVTEREX.ic_helper;

namespace EVTEREX.Converters
{
    public class DoubleToLayoutOptionsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value's text is parsed with the current culture. For example, "3" centres, while
            // "0", "-1" or "abc" fall through to FillAndExpand.
            bool IsNumeric = double.TryParse(value.ToString(), out double A_number);
            if(IsNumeric == true && A_number > 0)
            {
                return LayoutOptions.CenterAndExpand;
            }
            return LayoutOptions.FillAndExpand;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only: writing back always yields null.
            return null;
        }
    }
}
