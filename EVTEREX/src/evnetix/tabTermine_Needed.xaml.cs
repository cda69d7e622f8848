/*
 * A page whose button refills the calendar list, then switches the main page to its "Detail" list,
 * keeping the button busy meanwhile; failures go to Sentry and release the button.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PrivaLix.helper;
using PrivaLix.debug;
using EVTEREX.ic_class;
using static EVTEREX.ic_class.classSystem;

namespace EVTEREX.evnetix
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class tabTermine_Needed : ContentPage
	{
		public tabTermine_Needed()
		{
			InitializeComponent();
		}
		private async void ButtonWithBusyIndicator_Clicked(object sender, EventArgs e)
		{
			try
			{
				var btn = sender as ButtonWithBusyIndicator;
				btn.ButtonClickStart();
				CoreLog.debug("tabTermine_Needed ButtonWithBusyIndicator_Clicked");
				// Awaited first so the "Detail" list shows the refilled data.
				await classSystem.Calendar_List_Force_Fill_Async();
				pageMain.change_list("Detail");
				CoreLog.debug("tabTermine_Needed ButtonWithBusyIndicator_Clicked end " + btn.Id.ToString());
				btn.ButtonClickEnd();

			}
			catch (Exception ez)
			{
				// The button's busy state is also ended here, since an exception skips
				// ButtonClickEnd above.
				CoreExceptionHandler.SentryException(ez);
				(sender as ButtonWithBusyIndicator)?.ButtonClickEnd();
			}

		}
	}
}
