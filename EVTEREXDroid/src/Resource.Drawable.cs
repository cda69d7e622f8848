// The Drawable part of the head's resource designer (Resource.*.Designer.cs hold the other parts):
// CustomPickerRenderer reads Resource.Drawable.picker_grey_down (Resources/drawable/picker_grey_down.png).
namespace EVTEREX.Droid {
    
    public partial class Resource {
        
        public partial class Drawable {
            
            // aapt resource value: 0x7f080000
            public const int picker_grey_down = 2131230720;
            
            static Drawable() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Drawable() {
            }
        }
    }
}
