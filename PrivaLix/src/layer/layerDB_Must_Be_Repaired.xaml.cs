/*
 * Shows a prompt to start a database repair, and pressing the button swaps the prompt for a
 * progress view and calls the core database repair. The page closes itself once the core database
 * signals a "DB_Repaired" property change.
 */
namespace PrivaLix.layer {
  [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
  public partial class layerDB_Must_Be_Repaired : PrivaLix.helper.LayerPage {
    public layerDB_Must_Be_Repaired() {
      PrivaLix.debug.CoreLog.debug("layerDB_Must_Be_Repaired start", false);
      try {
        InitializeComponent();

        DB_Must_Be_Repaired_Button.ButtonCommand = new Xamarin.Forms.Command(() => {
          Need_To_Getting_Content.IsVisible = false;
          Getting_Content.IsVisible = true;

          // The repair call is routed through the main-thread dispatcher after the prompt and
          // progress views are switched.
          Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() => {
            CoreDB.DB_Is_Currupt();
          });
        });
        // Change notifications from this shared database property object are what end this page.
        CoreDB.CoreDB_Property.PropertyChanged += CoreDB_PropertyChanged;
      } catch (System.Exception ex) {
        PrivaLix.debug.CoreExceptionHandler.SentryException(ex, true);
      }
    }

    private void CoreDB_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
      try {
        PrivaLix.debug.CoreLog.debug("layerDB_Must_Be_Repaired CoreDB_PropertyChanged " + e.PropertyName, false);
        // Only "DB_Repaired" closes the page; every other property change is just logged.
        if (e.PropertyName == "DB_Repaired") {
          CoreViewmodel.CoreLayerNavigation_Instance.Close(this);
        }
      } catch (System.Exception ex) {
        PrivaLix.debug.CoreExceptionHandler.SentryException(ex, true);
      }
    }
  }
}
