// Stands in for AiForms.Renderers.TextPickerCell (package AiForms.SettingsView): a row with a title and
// a Picker of Items; picking one sets SelectedItem (two-way by default). A SelectedItem that is not
// among the Items (or with no Items) is shown as a label beside the empty picker.
using System.Collections;
using Xamarin.Forms;

namespace AiForms.Renderers
{
    public class TextPickerCell : CellBase
    {
        readonly Label Value_Label;
        readonly Picker Item_Picker;
        bool Filling;

        public TextPickerCell() : this(new Label { IsVisible = false }, new Picker())
        {
        }

        TextPickerCell(Label value_label, Picker item_picker)
            : base(new StackLayout { Orientation = StackOrientation.Horizontal, Children = { value_label, item_picker } })
        {
            Value_Label = value_label;
            Item_Picker = item_picker;
            Item_Picker.SelectedIndexChanged += (s, e) =>
            {
                if (!Filling && Item_Picker.SelectedIndex >= 0)
                {
                    SelectedItem = Items[Item_Picker.SelectedIndex];
                }
            };
        }

        protected override void OnTitleChanged(string title)
        {
            base.OnTitleChanged(title);
            Item_Picker.Title = title;
        }

        public static readonly BindableProperty ItemsProperty = BindableProperty.Create(nameof(Items), typeof(IList), typeof(TextPickerCell), null,
            propertyChanged: (b, o, n) =>
            {
                var cell = (TextPickerCell)b;
                cell.Filling = true;
                cell.Item_Picker.ItemsSource = (IList)n;
                cell.Filling = false;
                cell.Show_Selected();
            });
        public IList Items { get => (IList)GetValue(ItemsProperty); set => SetValue(ItemsProperty, value); }

        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(TextPickerCell), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((TextPickerCell)b).Show_Selected());
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }

        /// <summary>Selects SelectedItem in the picker, or shows it in the label when it is not an item.</summary>
        void Show_Selected()
        {
            Filling = true;
            Item_Picker.SelectedIndex = SelectedItem != null && Items != null ? Items.IndexOf(SelectedItem) : -1;
            Filling = false;
            Value_Label.Text = SelectedItem?.ToString();
            Value_Label.IsVisible = SelectedItem != null && Item_Picker.SelectedIndex < 0;
        }

        protected override void Apply_Value_Look(SettingsView view)
        {
            SettingsView.Style_Label(Value_Label, view.CellValueTextColor, view.CellValueTextFontSize);
            Item_Picker.TextColor = view.CellValueTextColor;
            if (view.CellValueTextFontSize > 0)
            {
                Item_Picker.FontSize = view.CellValueTextFontSize;
            }
        }
    }
}
