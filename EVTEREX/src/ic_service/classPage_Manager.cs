/*
 * Maps navigation names to pages and builds the app's side menu. Open_Project_Page either switches
 * pageMain's list view, adds a new page instance to CoreMenu.Menu_Page_List under the navigation
 * name, or runs a screenshot helper. For a name it does not know, it returns false. Create_Menu
 * builds three grouped menu lists and hands them to CoreViewmodel. Hide_All_Ads removes the banner
 * and toolbar and may rebuild the menu. Check_Flyout_Default_Page picks the first-start page or
 * the master-detail root, depending on whether a Child_Benefit_End_Number is stored.
 * Lang_Changed_Before clears the main tabs and resets the page models. Changes to the UI are
 * posted to the main thread.
 */
using EVTEREX.ic_class;
using EVTEREX.evnetix;
using EVTEREX.evnetixmodel;
using PrivaLix;
using PrivaLix.debug;
using PrivaLix.helper;
using PrivaLix.interfaces;
using PrivaLix.viewmodel;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Forms9Patch;
using EVTEREX.ic_db;

[assembly: Xamarin.Forms.Dependency(typeof(EVTEREX.ic_service.classPage_Manager))]

namespace EVTEREX.ic_service
{
    /// <summary>
    /// Registered through the assembly attribute above, so DependencyService resolves it as
    /// IPage_Manager.
    /// </summary>
    class classPage_Manager : IPage_Manager
    {

        public bool Open_Project_Page(String Page_Navigation_Name)
        {

            CoreLog.debug("classPage_Manager Open_Project_Page " + Page_Navigation_Name);

            // Starts at true, and only the default branch sets it to false. If a case throws, the
            // exception is reported and true is still returned.
            bool openGatherloop = true;

            try
            {

                switch (Page_Navigation_Name)
                {
                    // The home and calendar entries create no page. They switch the list mode
                    // shown inside pageMain, with "Detail" for home.
                    case "menu_home":
                        pageMain.change_list("Detail");
                        break;
                    case "menu_news":
                        // Each call builds a fresh page and stores it under its navigation name.
                        CoreMenu.Menu_Page_List.Add(Page_Navigation_Name, new pageNews());
                        break;
                    case "menu_news_detail":
                        CoreMenu.Menu_Page_List.Add(Page_Navigation_Name, new pageNewsDetail());
                        break;
                    case "menu_documents":
                        CoreMenu.Menu_Page_List.Add(Page_Navigation_Name, new pageDocuments());
                        break;
                    case "menu_calendar":
                        pageMain.change_list("List");
                        break;
                    case "menu_year_calendar":
                        pageMain.change_list("Year_List");
                        break;
                    case "menu_screen_calendar":
                        pageMain.change_list("Screen_List");
                        break;
                    case "menu_settings":
                        CoreMenu.Menu_Page_List.Add(Page_Navigation_Name, new pageSettings());
                        break;
                    case "menu_child":
                        CoreMenu.Menu_Page_List.Add(Page_Navigation_Name, new pageChild());
                        break;
                    case "menu_notification":
                        CoreMenu.Menu_Page_List.Add(Page_Navigation_Name, new pageSettingsNotification());
                        break;
                    case "settingGeneral":
                        CoreMenu.Menu_Page_List.Add(Page_Navigation_Name, new pageSettingsGeneral());
                        break;
                    case "pageChild_Benefit_Number":
                        CoreMenu.Menu_Page_List.Add(Page_Navigation_Name, new pageChild_Benefit_Number());
                        break;
                    case "pageChild_Benefit_Number_Info":
                        CoreMenu.Menu_Page_List.Add(Page_Navigation_Name, new pageChild_Benefit_Number_Info());
                        break;
                    case "menu_contact_info":
                        CoreMenu.Menu_Page_List.Add(Page_Navigation_Name, new pageContactInfo());
                        break;
                    // Fills in a fake child list and then refreshes the child content, so the
                    // screens show that list.
                    case "menu_fake_child_list":
                        Screenshot_Maker.Fake_Child_List();
                        App.Refresh_Child_Content();
                        break;
                    case "menu_screenshot_make_real":
                        Screenshot_Maker.Do();
                        break;
                    default:
                        // Names not listed here return false. This includes several ids that
                        // Create_Menu does offer, such as menu_noads, menu_website and
                        // menu_impress, and tells the caller that this method handled nothing.
                        openGatherloop = false;
                        break;
                }

            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }

            return openGatherloop;
        }

