/*
 * Migrates and maintains the local child database behind the IDB_Manager callbacks, which the
 * assembly attribute below registers with the Xamarin.Forms DependencyService.
 * Migrate_DB_Check_Before_Renew runs when the database started at version 62 or lower: it copies
 * the rows of the legacy children table into a freshly recreated child_list table.
 * Migrate_DB_Check_After_Renew fills missing status and sync hash values in child_list and clears
 * the payout cache. The other methods react to an empty, hardcopy or started database by refilling
 * the calendar, storing Termin_Version, or refreshing children, notifications and user sync. Every
 * method catches its own exceptions and reports them through CoreExceptionHandler.SentryException
 * instead of rethrowing.
 */
using PrivaLix;
using PrivaLix.debug;
using PrivaLix.helper;
using PrivaLix.interfaces;
using PrivaLix.manager;
using EVTEREX.ic_db;
using EVTEREX.ic_class;
using EVTEREX.evnetix;
using EVTEREX.ic_service;
using EVTEREX.ic_viewmodel;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;

[assembly: Xamarin.Forms.Dependency(typeof(EVTEREX.ic_service.classDB_Manager))]

namespace EVTEREX.ic_service
{
    class classDB_Manager : IDB_Manager
    {
        public void Migrate_DB_Check_Before_Renew()
        {
            CoreLog.debug("CoreDB IDB_Manager Migrate_DB_Check_Before_Renew");
            try
            {
                // The whole conversion runs only for databases that started at version 62 or
                // lower; for newer ones child_list is left untouched.
                if (CoreDB.DB_Version_At_Start <= 62)
                {
                    // The list starts empty, so a missing children table still recreates
                    // child_list but inserts nothing into it.
                    var Child_List_Data = new List<table_children_v62>();
                    if (CoreDB.TableExists("children"))
                    {
                        var sqlQuery = "SELECT * from children where 1 order by Children_ID ASC";
                        Child_List_Data = CoreDB.Query<table_children_v62>(sqlQuery);
                    }
                    
                    CoreLog.debug("CoreDB IDB_Manager Migrate_DB_Check_Before_Renew create table_child_list");
                    // Dropping before creating discards any existing child_list rows, so the
                    // copied rows become the table's only content. If an exception interrupts the
                    // loop below, the rows inserted so far stay and the remaining ones are not
                    // copied.
                    CoreDB.DropTable(new TableMapping(typeof(table_child_list)));                     
                    CoreDB.CreateTable(typeof(table_child_list));
                    
                    if (Child_List_Data.Count > 0)
                    {
                        foreach (var Children_Data in Child_List_Data)
                        {
                            // Child_Case is derived in steps, and each later step can overwrite an
                            // earlier one. A single-character job is parsed as the case number,
                            // and TryParse leaves 0 when it is not a digit. Placeholder labels
                            // give 0, one German label gives 8, and any longer text still at 0 is
                            // looked up by its old name.
                            int Child_Job = 0;
                            if (Children_Data.Children_Job.Length == 1)
                            {
                                Int32.TryParse(Children_Data.Children_Job, out Child_Job);
                                CoreLog.debug("CoreDB IDB_Manager Migrate_DB_Check_Before_Renew has job " + Child_Job);
                            }

                            // These are placeholder texts in several languages; a row holding one
                            // of them had no job chosen.
                            string[] Please_Chose_List = {"Please chose", "الرجاء تحديد", "Molimo izabrao", "venligst valgte", "Gelieve koos", "S'il vous plaît choisir", "Bitte auswählen", "Παρακαλώ επέλεξε", "Si prega di scegliere", "Proszę wybrał", "Vă rugăm ales", "Пожалуйста, выберите", "eligió por favor", "seçti Lütfen", "Будь ласка, виберіть"};
                            if (Please_Chose_List.Contains(Children_Data.Children_Job))
                            {
                                Child_Job = 0;
                            }

                            // Also checks against the placeholder text of the current translation.
                            if (Children_Data.Children_Job == Translator.Instance["Please_Select"])
                            {
                                Child_Job = 0;
                            }

                            if (Children_Data.Children_Job == "Keine Kindergeldberechtigung / Zählkind")
                            {
                                Child_Job = 8;
                            }

                            // This runs after the placeholder checks, so a placeholder text still
                            // gets an ID if a Child_Case_List entry has a Name_Old equal to it.
                            // Two-character texts match none of the branches and stay 0. Example:
                            // "3" gives 3, while the German label checked just above gives 8 and
                            // skips this lookup.
                            if (Children_Data.Children_Job.Length > 2 && Child_Job == 0)
                            {
                                CoreLog.debug("CoreDB IDB_Manager Migrate_DB_Check_Before_Renew search for job " + Children_Data.Children_Job);
                                if (ConfigProject.Child_Case_List.Exists(x => x.Name_Old == Children_Data.Children_Job))
                                {
                                    Child_Job = ConfigProject.Child_Case_List.Find(x => x.Name_Old == Children_Data.Children_Job).ID;
                                }
                                else
                                {
                                    Child_Job = 0;
                                }
                            }

                            // Only the exact string "1" counts; any other value, including an
                            // empty one, gives 0.
                            int Child_nur_zaehlkind = 0;
                            if (Children_Data.Children_Only_Count == "1")
                            {
                                Child_nur_zaehlkind = 1;
                            }

                            // DateTime.MinValue marks an unset date and is copied unchanged; any
                            // other value is converted with ToLocalTime.
                            if (Children_Data.Children_Supplement_Valid_Till_DateTime != DateTime.MinValue)
                            {
                                Children_Data.Children_Supplement_Valid_Till_DateTime =
                                    Children_Data.Children_Supplement_Valid_Till_DateTime.ToLocalTime();
                            }

                            if (Children_Data.Children_Supplement_Valid_Remember_DateTime != DateTime.MinValue)
                            {
                                Children_Data.Children_Supplement_Valid_Remember_DateTime =
                                    Children_Data.Children_Supplement_Valid_Remember_DateTime.ToLocalTime();
                            }

                            // Child_Last_Server_Sync_DateTime takes the old row's last update
                            // time, and the name passes through CoreDB.Escape before it is stored.
                            var Child_List_Data_New = new table_child_list()
                            {
                                Child_ID = Children_Data.Children_ID,
                                Child_Hash_For_Server = Children_Data.Children_Hash_For_Server,
                                Child_ID_On_Server = Children_Data.Children_ID_On_Server,
                                Child_Name = CoreDB.Escape(Children_Data.Children_Name),
                                Child_Birth_Date = Children_Data.Children_Birthday_Local,
                                Child_Case = Child_Job,
                                Child_Only_Count = Child_nur_zaehlkind,
                                Child_Supplement_Amount = Children_Data.Children_Supplement_Amount,
                                Child_Supplement_Valid_Till_DateTime =
                                    Children_Data.Children_Supplement_Valid_Till_DateTime,
                                Child_Supplement_Valid_Remember_DateTime =
                                    Children_Data.Children_Supplement_Valid_Remember_DateTime,
                                Child_Insert_DateTime = Children_Data.Children_Insert_DateTime,
                                Child_Last_Update_DateTime = Children_Data.Children_Last_Update_DateTime,
                                Child_Last_Server_Sync_DateTime = Children_Data.Children_Last_Update_DateTime,
                                Child_Status_For_Server = Children_Data.Children_Status_For_Server
                            };

                            // Each converted row is logged as JSON before it is inserted.
                            CoreLog.debug("CoreDB " + JsonConvert.SerializeObject(Child_List_Data_New));
                            CoreDB.Insert(Child_List_Data_New);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
        }

        public void Migrate_DB_Check_After_Renew()
        {
            CoreLog.debug("CoreDB IDB_Manager Migrate_DB_Check_After_Renew");
            try
            {
                // This runs whatever the start version was, so every row without a server status
                // becomes Active.
                CoreDB.Execute("update child_list set Child_Status_For_Server=? where Child_Status_For_Server IS NULL", "Active");
                
                // Rows with a null or empty hash get a fresh CoreMaster.SyncHash value, and their
                // sync time is reset to DateTime.MinValue.
                var All_Child = CoreDB.Query<table_child_list>("select * from child_list where (Child_Hash_For_Server IS NULL or Child_Hash_For_Server='')");
                foreach (var Child_Data in All_Child)
                {
                    Child_Data.Child_Hash_For_Server = CoreMaster.SyncHash();
                    Child_Data.Child_Last_Server_Sync_DateTime = DateTime.MinValue;
                    CoreDB.Update(Child_Data);
                }

                // For databases that started at version 60 or lower, the sync time of every row is
                // reset, not only the rows that lacked a hash.
                if (CoreDB.DB_Version_At_Start <= 60)
                {
                    // set to 0 for override and upload all child records
                    var All_Child_Upload = CoreDB.Query<table_child_list>("select * from child_list where 1");
                    foreach (var Child_Data in All_Child_Upload)
                    {
                        Child_Data.Child_Last_Server_Sync_DateTime = DateTime.MinValue;
                        CoreDB.Update(Child_Data);
                    }
                }

                // The child payout cache is cleared on the UI thread, after the child rows have
                // been updated.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    App.Reset_Child_Payout_Cache();
                });
            }
            catch (System.Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
        }

        public void Fill_Empty_DB_By_User()
        {
            CoreLog.debug("CoreDB IDB_Manager Fill_Empty_DB_By_User");
            try
            {
                // The Must_Fill_Empty_DB flag is saved before the calendar fill starts. The main
                // page list is then reset on the UI thread with an empty selection.
                CoreRun.Save<Boolean>("Must_Fill_Empty_DB", true);
                classSystem.Calendar_List_Force_Fill_Async();
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    pageMain.change_list("");
                });
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
        }

        /// <summary>
        /// This is the same calendar fill as Fill_Empty_DB_By_User, but it neither sets the
        /// Must_Fill_Empty_DB flag nor resets the main page. The closing log line is written even
        /// when the fill throws.
        /// </summary>
        public void Fill_Empty_DB_Force()
        {
            CoreLog.debug("CoreDB IDB_Manager Fill_Empty_DB_Force");
            try
            {
                classSystem.Calendar_List_Force_Fill_Async();
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
            CoreLog.debug("CoreDB IDB_Manager Fill_Empty_DB_Force ende");
        }

        public void DB_Is_Hardcopy()
        {
            CoreLog.debug("CoreDB IDB_Manager DB_Is_Hardcopy");
            try
            {
                // Saves the configured ConfigProject.Termin_Version under the run setting of the
                // same name.
                CoreRun.Save<int>("Termin_Version", ConfigProject.Termin_Version);
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
        }

        public void DB_Is_Startet()
        {
            CoreLog.debug("CoreDB IDB_Manager DB_Is_Startet");
            try
            {
                // The child list is refreshed before the main page is redrawn. The redraw is
                // skipped while pageMain.thisMain is null, so no page is touched before it exists.
                classSystem.Calendar_List_Check_Online();
                App.Refresh_Child_List();

                // Damit auch aus Sleep gegangen daten neu berechnet werden
                if(pageMain.thisMain != null)
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        pageMain.change_list("Detail");
                    });
                }

                // The notification check and the user sync setup run after the refresh; an
                // exception in any earlier step skips both of them.
                CoreNotification_Center.Check();
                CoreUserSync.Check_Sync_Init();
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
        }
    }
}
