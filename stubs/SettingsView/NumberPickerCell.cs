// Stands in for AiForms.Renderers.NumberPickerCell (package AiForms.SettingsView): a row with a title
// and a Picker of the whole numbers Min..Max (dialog title PickerTitle); picking one sets Number
// (two-way by default). A Number outside Min..Max is shown as a label beside the empty picker.
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;

namespace AiForms.Renderers
{
    /// <summary>
    /// The AiForms NumberPickerCell also has a SelectedCommand that runs when a number is picked;
    /// this stub has none, and picking a number only sets Number.
    /// </summary>
    public class NumberPickerCell : CellBase
    {
        readonly Label Value_Label;
        readonly Picker Number_Picker;
        bool Filling;

        public NumberPickerCell() : this(new Label { IsVisible = false }, new Picker())
        {
        }

        NumberPickerCell(Label value_label, Picker number_picker)
            : base(new StackLayout { Orientation = StackOrientation.Horizontal, Children = { value_label, number_picker } })
        {
            Value_Label = value_label;
            Number_Picker = number_picker;
            Number_Picker.SelectedIndexChanged += (s, e) =>
            {
                if (!Filling && Number_Picker.SelectedIndex >= 0)
                {
                    Number = Min + Number_Picker.SelectedIndex;
                }
            };
            Fill_Numbers();
        }

        public static readonly BindableProperty MinProperty = BindableProperty.Create(nameof(Min), typeof(int), typeof(NumberPickerCell), 0,
            propertyChanged: (b, o, n) => ((NumberPickerCell)b).Fill_Numbers());
        public int Min { get => (int)GetValue(MinProperty); set => SetValue(MinProperty, value); }

        public static readonly BindableProperty MaxProperty = BindableProperty.Create(nameof(Max), typeof(int), typeof(NumberPickerCell), 0,
            propertyChanged: (b, o, n) => ((NumberPickerCell)b).Fill_Numbers());
        public int Max { get => (int)GetValue(MaxProperty); set => SetValue(MaxProperty, value); }

        public static readonly BindableProperty NumberProperty = BindableProperty.Create(nameof(Number), typeof(int), typeof(NumberPickerCell), 0, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((NumberPickerCell)b).Show_Number());
        public int Number { get => (int)GetValue(NumberProperty); set => SetValue(NumberProperty, value); }

        public static readonly BindableProperty PickerTitleProperty = BindableProperty.Create(nameof(PickerTitle), typeof(string), typeof(NumberPickerCell), null,
            propertyChanged: (b, o, n) => ((NumberPickerCell)b).Number_Picker.Title = (string)n);
        public string PickerTitle { get => (string)GetValue(PickerTitleProperty); set => SetValue(PickerTitleProperty, value); }

        void Fill_Numbers()
        {
            var numbers = new List<string>();
            for (int number = Min; number <= Max; number++)
            {
                numbers.Add(number.ToString(CultureInfo.InvariantCulture));
            }
            Filling = true;
            Number_Picker.ItemsSource = numbers;
            Filling = false;
            Show_Number();
        }

        /// <summary>Selects Number in the picker, or shows it in the label when it is out of range.</summary>
        void Show_Number()
        {
            int index = Number - Min;
            Filling = true;
            Number_Picker.SelectedIndex = index >= 0 && index <= Max - Min ? index : -1;
            Filling = false;
            Value_Label.Text = Number.ToString(CultureInfo.InvariantCulture);
            Value_Label.IsVisible = Number_Picker.SelectedIndex < 0;
        }

        protected override void Apply_Value_Look(SettingsView view)
        {
            SettingsView.Style_Label(Value_Label, view.CellValueTextColor, view.CellValueTextFontSize);
            Number_Picker.TextColor = view.CellValueTextColor;
            if (view.CellValueTextFontSize > 0)
            {
                Number_Picker.FontSize = view.CellValueTextFontSize;
            }
        }
    }
}
