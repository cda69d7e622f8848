/*
 * Routes page navigation onto the UI thread. A page is pushed onto the flyout's detail stack when
 * a flyout is set, otherwise onto the main page's stack, and otherwise it is queued. Assigning
 * FlyoutPage_Navigation raises a change notification, and while pages are queued a handler on that
 * event replays them through Open_Page. The setter then resets the page lists and the layer stack
 * on the shared CoreViewmodel instances. Removal and pop follow the same flyout-first, then
 * main-page order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PrivaLix.viewmodel
{
    public class viewmodelCoreNavigation : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// With no subscribers the event is null, so the check skips raising it.
        /// </summary>
        void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Holds pages requested before any navigation host existed. The replay handler empties it
        /// after handing the pages to Open_Page, and Clear_Pages empties it too.
        /// </summary>
        List<ContentPage> Page_List = new List<ContentPage>();
        MasterDetailPage flyoutPage_Navigation { get; set; }
        public MasterDetailPage FlyoutPage_Navigation 
        { 
            get { return flyoutPage_Navigation; } 
            set 
            {
                // Assigning the same instance again does nothing, so no replay or clearing
                // happens.
                if (value != flyoutPage_Navigation)
                {
                    flyoutPage_Navigation = value;
                    this.OnPropertyChanged("FlyoutPage_Navigation");
                    // The notification above runs the replay handler synchronously, before this
                    // call. Clear_Pages only posts its clearing to the main thread, so queued
                    // pages reach Open_Page before the list is emptied.
                    CoreViewmodel.CoreNavigation_Instance.Clear_Pages();
                    CoreViewmodel.CoreLayerNavigation_Instance.Move_Layer_Stack();
                }
            }
        }
        internal async void Open_Page(ContentPage Page_To)
        {
            PrivaLix.debug.CoreLog.debug("viewmodelCoreNavigation Open_Page " + Page_To, false);
            TaskCompletionSource<object> trigger = new TaskCompletionSource<object>();
            PrivaLix.debug.CoreLog.debug("viewmodelCoreNavigation Open_Page " + Page_To + " open new", false);
            // All navigation calls run inside this posted block, because Xamarin.Forms navigation
            // must happen on the UI thread.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    if (CoreViewmodel.CoreNavigation_Instance.FlyoutPage_Navigation != null)
                    {
                        PrivaLix.debug.CoreLog.debug("viewmodelCoreNavigation Open_Page " + Page_To + " has flyout " + CoreViewmodel.CoreNavigation_Instance.FlyoutPage_Navigation.Detail.Navigation.NavigationStack.Count.ToString(), false);
                        // A host exists, so no replay is needed; this detaches the handler in case
                        // an earlier request queued a page.
                        this.PropertyChanged -= CoreNavigation_PropertyChanged;
                        PrivaLix.debug.CoreLog.debug("viewmodelCoreNavigation Open_Page " + Page_To + " void push", false);
                        // Because of ConfigureAwait(false), the SetResult below may run on a
                        // thread-pool thread after the push completes.
                        await CoreViewmodel.CoreNavigation_Instance.FlyoutPage_Navigation.Detail.Navigation.PushAsync(Page_To).ConfigureAwait(false);
                    }
                    else if (Application.Current.MainPage != null)
                    {
                        PrivaLix.debug.CoreLog.debug("viewmodelCoreNavigation Open_Page " + Page_To + " has mainpage " + Application.Current.MainPage.Navigation.NavigationStack.Count.ToString(), false);
                        this.PropertyChanged -= CoreNavigation_PropertyChanged;
                        await Application.Current.MainPage.Navigation.PushAsync(Page_To);
                    }
                    else
                    {
                        PrivaLix.debug.CoreLog.debug("viewmodelCoreNavigation Open_Page " + Page_To + " store later", false);
                        // Each queued request subscribes the handler again, so it can be attached
                        // more than once while pages wait.
                        this.PropertyChanged += CoreNavigation_PropertyChanged;
                        Page_List.Add(Page_To);
                    }
                    trigger.SetResult(null);
                }
                catch (Exception error)
                {
                    PrivaLix.debug.CoreExceptionHandler.SentryCoreB7Exception(error);
                }
            });
            // The method's continuation resumes only after the posted block has pushed or queued
            // the page.
            await trigger.Task.ConfigureAwait(false);
        }
        public void Remove_Page(ContentPage Page_Selected)
        {
            // The null-conditional chain lets this log line run even when no flyout or detail page
            // is set.
            PrivaLix.debug.CoreLog.debug("viewmodelCoreNavigation Remove_Page " + CoreViewmodel.CoreNavigation_Instance.FlyoutPage_Navigation?.Detail?.Navigation.NavigationStack.Count.ToString(), false);
            MainThread.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    if (CoreViewmodel.CoreNavigation_Instance.FlyoutPage_Navigation != null)
                    {
                        CoreViewmodel.CoreNavigation_Instance.FlyoutPage_Navigation.Detail.Navigation.RemovePage(Page_Selected);
                    }
                    else if (Application.Current.MainPage != null)
                    {
                        Application.Current.MainPage.Navigation.RemovePage(Page_Selected);
                    }
                }
                catch (Exception error)
                {
                    PrivaLix.debug.CoreExceptionHandler.SentryCoreB7Exception(error);
                }
            });
        }
        public void Remove_Last()
        {
            MainThread.BeginInvokeOnMainThread(() => {
                try
                {
                    if (CoreViewmodel.CoreNavigation_Instance.FlyoutPage_Navigation != null)
                    {
                        // Pops the top page of the detail stack. The returned task is not awaited,
                        // so the block finishes before the pop does.
                        CoreViewmodel.CoreNavigation_Instance.FlyoutPage_Navigation.Detail.Navigation.PopAsync();
                    }
                    else if (Application.Current.MainPage != null)
                    {
                        Application.Current.MainPage.Navigation.PopAsync();
                    }
                }
                catch (Exception error)
                {
                    PrivaLix.debug.CoreExceptionHandler.SentryCoreB7Exception(error);
                }
            });
        }
        public void Clear_Pages()
        {
            MainThread.BeginInvokeOnMainThread(() => {
                Page_List.Clear();
                // Also empties the shared CoreMenu.Menu_Page_List, not just this class's queue.
                CoreMenu.Menu_Page_List.Clear();
            });
        }
        void CoreNavigation_PropertyChanged(object sender,System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                PrivaLix.debug.CoreLog.debug("PrivaLix.viewmodelCoreNavigation PropertyChanged " + e.PropertyName, false);
                // Only a flyout change with pending pages triggers a replay. For example, with
                // pages A and B queued, A and B are posted to Open_Page in that order, and the
                // queue is then cleared.
                if (e.PropertyName == "FlyoutPage_Navigation" && Page_List.Count > 0)
                {
                    foreach (ContentPage Page_To in Page_List)
                    {
                        this.Open_Page(Page_To);
                    }
                    Page_List.Clear();
                }
            }
            catch (Exception error)
            {
                PrivaLix.debug.CoreExceptionHandler.SentryCoreB7Exception(error);
            }
        }
    }
}
