/*
 * Prompts the user that the local database needs refreshing; the button swaps the prompt for a
 * loading view, asks the database manager to fill the empty database on the main thread, then
 * closes this layer.
 */
using PrivaLix.helper;
using PrivaLix.debug;
using PrivaLix.interfaces;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.layer
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class layerDB_Must_Be_Refreshed : LayerPage
	{

		public layerDB_Must_Be_Refreshed()
		{
			CoreLog.debug("layerDB_Must_Be_Refreshed start");
			try
            {
				InitializeComponent();

                DB_Must_Be_Refreshed_Button.ButtonCommand = new Command(() =>
                {
                    Need_To_Getting_Content.IsVisible = false;
                    Getting_Content.IsVisible = true;

                    // The fill call goes through DependencyService, so whichever registered
                    // IDB_Manager implementation is resolved does the work.
                    MainThread.BeginInvokeOnMainThread(()=> DependencyService.Get<IDB_Manager>().Fill_Empty_DB_By_User());
                    CoreViewmodel.CoreLayerNavigation_Instance.Close(this);
                });
			}
			catch (System.Exception ex)
			{
				// Setup failures are reported and not rethrown, so the page may still show without
				// a working button command.
				CoreExceptionHandler.SentryException(ex);
			}
		}
	}
}
