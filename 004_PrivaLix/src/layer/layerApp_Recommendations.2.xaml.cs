using PrivaLix.debug;
using PrivaLix.helper;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Diagnostics;

namespace PrivaLix.layer {
  public partial class layerApp_Recommendations : LayerPage {
  }
}