        public void Create_Menu()
        {

            CoreLog.debug("classPage_Manager Create_Menu");

            //necessary to call this in the main thread
            MainThread.BeginInvokeOnMainThread(() =>
            {

                // First group. Items appear in the order they are added, so the optional login
                // entry sits between documents and calendar.
                Menu_List menulist_1 = new Menu_List {

                        new Menu_Item() { Id = "menu_home", Icon = "fas-home", Title = Translator.Instance["Nav_Home"]},
                        new Menu_Item() { Id = "menu_news", Icon = "fas-newspaper", Title = Translator.Instance["Nav_News"]},
                        new Menu_Item() { Id = "menu_documents", Icon = "far-file-alt", Title = Translator.Instance["Nav_Documents"]},

                    };

                // The login entry is shown only while the stored User_Login is empty.
                if (CoreRun.Get<String>("User_Login") == "")
                {
                    menulist_1.Add(new Menu_Item() { Id = "menu_user_login", Icon = "fas-user", Title = Translator.Instance["Nav_User_Login"] }
                    );
                }

                         menulist_1.Add(new Menu_Item() { Id = "menu_calendar", Icon = "fas-clock", Title = Translator.Instance["Nav_Auszahlungstermine"] });
                         menulist_1.Add(new Menu_Item() { Id = "menu_year_calendar", Icon = "fas-list", Title = Translator.Instance["Nav_Year_List"] });
                         menulist_1.Add(new Menu_Item() { Id = "menu_child", Icon = "fas-child", Title = Translator.Instance["Nav_Kind_Eintragen"] });
                         menulist_1.Add(new Menu_Item() { Id = "menu_app_recommendations", Icon = "fas-box-open", Title = Translator.Instance["Nav_App_Recommendations"] });
                  

                // The remove-ads entry, in red text, is added only while
                // CrossCoreAds.HideToolbarAndMenu returns false.
                if (!CrossCoreAds.HideToolbarAndMenu())
                {
                    menulist_1.Add(new Menu_Item() { Id = "menu_noads", Icon = "fas-ad", Text_Color = "#c91d20", Title = Translator.Instance["Remove_Ads"] });
                }

                menulist_1.Heading = "a";

                Menu_List menulist_2 = new Menu_List
                {
                        new Menu_Item() { Id = "menu_settings", Icon = "fas-cog", Title = Translator.Instance["Nav_Settings"] },
                        new Menu_Item() { Id = "menu_notification", Icon = "fas-bell", Title = Translator.Instance["Nav_Settings_Notification"] }
                    };

                menulist_2.Heading = "b";

                Menu_List menulist_3 = new Menu_List
                {
                        new Menu_Item() { Id = "menu_app_rating", Icon = "fas-thumbs-up", Title = Translator.Instance["Nav_App_Rating"] },
                        new Menu_Item() { Id = "menu_app_share", Icon = "fas-share-alt", Title = Translator.Instance["Nav_App_Recommentation"] },
                        new Menu_Item() { Id = "menu_website", Icon = "fas-desktop", Title = Translator.Instance["Nav_Website"] },
                        new Menu_Item() { Id = "menu_facebook", Icon = "fab-facebook", Title = Translator.Instance["Nav_Facebook"] },
                        new Menu_Item() { Id = "menu_contact_info", Icon = "fas-envelope", Title = Translator.Instance["Nav_Contact"] },
                        new Menu_Item() { Id = "menu_impress", Icon = "fas-building", Title = Translator.Instance["Nav_Impress"] }
                 };

                menulist_3.Heading = "c";

                List<Menu_List> groupedMenulist =
                    new List<Menu_List> {
                    menulist_1,
                    menulist_2,
                    menulist_3,
                };

                // The three groups replace the previous menu in a single assignment.
                CoreViewmodel.CoreMenu_Instance.MenuList = groupedMenulist;

            });

        }

