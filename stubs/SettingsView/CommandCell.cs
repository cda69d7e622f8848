// Stands in for AiForms.Renderers.CommandCell (package AiForms.SettingsView): a row with a title and a
// value text; tapping the row (its title or value label) runs Command.
using System.Windows.Input;
using Xamarin.Forms;

namespace AiForms.Renderers
{
    public class CommandCell : CellBase
    {
        readonly Label Value_Label;

        // The value label shows only while it has a text, so an empty one is no tap area of its own.
        public CommandCell() : this(new Label { HorizontalTextAlignment = TextAlignment.End, IsVisible = false })
        {
        }

        CommandCell(Label value_label) : base(value_label)
        {
            Value_Label = value_label;
            // Each label carries its own tap, bound to this cell's Command.
            foreach (Label label in new[] { Title_Label, Value_Label })
            {
                var tap = new TapGestureRecognizer();
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(Command), source: this));
                label.GestureRecognizers.Add(tap);
            }
        }

        public static readonly BindableProperty ValueTextProperty = BindableProperty.Create(nameof(ValueText), typeof(string), typeof(CommandCell), null,
            propertyChanged: (b, o, n) =>
            {
                ((CommandCell)b).Value_Label.Text = (string)n;
                ((CommandCell)b).Value_Label.IsVisible = !string.IsNullOrEmpty((string)n);
            });
        public string ValueText { get => (string)GetValue(ValueTextProperty); set => SetValue(ValueTextProperty, value); }

        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(CommandCell), null);
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }

        protected override void Apply_Value_Look(SettingsView view)
        {
            SettingsView.Style_Label(Value_Label, view.CellValueTextColor, view.CellValueTextFontSize);
        }
    }
}
