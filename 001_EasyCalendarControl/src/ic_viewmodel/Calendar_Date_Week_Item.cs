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
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        //D: Defaults of this row
        private readonly Color Default_BackgroundColor;
        private readonly Color Default_TextColor;

        public Calendar_Date_Week_Item(bool isTitleRow)
        {
            // The resource indexer throws on a missing key, as everywhere in CalendarControl.
            ResourceDictionary Resources = Application.Current.Resources;
            Week_Frame_Style = (Style)Resources[isTitleRow ? "Calender_Day_Title" : "Calender_Day"];
            Week_Label_Style = (Style)Resources[isTitleRow ? "Calender_Day_Title_Text" : "Calender_Day_Text"];
            Default_BackgroundColor = (Color)Resources[isTitleRow ? "Calender_Day_Title_Default_BackgroundColor" : "Calender_Day_Default_BackgroundColor"];
            Default_TextColor = (Color)Resources[isTitleRow ? "Calender_Day_Text_Title_Default_TextColor" : "Calender_Day_Text_Default_TextColor"];
            week_Field_1_BackgroundColor = Default_BackgroundColor;
            week_Field_1_TextColor = Default_TextColor;
            week_Field_2_BackgroundColor = Default_BackgroundColor;
            week_Field_2_TextColor = Default_TextColor;
            week_Field_3_BackgroundColor = Default_BackgroundColor;
            week_Field_3_TextColor = Default_TextColor;
            week_Field_4_BackgroundColor = Default_BackgroundColor;
            week_Field_4_TextColor = Default_TextColor;
            week_Field_5_BackgroundColor = Default_BackgroundColor;
            week_Field_5_TextColor = Default_TextColor;
            week_Field_6_BackgroundColor = Default_BackgroundColor;
            week_Field_6_TextColor = Default_TextColor;
            week_Field_7_BackgroundColor = Default_BackgroundColor;
            week_Field_7_TextColor = Default_TextColor;
        }

        public Style Week_Frame_Style { get; }
        public Style Week_Label_Style { get; }

        //D: Field 1
        private string week_Field_1_Text;
        public string Week_Field_1_Text
        {
            get { return week_Field_1_Text; }
            set { week_Field_1_Text = value; OnPropertyChanged(nameof(Week_Field_1_Text)); }
        }
        private Color week_Field_1_BackgroundColor;
        public Color Week_Field_1_BackgroundColor
        {
            get { return week_Field_1_BackgroundColor; }
            set { week_Field_1_BackgroundColor = value; OnPropertyChanged(nameof(Week_Field_1_BackgroundColor)); }
        }
        private Color week_Field_1_TextColor;
        public Color Week_Field_1_TextColor
        {
            get { return week_Field_1_TextColor; }
            set { week_Field_1_TextColor = value; OnPropertyChanged(nameof(Week_Field_1_TextColor)); }
        }
        private string week_Field_1_Icon;
        public string Week_Field_1_Icon
        {
            get { return week_Field_1_Icon; }
            set { week_Field_1_Icon = value; OnPropertyChanged(nameof(Week_Field_1_Icon)); }
        }
        private Calendar_Date_Marker_Item week_Field_1_Marker;
        public Calendar_Date_Marker_Item Week_Field_1_Marker
        {
            get { return week_Field_1_Marker; }
            set
            {
                week_Field_1_Marker = value;
                Week_Field_1_BackgroundColor = value != null ? value.BackgroundColor : Default_BackgroundColor;
                Week_Field_1_TextColor = value != null ? value.TextColor : Default_TextColor;
                Week_Field_1_Icon = value?.Icon;
                OnPropertyChanged(nameof(Week_Field_1_Marker));
            }
        }

        //D: Field 2
        private string week_Field_2_Text;
        public string Week_Field_2_Text
        {
            get { return week_Field_2_Text; }
            set { week_Field_2_Text = value; OnPropertyChanged(nameof(Week_Field_2_Text)); }
        }
        private Color week_Field_2_BackgroundColor;
        public Color Week_Field_2_BackgroundColor
        {
            get { return week_Field_2_BackgroundColor; }
            set { week_Field_2_BackgroundColor = value; OnPropertyChanged(nameof(Week_Field_2_BackgroundColor)); }
        }
        private Color week_Field_2_TextColor;
        public Color Week_Field_2_TextColor
        {
            get { return week_Field_2_TextColor; }
            set { week_Field_2_TextColor = value; OnPropertyChanged(nameof(Week_Field_2_TextColor)); }
        }
        private string week_Field_2_Icon;
        public string Week_Field_2_Icon
        {
            get { return week_Field_2_Icon; }
            set { week_Field_2_Icon = value; OnPropertyChanged(nameof(Week_Field_2_Icon)); }
        }
        private Calendar_Date_Marker_Item week_Field_2_Marker;
        public Calendar_Date_Marker_Item Week_Field_2_Marker
        {
            get { return week_Field_2_Marker; }
            set
            {
                week_Field_2_Marker = value;
                Week_Field_2_BackgroundColor = value != null ? value.BackgroundColor : Default_BackgroundColor;
                Week_Field_2_TextColor = value != null ? value.TextColor : Default_TextColor;
                Week_Field_2_Icon = value?.Icon;
                OnPropertyChanged(nameof(Week_Field_2_Marker));
            }
        }

        //D: Field 3
        private string week_Field_3_Text;
        public string Week_Field_3_Text
        {
            get { return week_Field_3_Text; }
            set { week_Field_3_Text = value; OnPropertyChanged(nameof(Week_Field_3_Text)); }
        }
        private Color week_Field_3_BackgroundColor;
        public Color Week_Field_3_BackgroundColor
        {
            get { return week_Field_3_BackgroundColor; }
            set { week_Field_3_BackgroundColor = value; OnPropertyChanged(nameof(Week_Field_3_BackgroundColor)); }
        }
        private Color week_Field_3_TextColor;
        public Color Week_Field_3_TextColor
        {
            get { return week_Field_3_TextColor; }
            set { week_Field_3_TextColor = value; OnPropertyChanged(nameof(Week_Field_3_TextColor)); }
        }
        private string week_Field_3_Icon;
        public string Week_Field_3_Icon
        {
            get { return week_Field_3_Icon; }
            set { week_Field_3_Icon = value; OnPropertyChanged(nameof(Week_Field_3_Icon)); }
        }
        private Calendar_Date_Marker_Item week_Field_3_Marker;
        public Calendar_Date_Marker_Item Week_Field_3_Marker
        {
            get { return week_Field_3_Marker; }
            set
            {
                week_Field_3_Marker = value;
                Week_Field_3_BackgroundColor = value != null ? value.BackgroundColor : Default_BackgroundColor;
                Week_Field_3_TextColor = value != null ? value.TextColor : Default_TextColor;
                Week_Field_3_Icon = value?.Icon;
                OnPropertyChanged(nameof(Week_Field_3_Marker));
            }
        }

        //D: Field 4
        private string week_Field_4_Text;
        public string Week_Field_4_Text
        {
            get { return week_Field_4_Text; }
            set { week_Field_4_Text = value; OnPropertyChanged(nameof(Week_Field_4_Text)); }
        }
        private Color week_Field_4_BackgroundColor;
        public Color Week_Field_4_BackgroundColor
        {
            get { return week_Field_4_BackgroundColor; }
            set { week_Field_4_BackgroundColor = value; OnPropertyChanged(nameof(Week_Field_4_BackgroundColor)); }
        }
        private Color week_Field_4_TextColor;
        public Color Week_Field_4_TextColor
        {
            get { return week_Field_4_TextColor; }
            set { week_Field_4_TextColor = value; OnPropertyChanged(nameof(Week_Field_4_TextColor)); }
        }
        private string week_Field_4_Icon;
        public string Week_Field_4_Icon
        {
            get { return week_Field_4_Icon; }
            set { week_Field_4_Icon = value; OnPropertyChanged(nameof(Week_Field_4_Icon)); }
        }
        private Calendar_Date_Marker_Item week_Field_4_Marker;
        public Calendar_Date_Marker_Item Week_Field_4_Marker
        {
            get { return week_Field_4_Marker; }
            set
            {
                week_Field_4_Marker = value;
                Week_Field_4_BackgroundColor = value != null ? value.BackgroundColor : Default_BackgroundColor;
                Week_Field_4_TextColor = value != null ? value.TextColor : Default_TextColor;
                Week_Field_4_Icon = value?.Icon;
                OnPropertyChanged(nameof(Week_Field_4_Marker));
            }
        }

        //D: Field 5
        private string week_Field_5_Text;
        public string Week_Field_5_Text
        {
            get { return week_Field_5_Text; }
            set { week_Field_5_Text = value; OnPropertyChanged(nameof(Week_Field_5_Text)); }
        }
        private Color week_Field_5_BackgroundColor;
        public Color Week_Field_5_BackgroundColor
        {
            get { return week_Field_5_BackgroundColor; }
            set { week_Field_5_BackgroundColor = value; OnPropertyChanged(nameof(Week_Field_5_BackgroundColor)); }
        }
        private Color week_Field_5_TextColor;
        public Color Week_Field_5_TextColor
        {
            get { return week_Field_5_TextColor; }
            set { week_Field_5_TextColor = value; OnPropertyChanged(nameof(Week_Field_5_TextColor)); }
        }
        private string week_Field_5_Icon;
        public string Week_Field_5_Icon
        {
            get { return week_Field_5_Icon; }
            set { week_Field_5_Icon = value; OnPropertyChanged(nameof(Week_Field_5_Icon)); }
        }
        private Calendar_Date_Marker_Item week_Field_5_Marker;
        public Calendar_Date_Marker_Item Week_Field_5_Marker
        {
            get { return week_Field_5_Marker; }
            set
            {
                week_Field_5_Marker = value;
                Week_Field_5_BackgroundColor = value != null ? value.BackgroundColor : Default_BackgroundColor;
                Week_Field_5_TextColor = value != null ? value.TextColor : Default_TextColor;
                Week_Field_5_Icon = value?.Icon;
                OnPropertyChanged(nameof(Week_Field_5_Marker));
            }
        }

        //D: Field 6
        private string week_Field_6_Text;
        public string Week_Field_6_Text
        {
            get { return week_Field_6_Text; }
            set { week_Field_6_Text = value; OnPropertyChanged(nameof(Week_Field_6_Text)); }
        }
        private Color week_Field_6_BackgroundColor;
        public Color Week_Field_6_BackgroundColor
        {
            get { return week_Field_6_BackgroundColor; }
            set { week_Field_6_BackgroundColor = value; OnPropertyChanged(nameof(Week_Field_6_BackgroundColor)); }
        }
        private Color week_Field_6_TextColor;
        public Color Week_Field_6_TextColor
        {
            get { return week_Field_6_TextColor; }
            set { week_Field_6_TextColor = value; OnPropertyChanged(nameof(Week_Field_6_TextColor)); }
        }
        private string week_Field_6_Icon;
        public string Week_Field_6_Icon
        {
            get { return week_Field_6_Icon; }
            set { week_Field_6_Icon = value; OnPropertyChanged(nameof(Week_Field_6_Icon)); }
        }
        private Calendar_Date_Marker_Item week_Field_6_Marker;
        public Calendar_Date_Marker_Item Week_Field_6_Marker
        {
            get { return week_Field_6_Marker; }
            set
            {
                week_Field_6_Marker = value;
                Week_Field_6_BackgroundColor = value != null ? value.BackgroundColor : Default_BackgroundColor;
                Week_Field_6_TextColor = value != null ? value.TextColor : Default_TextColor;
                Week_Field_6_Icon = value?.Icon;
                OnPropertyChanged(nameof(Week_Field_6_Marker));
            }
        }

        //D: Field 7
        private string week_Field_7_Text;
        public string Week_Field_7_Text
        {
            get { return week_Field_7_Text; }
            set { week_Field_7_Text = value; OnPropertyChanged(nameof(Week_Field_7_Text)); }
        }
        private Color week_Field_7_BackgroundColor;
        public Color Week_Field_7_BackgroundColor
        {
            get { return week_Field_7_BackgroundColor; }
            set { week_Field_7_BackgroundColor = value; OnPropertyChanged(nameof(Week_Field_7_BackgroundColor)); }
        }
        private Color week_Field_7_TextColor;
        public Color Week_Field_7_TextColor
        {
            get { return week_Field_7_TextColor; }
            set { week_Field_7_TextColor = value; OnPropertyChanged(nameof(Week_Field_7_TextColor)); }
        }
        private string week_Field_7_Icon;
        public string Week_Field_7_Icon
        {
            get { return week_Field_7_Icon; }
            set { week_Field_7_Icon = value; OnPropertyChanged(nameof(Week_Field_7_Icon)); }
        }
        private Calendar_Date_Marker_Item week_Field_7_Marker;
        public Calendar_Date_Marker_Item Week_Field_7_Marker
        {
            get { return week_Field_7_Marker; }
            set
            {
                week_Field_7_Marker = value;
                Week_Field_7_BackgroundColor = value != null ? value.BackgroundColor : Default_BackgroundColor;
                Week_Field_7_TextColor = value != null ? value.TextColor : Default_TextColor;
                Week_Field_7_Icon = value?.Icon;
                OnPropertyChanged(nameof(Week_Field_7_Marker));
            }
        }
    }
}
