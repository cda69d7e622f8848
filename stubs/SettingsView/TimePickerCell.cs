// Stands in for AiForms.Renderers.TimePickerCell (package AiForms.SettingsView): a row with a title and
// a TimePicker that shows and sets Time (two-way by default).
using System;
using Xamarin.Forms;

namespace AiForms.Renderers
{
    /// <summary>
    /// Only Time is offered here, while the AiForms TimePickerCell also has Format and PickerTitle.
    /// </summary>
    public class TimePickerCell : CellBase
    {
        readonly TimePicker Time_Picker;

        public TimePickerCell() : this(new TimePicker())
        {
        }

        TimePickerCell(TimePicker time_picker) : base(time_picker)
        {
            Time_Picker = time_picker;
            Time_Picker.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == TimePicker.TimeProperty.PropertyName)
                {
                    Time = Time_Picker.Time;
                }
            };
        }

        public static readonly BindableProperty TimeProperty = BindableProperty.Create(nameof(Time), typeof(TimeSpan), typeof(TimePickerCell), TimeSpan.Zero, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((TimePickerCell)b).Time_Picker.Time = (TimeSpan)n);
        public TimeSpan Time { get => (TimeSpan)GetValue(TimeProperty); set => SetValue(TimeProperty, value); }

        protected override void Apply_Value_Look(SettingsView view)
        {
            Time_Picker.TextColor = view.CellValueTextColor;
            if (view.CellValueTextFontSize > 0)
            {
                Time_Picker.FontSize = view.CellValueTextFontSize;
            }
        }
    }
}
