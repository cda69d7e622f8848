/*
 * Builds and maintains the app's main tabbed calendar page. The constructor stores the page, its
 * tab view and its layouts in static fields so that other code can reach them, then fills the tabs
 * through change_list. change_list rebuilds the whole tab strip from the database state. Depending
 * on that state it shows a sync tab, an appointments-needed tab, a loading tab, or month or year
 * calendar tabs. It keeps every created TabItem in a static cache keyed by name, so later rebuilds
 * reuse the existing tab content. OnAppearing shows overlay layers, and each size change of the
 * tab view triggers a delayed rescroll on the main thread.
 */
using PrivaLix.helper;

using System.Threading.Tasks;

using System;
using System.Collections.Generic;
using System.Globalization;
using EVTEREX.ic_helper;
using EVTEREX.ic_layer;
using PrivaLix.debug;
using PrivaLix.manager;
using Xamarin.Forms;
using EVTEREX.ic_class;
using PrivaLix;
using Xamarin.Forms.Xaml;
using EVTEREX.ic_db;
using EVTEREX.evnetixmodel;

namespace EVTEREX.evnetix {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageMain : ContentPage {
        /// <summary>
        /// Set in the constructor and read by the static change_list to set the page title, so
        /// change_list must not run before a pageMain exists.
        /// </summary>
        public static pageMain thisMain;

        /// <summary>
        /// Static handles to the main grid and the ad banner layout, assigned during construction
        /// after the first change_list call.
        /// </summary>
        public static Grid Grid_Layout;
        public static StackLayout Banner_Layout;

        /// <summary>
        /// Cache of tabs keyed by strings such as "Sync_Text", "Calender_Detail_Y_MM" or
        /// "Calender_Year_Y". A key is added only when missing, so a month's content is built once
        /// and reused on every rebuild until Clear_Tabs empties the cache.
        /// </summary>
        private static Dictionary<string, TabItem> Tab_Page_List = new Dictionary<string, TabItem>();

        /// <summary>
        /// Records which content change_list last showed: "Termin", "Termine_Needed", "Other" or
        /// "App_Loading_Right_Now".
        /// </summary>
        public static string Fragment_Open = "";
        /// <summary>
        /// The last requested view ("Detail", "List" or "Year_List"); change_list may overwrite it
        /// when the child list is empty.
        /// </summary>
        public static string Calendar_List_Selected = "Detail";
        /// <summary>
        /// The view that change_list actually built ("Detail", "Year" or "List"), which can differ
        /// from Calendar_List_Selected.
        /// </summary>
        public static string Calendar_List_Is_Open = "";

        /// <summary>
        /// Static so the static change_list and the size handler can reach the tab view.
        /// </summary>
        public static TabViewControl pageMainTabView;

        public pageMain() {
            CorePerformance.Track("pageMain", true);
            try {
                InitializeComponent();
                // pageMainTabView must be assigned before change_list runs below, because
                // change_list reads its ItemSource and adds tabs to it.
                pageMainTabView = theSl;
                pageMainTabView.VerticalOptions = LayoutOptions.FillAndExpand;
                // Every size change of the tab view runs c_ThresholdReached, which rescrolls the
                // tab strip.
                pageMainTabView.SizeChanged += c_ThresholdReached;
                pageMainTabView.TabSizeOption = GridLength.Auto;
                // thisMain is assigned before change_list because the Detail and List branches set
                // thisMain.Title.
                thisMain = this;
                // The first build always asks for the month detail view; change_list may still
                // switch to List or Year_List.
                change_list("Detail");

                Grid_Layout = Main_Grid;
                Banner_Layout = AdBannerLayout;

                // The ad manager is told to hide all ads when HideAds is true; otherwise a banner
                // is queued below.
                if (CrossCoreAds.HideAds()) {
                    DependencyService.Get<PrivaLix.interfaces.IPage_Manager>().Hide_All_Ads(false);
                }

                // Removing the toolbar items also removes the handler route to
                // ToolbarItem_Clicked.
                if (CrossCoreAds.HideToolbarAndMenu()) {
                    thisMain.ToolbarItems.Clear();
                }

                // The banner is built and added to AdBannerLayout on the main thread after the
                // constructor returns.
                if (!CrossCoreAds.HideAds()) {
                    // The banner is 75 units high and transparent, and it is added as a child of
                    // AdBannerLayout.
                    Device.BeginInvokeOnMainThread(() => {
                        CorePerformance.Track("pageMain Ads Banner Background", true);
                        AdsBanner adsBanner = new AdsBanner();
                        adsBanner.VerticalOptions = LayoutOptions.StartAndExpand;
                        adsBanner.HeightRequest = 75;
                        adsBanner.BackgroundColor = Color.Transparent;
                        var adsBanner2 = adsBanner;
                        AdBannerLayout.Children.Add(adsBanner2);
                        CorePerformance.Track("pageMain Ads Banner Background", false);
                    });
                }
            } catch (Exception ex) {
                // Any exception during construction is reported and swallowed, so the page still
                // exists, possibly with no tabs or banner.
                CoreExceptionHandler.SentryException(ex);
            }

            CorePerformance.Track("pageMain", false);
        }

