/*
 * Holds one calendar row as seven day fields and exposes them as flat, bindable per-field
 * properties. Each field's text, colours, icon and marker live in parallel arrays indexed by field
 * number minus one. Every setter goes through Set, which writes the array slot and raises
 * PropertyChanged with a name built from the field number. Setting a marker rewrites that field's
 * colours and icon in one step. The constructor reads styles and defaults from
 * Application.Current.Resources, so the application and those keys must exist before any row is
 * built.
 */
using System.ComponentModel;
using Xamarin.Forms;

namespace EasyCalendarControl.ic_viewmodel
{
    /// <summary>
    /// One row of the calendar grid: the day-name row (isTitleRow) or a week. Field N is the
    /// column N-1 (Monday first). Styles and default colours come from the App resources
    /// Calender_Day_Title / Calender_Day (frames), Calender_Day_Title_Text / Calender_Day_Text
    /// (labels), Calender_Day_[Title_]Default_BackgroundColor and
    /// Calender_Day_Text_[Title_]Default_TextColor. A marker gives its day the marker's
    /// BackgroundColor, TextColor and Icon; removing it brings the defaults back.
    /// </summary>
    public class Calendar_Date_Week_Item : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Set and Set_Marker call this with names they build at run time, so a property that is
        /// renamed or added must match the "Week_Field_N_Name" pattern exactly, or its bindings
        /// never update.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        //D: Defaults of this row
        private readonly Color Default_BackgroundColor;
        /// <summary>
        /// Set when the row is built. The constructor fills every field with them, and Set_Marker
        /// writes them back when a marker is cleared.
        /// </summary>
        private readonly Color Default_TextColor;

        //D: The seven fields, index N-1 for Week_Field_N
        private readonly string[] Text = new string[7];
        /// <summary>
        /// Text, Icon and Marker start as null. Only the two colour arrays are pre-filled in the
        /// constructor.
        /// </summary>
        private readonly Color[] BackgroundColor = new Color[7];
        private readonly Color[] TextColor = new Color[7];
        private readonly string[] Icon = new string[7];
        private readonly Calendar_Date_Marker_Item[] Marker = new Calendar_Date_Marker_Item[7];

        public Calendar_Date_Week_Item(bool isTitleRow)
        {
            // The resource indexer throws on a missing key, as everywhere in CalendarControl.
            ResourceDictionary Resources = Application.Current.Resources;
            Week_Frame_Style = (Style)Resources[isTitleRow ? "Calender_Day_Title" : "Calender_Day"];
            Week_Label_Style = (Style)Resources[isTitleRow ? "Calender_Day_Title_Text" : "Calender_Day_Text"];
            Default_BackgroundColor = (Color)Resources[isTitleRow ? "Calender_Day_Title_Default_BackgroundColor" : "Calender_Day_Default_BackgroundColor"];
            Default_TextColor = (Color)Resources[isTitleRow ? "Calender_Day_Text_Title_Default_TextColor" : "Calender_Day_Text_Default_TextColor"];
            // Fills the colour slots directly, without raising change events, so days that never
            // get a marker already show the row's defaults on first binding.
            System.Array.Fill(BackgroundColor, Default_BackgroundColor);
            System.Array.Fill(TextColor, Default_TextColor);
        }

        public Style Week_Frame_Style { get; }
        public Style Week_Label_Style { get; }

        /// <summary>
        /// Field is 1-based. 0 or 8 throws IndexOutOfRangeException. For example, Set(TextColor, 3,
        /// c, "TextColor") writes TextColor[2] and raises "Week_Field_3_TextColor". There is no
        /// equality check, so each call notifies even when the value is unchanged.
        /// </summary>
        private void Set<T>(T[] Values, int Field, T Value, string Name)
        {
            Values[Field - 1] = Value;
            OnPropertyChanged("Week_Field_" + Field + "_" + Name);
        }

        private void Set_Marker(int Field, Calendar_Date_Marker_Item Value)
        {
            // The marker is stored before the colour and icon changes are raised, so a handler
            // reacting to those events can already read the new marker.
            Marker[Field - 1] = Value;
            // A marker replaces any colour set directly on this field earlier. A null marker
            // restores the row default, not the previous manual colour. Setting a colour
            // afterwards overrides the marker's colour while Marker still refers to it.
            Set(BackgroundColor, Field, Value != null ? Value.BackgroundColor : Default_BackgroundColor, "BackgroundColor");
            Set(TextColor, Field, Value != null ? Value.TextColor : Default_TextColor, "TextColor");
            // With no marker, the icon becomes null.
            Set(Icon, Field, Value?.Icon, "Icon");
            // One marker change raises four notifications: background colour, text colour, icon,
            // then the marker itself.
            OnPropertyChanged("Week_Field_" + Field + "_Marker");
        }

