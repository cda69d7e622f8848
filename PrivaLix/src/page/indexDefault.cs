/*
 * Builds the app's flyout shell, with a side menu picked by whether users may register and the
 * given page shown as detail under a navigation bar. While the shell is shown, it is the host that
 * layer navigation pushes modals onto. It gives that role up only when it disappears and is no
 * longer the main page.
 */
using PrivaLix.config;
using PrivaLix.debug;
using Xamarin.Forms;

namespace PrivaLix.page {
    public class indexDefault : MasterDetailPage {

        public indexDefault(ContentPage Page_Main) {
            CorePerformance.Track("indexDefault", true);
            //Constructor


            if (CoreUserConfig.User_Can_Register) {
                Master = new menuSlideDefault();
            }
            else {
                Master = new menuSlideNoUser();
            }
            // The header colour comes from the app resources, so a missing "colorHeader" key or a
            // value that is not a Color throws here.
            Detail = new NavigationPage(Page_Main) {
                BarBackgroundColor = (Color)Application.Current.Resources["colorHeader"],
            };

            MasterBehavior = MasterBehavior.Popover;
            CorePerformance.Track("indexDefault", false);
        }
        
        protected override void OnAppearing() {
            base.OnAppearing();
            // From here on, layer pages open as modals over this page and not over
            // Application.Current.MainPage.
            CoreViewmodel.CoreNavigation_Instance.FlyoutPage_Navigation = this;
        }
        
        protected override void OnDisappearing() {
            base.OnDisappearing();
            // No longer the main page: layer navigation goes to the page that replaced it.
            if (Application.Current.MainPage != this && CoreViewmodel.CoreNavigation_Instance.FlyoutPage_Navigation == this) {
                CoreViewmodel.CoreNavigation_Instance.FlyoutPage_Navigation = null;
            }
        }
    }
}