        public void Hide_All_Ads(bool First_Purchased)
        {

            CoreLog.debug("classPage_Manager Hide_All_Ads " + First_Purchased.ToString());

            Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
            {

                try
                {

                    // The static thisMain is null until a main page exists, and in that case the
                    // layout is left alone. Otherwise the banner is removed, the grid is collapsed
                    // to one star row so the content fills the space, and the toolbar items are
                    // cleared.
                    if (pageMain.thisMain != null)
                    {
                        pageMain.Grid_Layout.Children.Remove(pageMain.Banner_Layout);
                        pageMain.Grid_Layout.RowDefinitions.Clear();
                        pageMain.Grid_Layout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                        pageMain.thisMain.ToolbarItems.Clear();
                    }

                    // Only on the first purchase is the menu rebuilt. Create_Menu checks
                    // HideToolbarAndMenu again, which decides whether the remove-ads entry is
                    // included.
                    if (First_Purchased) Create_Menu();

                    // The settings page button is static and may not exist yet, hence the null
                    // check.
                    if (pageSettings.this_Settings_Remove_Ads_Button != null)
                    {
                        pageSettings.this_Settings_Remove_Ads_Button.IsVisible = false;
                    }

                }
                catch (Exception ex)
                {
                    CoreExceptionHandler.SentryException(ex);
                }

            });

        }

        public void Check_Flyout_Default_Page(bool Reset_All_Content = false)
        {

            CoreLog.debug("classPage_Manager Check_Flyout_Default_Page " + Reset_All_Content.ToString());

            try
            {

                // With no end number stored, the first-start page is shown. Otherwise the
                // master-detail root is shown.
                if (CoreRun.Get<string>("Child_Benefit_End_Number") == "")
                {

                    CoreLog.debug("classPage_Manager Check_Flyout_Default_Page no Child_Benefit_End_Number");

                    // The non-short-circuit | binds tighter than ||, so this reads as (not on the
                    // first-start page | reset) || no main page. Either side being true replaces
                    // the page.
                    if (App.Page_Open_Right_Now != "Child_Benefit_Number" | Reset_All_Content ||
                        Application.Current.MainPage == null)
                    {

                        // The marker is set before the switch is posted, so a second call made
                        // before the main thread runs sees the new value and does not post again.
                        App.Page_Open_Right_Now = "Child_Benefit_Number";

                        // The page is built on the calling thread, and only the MainPage
                        // assignment is moved to the main thread.
                        NavigationPage First_Start_Page = new NavigationPage(new pageFirst_Start())
                        {
                            Title = Translator.Instance["App_Name"],
                        };

                        MainThread.BeginInvokeOnMainThread(() =>
                        {

                            Application.Current.MainPage = First_Start_Page;

                        });

                    }

                }
                else
                {

                    CoreLog.debug("classPage_Manager Check_Flyout_Default_Page has Child_Benefit_End_Number");

                    // An `is` test on a null MainPage yields false, so a missing page already
                    // passes the first operand. The page is replaced unless a MasterDetailPage is
                    // showing or a reset is requested.
                    if (!(Application.Current.MainPage is MasterDetailPage) | Reset_All_Content ||
                        Application.Current.MainPage == null)
                    {

                        CoreLog.debug("classPage_Manager Check_Flyout_Default_Page open MasterDetail");

                        App.Page_Open_Right_Now = "MasterDetail";

                        MainThread.BeginInvokeOnMainThread(() =>
                        {

                            // Every switch wraps a newly built pageMain in PrivaLix's
                            // indexDefault.
                            Application.Current.MainPage = new PrivaLix.page.indexDefault(new pageMain());

                            CoreLog.debug("classPage_Manager Check_Flyout_Default_Page has opened MasterDetail");

                        });

                    }

                }

            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }

        }

        public void Lang_Changed_Before()
        {

            CoreLog.debug("classPage_Manager Lang_Changed_Before");

            try
            {
                // The tabs are cleared before the page models are reset. If thisMain is null, the
                // exception goes to the catch and Reset_All does not run.
                pageMain.thisMain.Clear_Tabs();

                Pagemodel_Holder.Reset_All();
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }

        }

    }
}
