/*
 * Shows a page listing children, bound to the shared child page model, from which one child can be
 * chosen for editing. The constructor builds the view, makes the validity-date field open a date
 * layer instead of taking typed input, sets the list's item template and then binds the page.
 * Tapping a row hands that row's view model to Child_Edit_Show and jumps the scroll view back to
 * the top. Exceptions in each step are reported through CoreExceptionHandler.SentryException and
 * not rethrown, so the page stays open.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using PrivaLix.debug;
using EVTEREX.evnetixmodel;
using EVTEREX.ic_layer;
using PrivaLix.helper;
using static PrivaLix.CoreViewmodel;

namespace EVTEREX.evnetix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageChild : ContentPage
    {
        public pageChild()
        {
            try
            {
                InitializeComponent();

                CoreLog.debug("pageChild start");

                NavigationPage.SetHasBackButton(this, true);

                // Focusing the entry drops focus again on the main thread and opens the date
                // layer, so the value comes from that layer rather than the keyboard.
                this.Child_Supplement_Valid_Till_Entry.Focused += async (object sender, FocusEventArgs e) => {
                    Device.BeginInvokeOnMainThread(() => {
                        Child_Supplement_Valid_Till_Entry.Unfocus();
                    });
                    CoreLayerNavigation_Instance.Open(new layerChild_Supplement_Date());
                };

                Refresh_Listview();

                this.BindingContext = Pagemodel_Holder.Pagemodel_Child_Instance;
            }
            catch (Exception err)
            {
                CoreExceptionHandler.SentryException(err);
            }
        }

        void Refresh_Listview()
        {
            CoreLog.debug("pageChild Refresh_Listview start " + Pagemodel_Holder.Pagemodel_Global_Instance.Child_List_OC.Count.ToString());
            try
            {
                CoreLog.debug("pageChild Refresh_Listview start 2");
                // The rows come from BindableLayout, so each item's look is set by the template
                // LoadDataTemplate returns.
                BindableLayout.SetItemTemplate(Child_List_Layout, LoadDataTemplate());
                
                string childNumber = "";
                if (PrivaLix.CorePreferences.ContainsKey("Child_Benefit_End_Number"))
                {
                    childNumber = PrivaLix.CoreRun.Get<string>("Child_Benefit_End_Number");
                }
                CoreLog.debug("pageChild Refresh_Listview start 4");
            }
            catch (Exception err)
            {
                CoreExceptionHandler.SentryException(err);
            }
        }

        private async void OnChildSelected(object sender, EventArgs e)
        {
            CoreLog.debugJSON("pageChild OnChildSelected", e);

            try
            {
                // If the row's BindingContext is not a viewmodelChild_List_Row, the cast yields
                // null and the handler returns without changes.
                var viewmodel_child_list_row = (sender as StackLayout).BindingContext as EVTEREX.ic_viewmodel.viewmodelChild_List_Row;
                if (viewmodel_child_list_row == null)
                {
                    return;
                }
                
                Pagemodel_Holder.Pagemodel_Child_Instance.Child_Edit_Show(viewmodel_child_list_row);
                // The jump to 0,0 runs with animation off and only after Child_Edit_Show has
                // returned.
                await Content_Scroll.ScrollToAsync(0, 0, false);
            }
            catch (Exception err)
            {
                CoreExceptionHandler.SentryException(err);
            }
        }
    }
}
