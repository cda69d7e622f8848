/*
 * Builds the settings page from XAML, shares its Remove_Ads_Button through a static field, hides
 * that button when HideToolbarAndMenu returns true, and passes construction errors to
 * CoreExceptionHandler.SentryException.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EVTEREX.evnetix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageSettings : ContentPage
    {
        public static AiForms.Renderers.ButtonCell this_Settings_Remove_Ads_Button = null;

        public pageSettings ()
		{
			try {
				InitializeComponent();

				// Must follow InitializeComponent, which creates Remove_Ads_Button; if it throws,
				// the static field keeps its earlier value.
				this_Settings_Remove_Ads_Button = Remove_Ads_Button;

				if (PrivaLix.CrossCoreAds.HideToolbarAndMenu())
				{
					Remove_Ads_Button.IsVisible = false;
				}

				BindingContext = new EVTEREX.ic_event.onClickPageChange();
			} catch (Exception error){
				PrivaLix.debug.CoreExceptionHandler.SentryException(error, true);
			}
		}
	}
}
