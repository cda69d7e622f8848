/*
 * The App class sets the application up and rebuilds the active child list that the main page
 * shows. The constructor runs each startup step once, in a fixed order, and times each one with a
 * paired Track call. Refresh_Child_Content clears the benefit cache keys and then awaits
 * Refresh_Child_List. It compares the list size before and after that reload to decide whether the
 * main page should switch between its "List" and "Detail" views. OnResume and Check_Kinderbonus
 * start background work and return without waiting for it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace EVTEREX
{
    public partial class App : Application
    {
        /// <summary>
        /// Each Refresh_Child_List sets this from the rows it loads: true when an active child aged
        /// 18 or over has Child_Case 0, else false.
        /// </summary>
        public static bool Show_Child_Missing_Case_Layer = false;

        public App()
        {
            // This outer Track pair surrounds the whole constructor. The closing call sits outside
            // the try, so the pair is closed even when a step throws.
            PrivaLix.debug.CorePerformance.Track("App", true);
            // The steps share one try block. An exception in any step skips every later step,
            // including the PropertyChanged subscription and MainPageStarted, and is passed to
            // SentryException.
            try
            {
                PrivaLix.debug.CorePerformance.Track("App InitializeComponent", true);
                InitializeComponent();
                PrivaLix.debug.CorePerformance.Track("App InitializeComponent", false);

                PrivaLix.debug.CorePerformance.Track("App onCreate Iconize", true);
                Plugin.Iconize.Iconize
                    .With(new Plugin.Iconize.Fonts.FontAwesomeRegularModule())
                    .With(new Plugin.Iconize.Fonts.FontAwesomeSolidModule())
                    .With(new Plugin.Iconize.Fonts.FontAwesomeBrandsModule())
                    .With(new Plugin.Iconize.Fonts.MaterialDesignIconsModule());
                PrivaLix.debug.CorePerformance.Track("App onCreate Iconize", false);

                PrivaLix.debug.CorePerformance.Track("App onCreate CoreDB", true);
                PrivaLix.CoreDB.Initialize();
                PrivaLix.debug.CorePerformance.Track("App onCreate CoreDB", false);

                PrivaLix.debug.CorePerformance.Track("App onCreate CoreRunMigration", true);
                PrivaLix.CoreRunMigration.Initialize();
                PrivaLix.debug.CorePerformance.Track("App onCreate CoreRunMigration", false);

                PrivaLix.debug.CorePerformance.Track("App onCreate DoAfterInit", true);
                ic_class.classSystem.DoAfterInit();
                PrivaLix.debug.CorePerformance.Track("App onCreate DoAfterInit", false);

                PrivaLix.CoreViewmodel.CoreRun_Instance.PropertyChanged += CoreRun_Instance_PropertyChanged;
                Xamarin.Forms.DependencyService.Get<PrivaLix.interfaces.IPage_Manager>().Check_Flyout_Default_Page(false);

                PrivaLix.CoreNotification_Center.Init();

                PrivaLix.debug.CorePerformance.Track("App onCreate MainPageStarted", true);
                PrivaLix.CoreMaster.MainPageStarted();
                PrivaLix.debug.CorePerformance.Track("App onCreate MainPageStarted", false);
            }
            catch (Exception ex) { PrivaLix.debug.CoreExceptionHandler.SentryException(ex, true); }
            PrivaLix.debug.CorePerformance.Track("App", false);
        }

        protected override void OnResume()
        {
            PrivaLix.debug.CoreLog.debug("App OnResume");
            // Check_Sync_Init runs on a thread-pool thread. OnResume neither awaits nor keeps the
            // task, so it returns at once.
            Task.Run(async () => { PrivaLix.CoreUserSync.Check_Sync_Init(); });
        }

        private async void Sync_User_And_Notification()
        {
            await Task.Run(async () =>
            {
                Xamarin.Forms.DependencyService.Get<PrivaLix.interfaces.IUser_Manager>().Sync_User_Data(true);
                PrivaLix.manager.CoreNotification_Manager.Resync_All_Notification();
            });
        }

        public static async void Refresh_Child_Content()
        {
            PrivaLix.debug.CoreLog.debug("App Refresh_Child_Content start");
            // The benefit sum keys are cleared before the list reload.
            App.Reset_Child_Payout_Cache();

            // The count is captured before the reload so that it can be compared with the count
            // afterwards. For example, 0 before and 2 after switches the view to Detail, and 3
            // before and 0 after switches it to List. Going from 0 to 0, or from 2 to 3, leaves
            // the view as it is.
            bool empty = false;
            if (evnetixmodel.Pagemodel_Holder.Pagemodel_Global_Instance.Child_List_OC.Count == 0)
            {
                empty = true;
            }

            await App.Refresh_Child_List();

            bool child_in_list = false;

            if (evnetixmodel.Pagemodel_Holder.Pagemodel_Global_Instance.Child_List_OC.Count > 0)
            {
                // The stored flag matches whether the reloaded list has any rows, so the stored
                // value and the collection agree.
                PrivaLix.CoreRun.Save<bool>("Hash_Child_In_List", true);
                child_in_list = true;
            }
            else
            {
                PrivaLix.CoreRun.Save<bool>("Hash_Child_In_List", false);
            }

            if (empty && child_in_list)
            {
                // The view change is posted to the main thread. The current view is checked first,
                // so change_list is called only when the view actually differs.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    if (evnetix.pageMain.Calendar_List_Is_Open != "Detail")
                    {
                        evnetix.pageMain.change_list("Detail");
                    }
                });
            }
            if (!empty && !child_in_list)
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    if (evnetix.pageMain.Calendar_List_Is_Open != "List")
                    {
                        evnetix.pageMain.change_list("List");
                    }
                });
            }
        }

        /// <summary>
        /// Rows whose Child_Status_For_Server is "Active" are loaded ordered by name, and each
        /// non-null row is wrapped in a new collection. On the main thread, that collection
        /// replaces Child_List_OC as a whole; the old collection is not changed. The method returns
        /// true on success and also after an exception. On an exception, Child_List_OC stays as it
        /// was, but the flag may already have been reset or partly set.
        /// </summary>
        public static async System.Threading.Tasks.Task<bool> Refresh_Child_List()
        {
            PrivaLix.debug.CoreLog.debug("App Refresh_Child_List");
            try
            {
                ObservableCollection<ic_viewmodel.viewmodelChild_List_Row> Child_List_OC = new ObservableCollection<ic_viewmodel.viewmodelChild_List_Row>();

                // WORK FROM DATABASE
                string sql = "SELECT * FROM child_list where Child_Status_For_Server=? order by Child_Name ASC";
                List<ic_db.table_child_list> Child_List_From_DB_New = PrivaLix.CoreDB.Query<ic_db.table_child_list>(sql, "Active");

                PrivaLix.debug.CoreLog.debug("App Refresh_Child_List go to work " + Child_List_From_DB_New.Count);
                // The flag is reset before the loop, so a true left over from an earlier load does
                // not survive. If no row qualifies, it stays false.
                App.Show_Child_Missing_Case_Layer = false;

                PrivaLix.debug.CoreLog.debug("App Refresh_Child_List not null");
                if (Child_List_From_DB_New.Count > 0)
                {
                    PrivaLix.debug.CoreLog.debug("App Refresh_Child_List over null Child_List_From_DB_New count " + Child_List_From_DB_New.Count);
                    PrivaLix.debug.CoreLog.debugJSON("App Refresh_Child_List over null json", Child_List_From_DB_New);

                    foreach (ic_db.table_child_list row in Child_List_From_DB_New)
                    {
                        PrivaLix.debug.CoreLog.debugJSON("App Refresh_Child_List while 1", row);
                        if (row != null)
                        {
                            ic_viewmodel.viewmodelChild_List_Row table_Child = new ic_viewmodel.viewmodelChild_List_Row(row);
                            Child_List_OC.Add(table_Child);

                            // For example, Child_Age 18 with Child_Case 0 sets the flag. Age 17
                            // with case 0, or age 30 with case 2, does not.
                            if (table_Child.Child_Age >= 18 && table_Child.Child_Case == 0)
                            {
                                App.Show_Child_Missing_Case_Layer = true;
                            }
                        }
                    }
                }

                // This await finishes only after the assignment has run on the main thread.
                // Because of that, Refresh_Child_Content reads the count of the new collection.
                await MainThread.InvokeOnMainThreadAsync(() =>
                {
                    evnetixmodel.Pagemodel_Holder.Pagemodel_Global_Instance.Child_List_OC = Child_List_OC;
                });

                return true;
            }
            catch (Exception ex) { PrivaLix.debug.CoreExceptionHandler.SentryException(ex, true); }
            return true;
        }

        public static void Reset_Child_Payout_Cache()
        {
            PrivaLix.debug.CoreLog.debug("App Reset_Child_Payout_Cache");
            try
            {
                // The cache version is set back to 0 together with the sum keys below.
                PrivaLix.CoreRun.Save<int>("Child_Payout_Cache_Version", 0);
                // Local time decides which years are cleared.
                System.DateTime dtime = PrivaLix.CoreClock.DateTimeNow(PrivaLix.CoreClock.Clock_Format_Local);
                // For current year Y, this writes an empty string to keys "Child_Benefit_Y-01_Sum"
                // and "Child_Benefit_Y-01_Bonus_Sum" through month 12. The second loop does the
                // same for Y+1. That gives 48 keys in all. Earlier years are not touched.
                for (int i = 1; i <= 12; i++)
                {
                    PrivaLix.CoreRun.Save<string>("Child_Benefit_" + dtime.Year + "-" + i.ToString("00") + "_Sum", "");
                    PrivaLix.CoreRun.Save<string>("Child_Benefit_" + dtime.Year + "-" + i.ToString("00") + "_Bonus_Sum", "");
                }

                // AddYears moves to the following year for the second loop.
                dtime = dtime.AddYears(1);
                for (int i = 1; i <= 12; i++)
                {
                    PrivaLix.CoreRun.Save<string>("Child_Benefit_" + dtime.Year + "-" + i.ToString("00") + "_Sum", "");
                    PrivaLix.CoreRun.Save<string>("Child_Benefit_" + dtime.Year + "-" + i.ToString("00") + "_Bonus_Sum", "");
                }
            }
            catch (Exception ex) { PrivaLix.debug.CoreExceptionHandler.SentryException(ex, true); }
        }

        /// <summary>
        /// The check is started on the thread pool and is not awaited. Awaiting this method
        /// therefore does not wait for Kinderbonus_Check_Feedback_And_CalcCase, and the "done" log
        /// line can appear after the caller has continued.
        /// </summary>
        public static async System.Threading.Tasks.Task<bool> Check_Kinderbonus()
        {
            PrivaLix.debug.CoreLog.debug("App Check_Kinderbonus start");
            Task.Run(async () =>
            {
                await ic_class.classSystem.Run_Instance.Kinderbonus_Check_Feedback_And_CalcCase();
                PrivaLix.debug.CoreLog.debug("App Check_Kinderbonus done");
            });
            return true;
        }
    }
}