        /// <summary>
        /// On every appearance, creates a fresh layer manager with all six layer types enabled and
        /// calls Init on it. It may also open the missing-child-case layer, and it starts a
        /// background check that it does not wait for.
        /// </summary>
        protected override void OnAppearing() {
            CoreLog.debug("pageMain OnAppearing");
            base.OnAppearing();
            CoreLayer_Manager bg = new CoreLayer_Manager {
                Layer_Rating_Show = true,
                Layer_User_Reg_Show = true,
                Layer_Facebook_Show = true,
                Layer_App_Recommendations_Show = true,
                Layer_Interstitial_Show = true,
                Layer_No_Ads_Show = true
            };
            bg.Init();
            if (App.Show_Child_Missing_Case_Layer) {
                // The stored UTC timestamp is overwritten before the layer opens, so the next
                // appearance measures the one-day difference from this opening.
                if (CoreClock.checkDaysDiffs(CoreRun.Get<DateTime>("Child_Case_Missing_Layer_Last_DateTime", null, false), CoreClock.Clock_Format_UTC, 1)) {
                    CoreRun.Save<DateTime>("Child_Case_Missing_Layer_Last_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC));
                    CoreViewmodel.CoreLayerNavigation_Instance.Open(new layerChild_Case_Missing());
                }
            }
            // Runs on the thread pool and is not awaited, so OnAppearing returns at once and any
            // exception from Check_Kinderbonus is not observed here.
            Task.Run(async () =>
            {
                CoreLog.debug("pageMain OnAppearing trigger");
                App.Check_Kinderbonus();
            });
        }

        /// <summary>
        /// Switches to the main thread and waits 10 ms before calling Rescroll on the tab view.
        /// Every size change queues its own delayed rescroll.
        /// </summary>
        static async void c_ThresholdReached(object sender, EventArgs e) {
            Device.BeginInvokeOnMainThread(async () => // needs to run on main thread
            {
                await Task.Delay(10);
                pageMainTabView.Rescroll();
            });
        }

        /// <summary>
        /// Clears the tab view and refills it; a blank or null argument keeps the previous
        /// Calendar_List_Selected. Until CoreDB reports DB_Is_Perfect, only a single uncached
        /// loading tab is added. After that, Termin_Version 0 shows the sync tab, and a year with
        /// no pay dates shows the appointments-needed tab. Otherwise the month or year tabs are
        /// built for the current year, with the next year added when it has pay dates.
        /// </summary>
        public static void change_list(string Calendar_List_Selected_In) {
            CoreLog.debug("pageMain change_list " + Calendar_List_Selected_In);
            try {
                if (CoreDB.CoreDB_Property.DB_Is_Perfect) {
                    // Zero counts as not yet computed, so SelectPayMonth runs again on any call
                    // where Next_Pay_Month is still 0.
                    if (App.Next_Pay_Month == 0) {
                        App.Next_Pay_Month = classSystem.SelectPayMonth();
                    }

                    CoreLog.debug("pageMain change_list Child_List_OC Count");

                    // Only a non-blank argument replaces the stored selection.
                    if (!string.IsNullOrWhiteSpace(Calendar_List_Selected_In)) {
                        Calendar_List_Selected = Calendar_List_Selected_In;
                    }
                    CoreLog.debug("pageMain change_list Child_List_OC Count2");

                    bool Found_This_Year = false;
                    bool Found_Next_Year = false;

                    DateTime yearFound = CoreClock.DateTimeNow(CoreClock.Clock_Format_Local);
                    CoreLog.debug("pageMain change_list Child_List_OC Count3");

                    // Only the view's tabs are removed here; cached TabItems in Tab_Page_List stay
                    // for reuse.
                    if (pageMainTabView.ItemSource.Count > 0) {
                        pageMainTabView.RemoveAllTab();
                    }

                    CoreLog.debug("pageMain change_list Child_List_OC Count4");

                    // The pattern "Y-%" matches any Pay_Date string starting with the current year
                    // Y, and one row is enough to set Found_This_Year.
                    List<table_pay_date_list> pay_Date_Liss_This_Year = CoreDB.Query<table_pay_date_list>("select * from pay_date_list where Pay_Date like ? limit 1", yearFound.Year.ToString() + "-%");
                    CoreLog.debugJSON("pageMain change_list item this year", pay_Date_Liss_This_Year);
                    if (pay_Date_Liss_This_Year.Count > 0) {
                        Found_This_Year = true;
                    }
                    // The next year is looked up only from October onward, so Found_Next_Year is
                    // false in January to September.
                    if (yearFound.Month >= 10) {
                        List<table_pay_date_list> pay_Date_List_Next_Year = CoreDB.Query<table_pay_date_list>("select * from pay_date_list where Pay_Date like ? order by Child_Pay_Number ASC limit 1", (yearFound.Year + 1).ToString() + "-%");
                        if (pay_Date_List_Next_Year.Count > 0) {
                            Found_Next_Year = true;
                        }
                    }
                    var Key_CheckName_String = "";
                    CorePerformance.Track("pageMain change_list " + Calendar_List_Selected_In, false);
                    // Termin_Version 0 takes priority over the year checks: the sync tab is shown
                    // even when pay dates exist.
                    if (CoreRun.Get<int>("Termin_Version") == 0) {
                        Key_CheckName_String = "Sync_Text";
                        if (!Tab_Page_List.ContainsKey(Key_CheckName_String)) {
                            Tab_Page_List.Add(Key_CheckName_String, new TabItem(Translator.Instance["Sync_Text"], new tabSync().Content));
                        }
                        pageMainTabView.AddTab(Tab_Page_List[Key_CheckName_String]);
                        Fragment_Open = "Termin";
                    } else if (!Found_This_Year) {
                        Key_CheckName_String = "Termine_Needed_Title";
                        if (!Tab_Page_List.ContainsKey(Key_CheckName_String)) {
                            Tab_Page_List.Add(Key_CheckName_String, new TabItem(Translator.Instance["Termine_Needed_Title"], new tabTermine_Needed().Content));
                        }
                        pageMainTabView.AddTab(Tab_Page_List[Key_CheckName_String]);
                        Fragment_Open = "Termine_Needed";
                    } else {
                        // With an empty child list, the Detail request is redirected: to List when
                        // Child_Benefit_End_Number is "50", and to Year_List otherwise.
                        if (Calendar_List_Selected == "Detail" && Pagemodel_Holder.Pagemodel_Global_Instance.Child_List_OC.Count == 0 && CoreRun.Get<string>("Child_Benefit_End_Number") == "50") {
                            Calendar_List_Selected = "List";
                        }
                        if (Calendar_List_Selected == "Detail" && Pagemodel_Holder.Pagemodel_Global_Instance.Child_List_OC.Count == 0 && CoreRun.Get<string>("Child_Benefit_End_Number") != "50") {
                            Calendar_List_Selected = "Year_List";
                        }
                        Fragment_Open = "Other";
                        // Detail is built only with at least one child and an end number other
                        // than "50". Detail with children and "50" falls through to the List
                        // branch while Calendar_List_Selected stays "Detail".
                        if (Calendar_List_Selected == "Detail" && Pagemodel_Holder.Pagemodel_Global_Instance.Child_List_OC.Count > 0 && CoreRun.Get<string>("Child_Benefit_End_Number") != "50") {
                            Calendar_List_Is_Open = "Detail";
                            thisMain.Title = Translator.Instance["Calendar_Detail_Title"];
                            string this_years_title = "";
                            // With next-year data, tabs for September to December of the current
                            // year come first, with the year in their titles. yearFound then moves
                            // ahead one year, so the following loop adds twelve tabs for the next
                            // year, 16 in all.
                            if (Found_Next_Year) {
                                this_years_title = " " + yearFound.Year.ToString();
                                for (int i = 9; i <= 12; i++) {
                                    Key_CheckName_String = "Calender_Detail_" + yearFound.Year.ToString() + "_" + i.ToString("00");
                                    if (!Tab_Page_List.ContainsKey(Key_CheckName_String)) {
                                        Tab_Page_List.Add(Key_CheckName_String, new TabItem(CoreClock.getMonthName(i, CultureInfo.CurrentCulture, App.CultureInfoDE) + this_years_title, new tabCalender_Detail(yearFound.Year.ToString() + "-" + i.ToString("00")).Content));
                                    }
                                    pageMainTabView.AddTab(Tab_Page_List[Key_CheckName_String]);
                                }
                                yearFound = yearFound.AddYears(1);
                                this_years_title = " " + yearFound.Year.ToString();
                            }
                            // Without next-year data, this_years_title stays empty, so the twelve
                            // current-year tabs show only month names.
                            for (int i = 1; i <= 12; i++) {
                                Key_CheckName_String = "Calender_Detail_" + yearFound.Year.ToString() + "_" + i.ToString("00");
                                if (!Tab_Page_List.ContainsKey(Key_CheckName_String)) {
                                    Tab_Page_List.Add(Key_CheckName_String, new TabItem(CoreClock.getMonthName(i, CultureInfo.CurrentCulture, App.CultureInfoDE) + this_years_title, new tabCalender_Detail(yearFound.Year.ToString() + "-" + i.ToString("00")).Content));
                                }
                                pageMainTabView.AddTab(Tab_Page_List[Key_CheckName_String]);
                            }
                        } else if (Calendar_List_Selected == "Year_List") {
                            Calendar_List_Is_Open = "Year";
                            string this_years_title2 = "";
                            if (Found_Next_Year) {
                                this_years_title2 = " " + yearFound.Year.ToString();
                                Key_CheckName_String = "Calender_Year_" + yearFound.Year.ToString();
                                if (!Tab_Page_List.ContainsKey(Key_CheckName_String)) {
                                    Tab_Page_List.Add(Key_CheckName_String, new TabItem(Translator.Instance["Nav_Year_List"] + this_years_title2, new tabCalender_Year_List(yearFound.Year.ToString()).Content));
                                }
                                pageMainTabView.AddTab(Tab_Page_List[Key_CheckName_String]);
                                yearFound = yearFound.AddYears(1);
                                this_years_title2 = " " + yearFound.Year.ToString();
                            }
                            // The key uses yearFound after the optional AddYears, so this is the
                            // next year's tab when Found_Next_Year is true.
                            Key_CheckName_String = "Calender_Year_" + yearFound.Year.ToString();
                            if (!Tab_Page_List.ContainsKey(Key_CheckName_String)) {
                                Tab_Page_List.Add(Key_CheckName_String, new TabItem(Translator.Instance["Nav_Year_List"] + this_years_title2, new tabCalender_Year_List(yearFound.Year.ToString()).Content));
                            }
                            pageMainTabView.AddTab(Tab_Page_List[Key_CheckName_String]);
                        } else {
                            // Reached for an explicit List selection and for the Detail
                            // fall-through case. It mirrors the Detail layout with
                            // tabCalender_List content and "Calender_List_" keys.
                            Calendar_List_Is_Open = "List";
                            thisMain.Title = Translator.Instance["Calendar_List_Title"];
                            string this_years_title3 = "";
                            if (Found_Next_Year) {
                                this_years_title3 = " " + yearFound.Year.ToString();
                                for (int i = 9; i <= 12; i++) {
                                    Key_CheckName_String = "Calender_List_" + yearFound.Year.ToString() + "_" + i.ToString("00");
                                    if (!Tab_Page_List.ContainsKey(Key_CheckName_String)) {
                                        Tab_Page_List.Add(Key_CheckName_String, new TabItem(CoreClock.getMonthName(i, CultureInfo.CurrentCulture, App.CultureInfoDE) + this_years_title3, new tabCalender_List(yearFound.Year.ToString() + "-" + i.ToString("00")).Content));
                                    }
                                    pageMainTabView.AddTab(Tab_Page_List[Key_CheckName_String]);
                                }
                                yearFound = yearFound.AddYears(1);
                                this_years_title3 = " " + yearFound.Year.ToString();
                            }
                            for (int i = 1; i <= 12; i++) {
                                Key_CheckName_String = "Calender_List_" + yearFound.Year.ToString() + "_" + i.ToString("00");
                                if (!Tab_Page_List.ContainsKey(Key_CheckName_String)) {
                                    Tab_Page_List.Add(Key_CheckName_String, new TabItem(CoreClock.getMonthName(i, CultureInfo.CurrentCulture, App.CultureInfoDE) + this_years_title3, new tabCalender_List(yearFound.Year.ToString() + "-" + i.ToString("00")).Content));
                                }
                                pageMainTabView.AddTab(Tab_Page_List[Key_CheckName_String]);
                            }
                        }

                        // Year_List keeps the tab view's default position; month views jump to the
                        // tab for App.Next_Pay_Month.
                        if (Calendar_List_Selected != "Year_List") {
                            // Twelve tabs mean one year, so Next_Pay_Month is used directly as the
                            // tab index.
                            if (pageMainTabView.ItemSource.Count == 12) {
                                pageMainTabView.SetPosition(App.Next_Pay_Month, false);
                            } else if (pageMainTabView.ItemSource.Count == 16) {
                                if (App.Next_Pay_Month <= 8) {
                                    pageMainTabView.SetPosition(App.Next_Pay_Month + 4, false);
                                } else {
                                    pageMainTabView.SetPosition(App.Next_Pay_Month - 8, false);
                                }
                            } else {
                                pageMainTabView.SetPosition(0, false);
                            }
                        }
                    }

                    CoreLog.debug("pageMain change_list finish");
                } else {
                    // This loading tab is built fresh on every call and is not stored in
                    // Tab_Page_List.
                    pageMainTabView.AddTab(new TabItem(Translator.Instance["App_Name"], new PrivaLix.page.pageApp_Loading_Right_Now().Content));
                    Fragment_Open = "App_Loading_Right_Now";
                }
            } catch (Exception ex) {
                // Exceptions during the rebuild are reported and swallowed, so the tab view may be
                // left with only part of its tabs.
                CoreExceptionHandler.SentryException(ex);
            }
            CorePerformance.Track("pageMain change_list " + Calendar_List_Selected_In, false);
        }

        /// <summary>
        /// Emptying the cache makes the next change_list create new tab content for every key
        /// instead of reusing the old TabItems.
        /// </summary>
        public void Clear_Tabs() {
            Tab_Page_List.Clear();
        }

        /// <summary>
        /// Only logs the current no-ads purchase state; it changes nothing.
        /// </summary>
        private void ToolbarItem_Clicked(object sender, EventArgs e) {
            CoreLog.debug("Purchase_No_Ads_State " + CoreBilling.Purchase_No_Ads());
        }

        private static bool Requesting_Permission = false;
        private async Task CheckAndRequestLocationPermission()
        {
        }
    }
}
