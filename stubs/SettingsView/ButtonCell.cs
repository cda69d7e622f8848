// Stands in for AiForms.Renderers.ButtonCell (package AiForms.SettingsView): a row that is one button —
// its text is the Title, placed by TitleAlignment, with the IconSource image; tapping it runs Command
// with CommandParameter.
using System.Windows.Input;
using Xamarin.Forms;

namespace AiForms.Renderers
{
    /// <summary>
    /// Builds the row from one Button that spans the whole cell, centred at first, with the Title
    /// as its text and its command, parameter and image bound to the cell's own properties.
    /// </summary>
    public class ButtonCell : CellBase
    {
        readonly Button Row_Button;

        public ButtonCell() : this(new Button { HorizontalOptions = LayoutOptions.Center })
        {
        }

        ButtonCell(Button row_button) : base(row_button, value_is_row: true)
        {
            Row_Button = row_button;
            Row_Button.SetBinding(Button.CommandProperty, new Binding(nameof(Command), source: this));
            Row_Button.SetBinding(Button.CommandParameterProperty, new Binding(nameof(CommandParameter), source: this));
            Row_Button.SetBinding(Button.ImageSourceProperty, new Binding(nameof(IconSource), source: this));
        }

        protected override void OnTitleChanged(string title)
        {
            Row_Button.Text = title;
        }

        public static readonly BindableProperty TitleAlignmentProperty = BindableProperty.Create(nameof(TitleAlignment), typeof(TextAlignment), typeof(ButtonCell), TextAlignment.Center,
            propertyChanged: (b, o, n) => ((ButtonCell)b).Row_Button.HorizontalOptions = (TextAlignment)n switch
            {
                TextAlignment.Start => LayoutOptions.Start,
                TextAlignment.End => LayoutOptions.End,
                _ => LayoutOptions.Center,
            });
        public TextAlignment TitleAlignment { get => (TextAlignment)GetValue(TitleAlignmentProperty); set => SetValue(TitleAlignmentProperty, value); }

        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ButtonCell), null);
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }

        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(ButtonCell), null);
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

        public static readonly BindableProperty IconSourceProperty = BindableProperty.Create(nameof(IconSource), typeof(ImageSource), typeof(ButtonCell), null);
        public ImageSource IconSource { get => (ImageSource)GetValue(IconSourceProperty); set => SetValue(IconSourceProperty, value); }

        protected override void Apply_Value_Look(SettingsView view)
        {
            // The button's text is the cell's title, so it takes the title look on the cell background.
            Row_Button.BackgroundColor = view.CellBackgroundColor;
            Row_Button.TextColor = view.CellTitleColor;
            if (view.CellTitleFontSize > 0)
            {
                Row_Button.FontSize = view.CellTitleFontSize;
            }
        }
    }
}
