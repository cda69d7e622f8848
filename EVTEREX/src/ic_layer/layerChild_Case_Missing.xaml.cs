/*
 * Builds a XAML layer page whose tap handler either navigates to the "menu_child" menu or just
 * closes the layer. Errors during construction or tapping are passed to the exception handler
 * rather than thrown.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using PrivaLix;
using PrivaLix.debug;
using PrivaLix.helper;

namespace EVTEREX.ic_layer
{
	//-------------------------
	// XAML
	//-------------------------
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class layerChild_Case_Missing : LayerPage
	{
		//-------------------------
		// Constructor
		//-------------------------
		public layerChild_Case_Missing ()
		{
			CoreLog.debug("layerChild_Case_Missing open", false);
			try
			{
				// If this fails, the error is reported and construction still completes, so the
				// page may lack its controls.
				InitializeComponent ();
			}
			catch (Exception ex)
			{
				CoreExceptionHandler.SentryException (ex, true);
			}
		}

		//-------------------------
		// OnTapped
		//-------------------------
		private void OnTapped(object sender, EventArgs e){
			try
			{
				// The sender is compared by reference with the named XAML elements, so any other
				// sender only closes the layer.
				if (sender == Child_Case_Edit_Now) {
					CoreMenu.Navigate_To ("menu_child");
				} else if (sender == Child_Case_Edit_Later) {
					//do nothing just close
				}
				// This runs for every sender, after any navigation has started.
				CoreViewmodel.CoreLayerNavigation_Instance.Close (this);
			}
			catch (Exception ex)
			{
				CoreExceptionHandler.SentryException (ex, true);
			}
		}
	}
}