        //D: Field 1
        public string Week_Field_1_Text { get => Text[0]; set => Set(Text, 1, value, "Text"); }
        /// <summary>
        /// Every field from 1 to 7 repeats this pattern. The getter reads slot N-1 and the setter
        /// passes N, so both numbers must be changed together.
        /// </summary>
        public Color Week_Field_1_BackgroundColor { get => BackgroundColor[0]; set => Set(BackgroundColor, 1, value, "BackgroundColor"); }
        public Color Week_Field_1_TextColor { get => TextColor[0]; set => Set(TextColor, 1, value, "TextColor"); }
        public string Week_Field_1_Icon { get => Icon[0]; set => Set(Icon, 1, value, "Icon"); }
        public Calendar_Date_Marker_Item Week_Field_1_Marker { get => Marker[0]; set => Set_Marker(1, value); }

        //D: Field 2
        public string Week_Field_2_Text { get => Text[1]; set => Set(Text, 2, value, "Text"); }
        public Color Week_Field_2_BackgroundColor { get => BackgroundColor[1]; set => Set(BackgroundColor, 2, value, "BackgroundColor"); }
        public Color Week_Field_2_TextColor { get => TextColor[1]; set => Set(TextColor, 2, value, "TextColor"); }
        public string Week_Field_2_Icon { get => Icon[1]; set => Set(Icon, 2, value, "Icon"); }
        public Calendar_Date_Marker_Item Week_Field_2_Marker { get => Marker[1]; set => Set_Marker(2, value); }

        //D: Field 3
        public string Week_Field_3_Text { get => Text[2]; set => Set(Text, 3, value, "Text"); }
        public Color Week_Field_3_BackgroundColor { get => BackgroundColor[2]; set => Set(BackgroundColor, 3, value, "BackgroundColor"); }
        public Color Week_Field_3_TextColor { get => TextColor[2]; set => Set(TextColor, 3, value, "TextColor"); }
        public string Week_Field_3_Icon { get => Icon[2]; set => Set(Icon, 3, value, "Icon"); }
        public Calendar_Date_Marker_Item Week_Field_3_Marker { get => Marker[2]; set => Set_Marker(3, value); }

        //D: Field 4
        public string Week_Field_4_Text { get => Text[3]; set => Set(Text, 4, value, "Text"); }
        public Color Week_Field_4_BackgroundColor { get => BackgroundColor[3]; set => Set(BackgroundColor, 4, value, "BackgroundColor"); }
        public Color Week_Field_4_TextColor { get => TextColor[3]; set => Set(TextColor, 4, value, "TextColor"); }
        public string Week_Field_4_Icon { get => Icon[3]; set => Set(Icon, 4, value, "Icon"); }
        public Calendar_Date_Marker_Item Week_Field_4_Marker { get => Marker[3]; set => Set_Marker(4, value); }

        //D: Field 5
        public string Week_Field_5_Text { get => Text[4]; set => Set(Text, 5, value, "Text"); }
        public Color Week_Field_5_BackgroundColor { get => BackgroundColor[4]; set => Set(BackgroundColor, 5, value, "BackgroundColor"); }
        public Color Week_Field_5_TextColor { get => TextColor[4]; set => Set(TextColor, 5, value, "TextColor"); }
        public string Week_Field_5_Icon { get => Icon[4]; set => Set(Icon, 5, value, "Icon"); }
        public Calendar_Date_Marker_Item Week_Field_5_Marker { get => Marker[4]; set => Set_Marker(5, value); }

        //D: Field 6
        public string Week_Field_6_Text { get => Text[5]; set => Set(Text, 6, value, "Text"); }
        public Color Week_Field_6_BackgroundColor { get => BackgroundColor[5]; set => Set(BackgroundColor, 6, value, "BackgroundColor"); }
        public Color Week_Field_6_TextColor { get => TextColor[5]; set => Set(TextColor, 6, value, "TextColor"); }
        public string Week_Field_6_Icon { get => Icon[5]; set => Set(Icon, 6, value, "Icon"); }
        public Calendar_Date_Marker_Item Week_Field_6_Marker { get => Marker[5]; set => Set_Marker(6, value); }

        //D: Field 7
        public string Week_Field_7_Text { get => Text[6]; set => Set(Text, 7, value, "Text"); }
        public Color Week_Field_7_BackgroundColor { get => BackgroundColor[6]; set => Set(BackgroundColor, 7, value, "BackgroundColor"); }
        public Color Week_Field_7_TextColor { get => TextColor[6]; set => Set(TextColor, 7, value, "TextColor"); }
        public string Week_Field_7_Icon { get => Icon[6]; set => Set(Icon, 7, value, "Icon"); }
        /// <summary>
        /// The last field reads and writes slot 6, the end of each seven-element array.
        /// </summary>
        public Calendar_Date_Marker_Item Week_Field_7_Marker { get => Marker[6]; set => Set_Marker(7, value); }
    }
}
