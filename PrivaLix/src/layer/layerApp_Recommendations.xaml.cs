/*
 * Shows a layer page and saves its display time in UTC. A tap either opens the recommendations
 * menu or stores a hide-forever flag, and the layer then closes.
 */
using PrivaLix.debug;
using PrivaLix.helper;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Diagnostics;

namespace PrivaLix.layer {
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class layerApp_Recommendations : LayerPage {

    public layerApp_Recommendations () {
      CoreLog.debug ("layerApp_Recommendations start");

      this.InitializeComponent ();

      // Saved in the constructor, so these times mark when the layer was built, not when it was
      // dismissed.
      CoreRun.Save<DateTime> ("App_Recommendations_Layer_Last_DateTime", CoreClock.DateTimeNow (CoreClock.Clock_Format_UTC));
      CoreRun.Save<DateTime> ("Last_Layer_DateTime", CoreClock.DateTimeNow (CoreClock.Clock_Format_UTC));
    }

    void OnTapped(object sender, EventArgs e) {
      CoreLog.debug ("layerApp_Recommendations click on " + (sender?.ToString ()));

      // Neither check returns, so a tap from any other sender still reaches the close below.
      if (sender == this.User_Add_Click) {
        CoreMenu.Navigate_To ("menu_app_recommendations"); 
      }

      if (sender == this.User_Not_Add_Click) {
        CoreRun.Save<string> ("App_Recommendations_Layer_Hide_Forever", "Yes");
      }

      CoreViewmodel.CoreLayerNavigation_Instance.Close (this); 
    }
  }
}
