/*
 * Holds one calendar marker: a date, colors, an optional view and an icon. Setting Date also
 * rebuilds the invariant yyyy-MM-dd key that the marker list indexes items by.
 */
using System;
using Xamarin.Forms;

namespace EasyCalendarControl
{
    public class Calendar_Date_Marker_Item
    {
        private DateTime date;
        public DateTime Date
        {
            get { return date; }
            set
            {
                date = value;
                // Invariant culture keeps the key the same under every device locale. The time of
                // day is dropped, so two times on one day share a key.
                Date_US = date.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            }
        }
        internal string Date_US { get; private set; }

        public Color BackgroundColor { get; set; }
        public Color TextColor { get; set; } = Color.White;
        public View Content { get; set; }
        public string Icon { get; set; }
    }
}
