/*
 * Builds the side menu page shown when no user is signed in. It binds the page's list to the
 * shared menu view model and turns a tapped entry into navigation by that entry's Id.
 */
using PrivaLix.debug;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.page {

	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class menuSlideNoUser : ContentPage {

		/// <summary>
		/// Set while a tap is handled, so a second tap arriving meanwhile is ignored; it is cleared
		/// after the tap and in the catch.
		/// </summary>
		bool Menu_Has_Click_Right_Now;

		public menuSlideNoUser () {

			CorePerformance.Track ("menuSlideNoUser", true);

			try {
				DependencyService.Get<interfaces.IPage_Manager> ().Create_Menu ();

				InitializeComponent ();

				// Needs InitializeComponent first; the shared instance later uses this list to
				// clear selection.
				CoreViewmodel.CoreMenu_Instance.Menu_CollectionView = MenuItemList;
				BindingContext = CoreViewmodel.CoreMenu_Instance;
			} catch (System.Exception ex) {
				// Errors are reported, not rethrown, so the page still opens.
				CoreExceptionHandler.SentryException (ex);
			}

			CorePerformance.Track ("menuSlideNoUser", false);
		}

		async void OnMenuSelected (object sender, System.EventArgs e) {

			try {
				if (!Menu_Has_Click_Right_Now) {

					Menu_Has_Click_Right_Now = true;

					CoreLog.debugJSON ("menuSlideNoUser OnMenuSelected", e);

					// Taps whose sender context is not a Menu_Item are ignored, but the flag is
					// still reset.
					if (((StackLayout)sender).BindingContext is viewmodel.Menu_Item item) {

						var navigateTo = item.Id;
						(CoreViewmodel.CoreMenu_Instance.Menu_CollectionView as SelectableItemsView).SelectedItem = null;
						CoreLog.debug ("menuSlideNoUser OnMenuSelected open " + navigateTo);

						CoreMenu.Navigate_To (navigateTo);
					}

					Menu_Has_Click_Right_Now = false;
				}
			} catch (System.Exception ex) {
				Menu_Has_Click_Right_Now = false;
				CoreExceptionHandler.SentryException (ex);
			}
		}
	}
}
