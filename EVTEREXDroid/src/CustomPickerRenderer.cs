/*
 * Configures the Android text control behind each CustomPicker: when an element is attached it
 * sets the text size, line limit and ellipsis, then adds a grey down-arrow drawable at the end
 * side. SetControlStyle applies that drawable and is called again after every element property
 * change, so the arrow is set on each change as well as at attach time.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Java.Lang;
using Java.Util;
using EVTEREX;
using EVTEREX.Droid;
using EVTEREX.ic_helper;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Button = Android.Widget.Button;
using Color = Android.Graphics.Color;
using Orientation = Android.Content.Res.Orientation;
using Xamarin.Forms.Platform.Android.Material;

[assembly: ExportRenderer(typeof(CustomPicker), typeof(CustomPickerRenderer))]
namespace EVTEREX.Droid
{
    public class CustomPickerRenderer : PickerRenderer
    {
        CustomPicker element;

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);

            element = (CustomPicker)Element;

            Control.SetMaxLines(3);
            Control.Ellipsize = TextUtils.TruncateAt.End;
            Control.SetTextSize(ComplexUnitType.Sp, 15);
            // Turning single-line mode off lets long picker text wrap onto further lines instead
            // of scrolling sideways.
            Control.SetSingleLine(false);

            SetControlStyle();
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            SetControlStyle();
        }

        void SetControlStyle()
        {
            // The native control may not exist yet, so the drawable is only applied once it does.
            if (Control != null)
            {
                var icon = Resources.GetDrawable(Resource.Drawable.picker_grey_down);
                icon.SetBounds(5, 5, 5, 5);
                // The relative end slot puts the arrow on the right in left-to-right layouts and
                // on the left in right-to-left ones.
                Control.SetCompoundDrawablesRelativeWithIntrinsicBounds(null, null, icon, null);
            }
        }
    }
}
