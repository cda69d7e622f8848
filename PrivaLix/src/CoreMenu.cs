/*
 * Routes menu selections by name either to pages or to one-off actions, and keeps each created
 * page in a cache keyed by name. Navigate_To first checks the cache, then offers the name to the
 * IPage_Manager service, and only when that returns false does it use its own switch. The switch
 * either creates and caches a page, or runs an action such as billing, sharing, mail, a link or a
 * user resync. A shared static flag stops navigations from overlapping. Remove and Remove_Last
 * take pages off the navigation stack, and Hide_Menu closes the side drawer.
 */
using Plugin.FirebasePushNotification;
using PrivaLix.config;
using PrivaLix.debug;
using PrivaLix.helper;
using PrivaLix.interfaces;
using PrivaLix.manager;
using PrivaLix.page;
using PrivaLix.viewmodel;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PrivaLix
{
    /// <summary>
    /// All members are static, so the page cache and the running flag are shared by every caller in
    /// the app.
    /// </summary>
    public class CoreMenu 
    {
        /// <summary>
        /// Guards against a second navigation while one is running. It is reset on the normal
        /// path and when an exception is caught.
        /// </summary>
        static bool Open_Command_Running = false;

        /// <summary>
        /// Async void: callers cannot await it and exceptions are only reported through Sentry.
        /// </summary>
        public static async void Navigate_To(string Page_Navigation_Name) {

            // The flag's value is logged, so a call that is skipped because another navigation is
            // running shows True here.
            CoreLog.debug("CoreMenu Navigate_To " + Page_Navigation_Name + " " + Open_Command_Running);

            // Page-creating cases leave this true; each action case sets it false. A name that the
            // project manager handled, or that matches no case, also leaves it true, but it still
            // opens nothing unless the cache holds that name.
            bool AddButtAndOpen = true;

            // One try covers the whole body, so the flag can be cleared in the catch whatever step
            // throws.
            try {
                // An empty name or a running navigation makes the call a no-op.
                if (Page_Navigation_Name != "" && !Open_Command_Running) {
                    // The flag is set before any await. A second call made while a share sheet,
                    // mail composer or launcher is still open therefore sees it true and returns
                    // without doing anything.
                    Open_Command_Running = true;

                    // Pages are created once and cached by name; a cached page is reopened without
                    // asking the project manager or the switch.
                    if (!Menu_Page_List.ContainsKey(Page_Navigation_Name))
                        if (!DependencyService.Get<IPage_Manager>().Open_Project_Page(Page_Navigation_Name))
                            switch (Page_Navigation_Name)
                            {
                            // Actions that open no page set AddButtAndOpen false so nothing is
                            // pushed afterwards.
                            case "menu_noads":
                                // Starts the no-ads purchase. The page-push step is skipped
                                // because no page belongs to this name.
                                CoreBilling.Purchase_No_Ads();
                                AddButtAndOpen = false;
                                break;
                            case "menu_restore_noads":
                                // Calls the same method that CoreMaster's 30-day background
                                // recheck calls, but here with true.
                                CoreBilling.Check_No_Ads(true);
                                AddButtAndOpen = false;
                                break;
                            case "menu_debug":
                                // The ContainsKey check above means this name is new to the cache,
                                // so Add cannot hit a duplicate key. The same instance is reused
                                // on every later visit.
                                Menu_Page_List.Add(Page_Navigation_Name, new debug.pageDebug());
                                break;
                            case "menu_debug_cache":
                                Menu_Page_List.Add(Page_Navigation_Name, new debug.pageDebug_Cache());
                                 break;
                            case "menu_debug_notification":
                                Menu_Page_List.Add(Page_Navigation_Name, new debug.pageDebug_Notification());
                                break;
                            case "menu_debug_function":
                                Menu_Page_List.Add(Page_Navigation_Name, new debug.pageDebug_Function());
                                break;
                            case "menu_debug_internal_ads":
                                Menu_Page_List.Add(Page_Navigation_Name, new debug.pageDebug_Internal_Ads());
                                break;
                            case "menu_debug_log":
                                Menu_Page_List.Add(Page_Navigation_Name, new debug.pageDebug_Log());
                                break;
                            case "menu_debug_fake_login":
                                // Logs in with fixed test credentials instead of opening a page.
                                CoreUserMaster.User_Login("testanmeldung", "PASSWORD_PLACEHOLDER");
                                // No page is cached for this name, so selecting it again runs the
                                // login again.
                                AddButtAndOpen = false;
                                break;
                            case "menu_app_recommendations":
                                Menu_Page_List.Add(Page_Navigation_Name, new page.pageApp_Recommendations());
                                break;
                            case "menu_user_add":
                                Menu_Page_List.Add(Page_Navigation_Name, new PrivaLix.page.pageUser_Add());
                                break;
                            case "menu_user_login":
                                Menu_Page_List.Add(Page_Navigation_Name, new PrivaLix.page.pageUser_Login());
                                break;
                            case "menu_user_forgotten_select":
                                Menu_Page_List.Add(Page_Navigation_Name, new PrivaLix.page.pageUser_Forgotten_Select());
                                break;
                            case "menu_user_forgotten_login":
                                // The same page type is built with a different mode string for
                                // each of these three names. Each is cached under its own key, so
                                // they stay three separate instances.
                                Menu_Page_List.Add(Page_Navigation_Name, new PrivaLix.page.pageUserForgotten("user_login"));
                                break;
                            case "menu_user_forgotten_password":
                                Menu_Page_List.Add(Page_Navigation_Name, new PrivaLix.page.pageUserForgotten("password"));
                                break;
                            case "menu_user_forgotten_activate":
                                Menu_Page_List.Add(Page_Navigation_Name, new PrivaLix.page.pageUserForgotten("activate"));
                                break;
                            case "menu_user_self_edit":
                                Menu_Page_List.Add(Page_Navigation_Name, new PrivaLix.page.pageUser_Self_Edit());
                                break;
                            case "settingAccount":
                                Menu_Page_List.Add(Page_Navigation_Name, new PrivaLix.page.pageSettingsAccount());
                                break;
                            case "settingAboutus":
                                Menu_Page_List.Add(Page_Navigation_Name, new PrivaLix.page.pageSettingsAboutUs());
                                break;
                            case "error_list":
                                Menu_Page_List.Add(Page_Navigation_Name, new PrivaLix.page.pageError_List());
                                break;
                            case "menu_app_rating":
                                CoreStore.App_Rating();
                                AddButtAndOpen = false;
                                break;
                            case "menu_app_share":
                                // Share
                                var request = new ShareTextRequest
                                {
                                    Text = CoreMaster.App_Share_Text()
                                };
                                // The title comes from the translated app name, so it follows the
                                // selected language.
                                request.Title = Translator.Instance["App_Name"] + " APP";
                                // iPad shares from a popover and needs an anchor point in the view
                                request.PresentationSourceBounds = Device.RuntimePlatform == Device.iOS && Device.Idiom == TargetIdiom.Tablet ? new System.Drawing.Rectangle(0, 20, 0, 0) : System.Drawing.Rectangle.Empty;
                                // Navigation stays blocked until the share sheet returns.
                                await Share.RequestAsync(request);
                                AddButtAndOpen = false;
                                break;
                            case "menu_website":
                                await Launcher.OpenAsync(CoreConfig.Project_Url);
                                AddButtAndOpen = false;
                                break;
                            case "menu_facebook":
                                CoreLayer_Manager.Launch_Facebook();
                                AddButtAndOpen = false;
                                break;
                            case "menu_contact":
                                // contact via mail
                                var Subject = Translator.Instance["App_Name"] + " APP (" + CoreRun.Get<int>("Mobile_Device_ID") + ")";
                                // The subject collects the translated app name, the stored device
                                // ID in parentheses, " V" with the app version string, and a
                                // platform word.
                                Subject = Subject + " V" + AppInfo.VersionString;
                                // Every platform other than iOS is labelled Android.
                                if (Device.RuntimePlatform == Device.iOS)
                                {
                                    Subject = Subject + " iPhone";
                                }
                                else
                                {
                                    Subject = Subject + " Android";
                                }
                                // Only FeatureNotSupportedException is swallowed, so a device
                                // without mail support ends quietly with nothing opened. Any other
                                // exception reaches the outer catch, which clears the flag and
                                // reports it.
                                try
                                {
                                    await Xamarin.Essentials.Email.ComposeAsync(new Xamarin.Essentials.EmailMessage()
                                    {
                                        Subject = Subject,
                                        To = new List<string>() { CoreConfig.Project_Contact_Mail }
                                    });
                                }
                                catch (FeatureNotSupportedException)
                                {
                                }

                                // This is set after the mail attempt, so it applies whether or not
                                // the composer opened.
                                AddButtAndOpen = false;
                                break;
                            case "menu_impress":
                                await Launcher.OpenAsync(CoreConfig.Project_Impress_Url);
                                AddButtAndOpen = false;
                                break;
                            case "menu_resync_user":
                                // user re-sync
                                Hide_Menu();
                                // The drawer is closed before the sync starts. The Hide_Menu call
                                // after the switch then finds it already closed and does nothing.
                                DependencyService.Get<IUser_Manager>().Sync_User_Data(true);
                                AddButtAndOpen = false;
                                break;
                            case "menu_screenshot_make":
                                Hide_Menu();
                                // Opens a layer on the layer navigation rather than a page, so
                                // nothing is cached or pushed for this name.
                                CoreViewmodel.CoreLayerNavigation_Instance.Open(new layerScreenshot_Selection());
                                AddButtAndOpen = false;
                                break;
                        }
                    // The menu is hidden for every handled name, including ones that opened
                    // nothing.
                    Hide_Menu();
                    // A page is pushed only when the name did not lead to an action and a page for
                    // it exists in the cache, whether it was just created or built on an earlier
                    // visit.
                    if (AddButtAndOpen)
                        if (Menu_Page_List.ContainsKey(Page_Navigation_Name))
                        CoreViewmodel.CoreNavigation_Instance.Open_Page(Menu_Page_List[Page_Navigation_Name]);
                    // This is reached only on the normal path inside the guarded branch. Skipped
                    // calls never set the flag, so they leave it unchanged.
                    Open_Command_Running = false;

                }
            }
            catch (Exception e) {
                // Clearing the flag here keeps a failed navigation from blocking every later one.
                Open_Command_Running = false;
                CoreExceptionHandler.SentryCoreB7Exception(e);
            }
        }

        /// <summary>
        /// Removes the page from the navigation stack but leaves it in the cache. The next
        /// Navigate_To with the same name therefore reopens the same instance.
        /// </summary>
        public static async void Remove(string Page_Name)
        {
            CoreLog.debug("CoreMenu Remove " + Page_Name);

            try {
                // Names that were never cached are ignored without an error.
                if (Menu_Page_List.ContainsKey(Page_Name)) {
                    // The page comes from the cache, so this removes the exact instance that
                    // Navigate_To pushed.
                    CoreViewmodel.CoreNavigation_Instance.Remove_Page(Menu_Page_List[Page_Name]);
                }
            }
            catch (Exception e) {
                // Errors are only reported, so callers cannot tell whether the removal succeeded.
                CoreExceptionHandler.SentryCoreB7Exception(e);
            }
        }
        /// <summary>
        /// Removes whatever page is on top of the navigation stack, whether or not it came from the
        /// menu. The cache is left unchanged.
        /// </summary>
        public static async void Remove_Last()
        {
            // The log entry carries no page name because this method acts on the top of the stack.
            CoreLog.debug("CoreMenu Remove_Last");

            try {
                    // The call goes through the shared navigation instance, the same one
                    // Navigate_To pushes onto.
                    CoreViewmodel.CoreNavigation_Instance.Remove_Last();
            }
            catch (Exception e) {
                // As in Remove, a failure is reported and then swallowed.
                CoreExceptionHandler.SentryCoreB7Exception(e);
            }
        }

        /// <summary>
        /// Closes the side drawer only when the main page is a MasterDetailPage whose menu is
        /// showing.
        /// </summary>
        public static void Hide_Menu() {
            // This runs outside any try in this method. When it is called from Navigate_To, an
            // exception here, such as one from a null MainPage, ends in that method's catch.
            CoreLog.debug("CoreMenu Hide_Menu MainPage type " + Application.Current.MainPage.GetType());

            // The && short-circuits, so the cast to MasterDetailPage only runs after the type
            // check has passed.
            if (Application.Current.MainPage is Xamarin.Forms.MasterDetailPage && ((MasterDetailPage)Application.Current.MainPage).IsPresented) {
                // The returned task is not awaited, so this causes no delay before the menu is
                // closed.
                Task.Delay(10);
                ((MasterDetailPage)Application.Current.MainPage).IsPresented = false;
            }
        }
        /// <summary>
        /// Entries for the debug menu; each Id must match a case in Navigate_To to do anything.
        /// </summary>
        public static List<PrivaLix.viewmodel.Menu_Item> Debug_Menu_List = new List<PrivaLix.viewmodel.Menu_Item>()
        {
            new PrivaLix.viewmodel.Menu_Item()
            {
                // This Id is also reached without the menu: CoreMaster.Show_Debug_Info navigates
                // to it from the 11th tap on.
                Id = "menu_debug",
                Icon = "fas-box-open",
                Text_Color = "#22b8cf",
                Title = "Debug"
            },
            new PrivaLix.viewmodel.Menu_Item()
            {
                Id = "menu_debug_cache",
                Icon = "fas-book",
                Text_Color = "#026873",
                Title = "Debug cache"
            },
            new PrivaLix.viewmodel.Menu_Item()
            {
                Id = "menu_debug_notification",
                Icon = "fas-bell",
                Text_Color = "#BF7C2A",
                Title = "Debug notification"
            },
            new PrivaLix.viewmodel.Menu_Item()
            {
                Id = "menu_debug_function",
                Icon = "fas-rocket",
                Text_Color = "#474073",
                Title = "Debug function"
            },
            new PrivaLix.viewmodel.Menu_Item()
            {
                Id = "menu_debug_internal_ads",
                Icon = "fas-ad",
                Text_Color = "#3a2300",
                Title = "Debug internal ads"
            },
            new PrivaLix.viewmodel.Menu_Item()
            {
                Id = "menu_debug_log",
                Icon = "fas-list",
                Text_Color = "#9ed034",
                Title = "Debug log"
            },
            new PrivaLix.viewmodel.Menu_Item()
            {
                Id = "menu_resync_user",
                Icon = "fas-sync",
                Text_Color = "#fd7776",
                Title = "User resync force"
            },
            new PrivaLix.viewmodel.Menu_Item()
            {
                Id = "menu_screenshot_make",
                Icon = "fas-camera",
                Text_Color = "#8C162C",
                Title = "Screenshot"
            },
            new PrivaLix.viewmodel.Menu_Item()
            {
                Id = "menu_debug_fake_login",
                Icon = "fas-user-secret",
                Text_Color = "#038C4C",
                Title = "Fake Login"
            }                        
        };
        /// <summary>
        /// Cache of created menu pages keyed by navigation name, shared by Navigate_To and Remove.
        /// </summary>
        public static Dictionary<string, ContentPage> Menu_Page_List = new Dictionary<string, ContentPage>();
    }

   
}
