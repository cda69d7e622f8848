/*
 * Picks a tab header's background: when the value reads as true, it uses the selection underline
 * colour of the TabViewControl passed as ConverterParameter; otherwise it uses transparent.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using EVTEREX.ic_helper;

namespace EVTEREX.Converters
{
    class SelectedTabHeaderToTabBackgroundColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool selectedBool = false;
            // Null, blank or non-boolean text such as "1" leaves selectedBool false; "True" or
            // "true" sets it.
            if (!string.IsNullOrWhiteSpace(value?.ToString()))
            {
                Boolean.TryParse(value.ToString(), out selectedBool);
            }

            if (parameter is TabViewControl mainVM && selectedBool)
            {
                return mainVM.HeaderSelectionUnderlineColor;
            }
            return Color.Transparent;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
