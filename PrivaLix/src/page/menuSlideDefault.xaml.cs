/*
 * Builds the slide-out menu page and turns a tap on a menu row into navigation. The constructor
 * has the global page manager create the menu, loads the XAML, then hands the list control to the
 * shared menu viewmodel and binds to it. A tap reads the row's bound item and passes its Id to
 * CoreMenu, guarded by a flag.
 */
using PrivaLix.debug;
using PrivaLix.helper;
using PrivaLix.interfaces;
using PrivaLix.viewmodel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class menuSlideDefault : ContentPage
    {
        /// <summary>
        /// Blocks a second tap from starting another navigation while one is running; it is reset
        /// once the tap has been handled, whether or not the navigation succeeded.
        /// </summary>
        bool Menu_Has_Click_Right_Now = false; 

        public menuSlideDefault()
        {
            CorePerformance.Track(nameof(menuSlideDefault), true);
            try
            {
                DependencyService.Get<IPage_Manager>(DependencyFetchTarget.GlobalInstance).Create_Menu();
                InitializeComponent();

                // MenuItemList exists only after InitializeComponent, so this must follow it; the
                // viewmodel keeps the control so the tap handler can clear its selection.
                CoreViewmodel.CoreMenu_Instance.Menu_CollectionView = MenuItemList;
                BindingContext = CoreViewmodel.CoreMenu_Instance;
            }
            catch (System.Exception Ex)
            {
                CoreExceptionHandler.SentryException(Ex);
            }
            // Runs even when the try block threw, because the catch reports the exception and
            // swallows it.
            CorePerformance.Track(nameof(menuSlideDefault), false);
        }

#pragma warning disable RCS1210 // Return completed task instead of returning null.
        private async void OnMenuSelected(object sender, System.EventArgs e)
#pragma warning restore RCS1210 // Return completed task instead of returning null.
        {
            try
            {
                if (Menu_Has_Click_Right_Now == false)
                {
                    Menu_Has_Click_Right_Now = true;

                    CoreLog.debug(nameof(menuSlideDefault) + " " + nameof(OnMenuSelected) + "start ");
                    // The sender is cast to StackLayout; any other sender throws, which the catch
                    // reports while resetting the flag. A row whose context is not a Menu_Item is
                    // skipped.
                    if ((((StackLayout)sender).BindingContext as Menu_Item) is Menu_Item Aselected_Menu_Item)
                    {
                        string tenProjektSeiteName = Aselected_Menu_Item.Id;

                        // Clears the list's selection before navigating.
                        CoreViewmodel.CoreMenu_Instance.Menu_CollectionView.SelectedItem = null;
                        CoreLog.debug(nameof(menuSlideDefault) + " " + nameof(OnMenuSelected) + " open " + tenProjektSeiteName);

                        CoreMenu.Navigate_To(tenProjektSeiteName);

                        CoreLog.debug(nameof(menuSlideDefault) + " " + nameof(OnMenuSelected) + " end");
                    }
                    Menu_Has_Click_Right_Now = false;
                }
            }
            catch (System.Exception Ex)
            {
                // Without this reset, one failed tap would leave the flag set and block every
                // later tap.
                Menu_Has_Click_Right_Now = false;
                CoreExceptionHandler.SentryException(Ex);
            }
        }
    }
}
