/*
 * Exposes a bindable BackgroundColor. The CLR property reads and writes the static
 * BindableProperty, which defaults to default(Color).
 */
using Xamarin.Forms;
using ic_viewmodel = EasyCalendarControl.ic_viewmodel;
using System.Timers;

namespace EasyCalendarControl.Renderers
{
    public class EasyCalendarControl : BindableObject
    {
        #region BindableProperty
        public Color BackgroundColor
        {
            get { return (Color)GetValue(BackgroundColorProperty); }
            set { SetValue(BackgroundColorProperty, value); }
        }
        #endregion


        /// <summary>
        /// With TwoWay as the default mode, bindings push changes back to their source unless a
        /// binding overrides the mode.
        /// </summary>
        public static BindableProperty BackgroundColorProperty
        = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(EasyCalendarControl), default(Color), BindingMode.TwoWay);
    }
}
