// Stands in for AiForms.Renderers.SwitchCell (package AiForms.SettingsView): a row with title and
// description and a Switch that shows and sets On (two-way by default, as a setting is bound).
using Xamarin.Forms;

namespace AiForms.Renderers
{
    public class SwitchCell : CellBase
    {
        readonly Switch Value_Switch;

        public SwitchCell() : this(new Switch())
        {
        }

        SwitchCell(Switch value_switch) : base(value_switch)
        {
            Value_Switch = value_switch;
            Value_Switch.Toggled += (s, e) => On = e.Value;
        }

        public static readonly BindableProperty OnProperty = BindableProperty.Create(nameof(On), typeof(bool), typeof(SwitchCell), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SwitchCell)b).Value_Switch.IsToggled = (bool)n);
        public bool On { get => (bool)GetValue(OnProperty); set => SetValue(OnProperty, value); }

        protected override void Apply_Value_Look(SettingsView view)
        {
            Value_Switch.OnColor = view.CellAccentColor;
        }
    }
}
