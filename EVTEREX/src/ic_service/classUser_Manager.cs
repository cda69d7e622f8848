/*
 * Syncs child records between the local child_list table and the server through CoreUserSync, but
 * only for a user with a User_ID above zero. Sync_User_Data can send rows that changed since the
 * last sync or were never synced. It then applies the ids the server says to delete and the rows
 * it returns, and tells IList_Data_Manager which tables changed. User_Table_Has_Refreshed2 reloads
 * the child list and moves pageMain back to its Detail view.
 */
using EVTEREX.ic_db;
using EVTEREX.evnetix;
using PrivaLix;
using PrivaLix.debug;
using PrivaLix.interfaces;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(EVTEREX.ic_service.classUser_Manager))]

namespace EVTEREX.ic_service
{
    /// <summary>
    /// Registered through the assembly attribute above, so DependencyService resolves it as
    /// IUser_Manager.
    /// </summary>
    class classUser_Manager : IUser_Manager
    {
        /// <summary>
        /// Returns true only when the server reply changed child_list. No user, no changes or a
        /// caught exception all give false.
        /// </summary>
        public bool Sync_User_Data(bool Send_User_Content_To_API = true)
        {

            if (CoreRun.Get<Int32>("User_ID") > 0)
            {

                List<String> tables_updated = new List<String>();

                // Init receives the same flag that is later passed to Start_To_Sync, and it runs
                // before the last sync time is read.
                CoreUserSync.Init(Send_User_Content_To_API);

                DateTime Last_Sync_DateTime = CoreUserSync.Get_Last_DateTime();

                CoreLog.debug("classUser_Manager Sync_User_Data start");

                try
                {

                    Dictionary<String, String> tables_for_api = new Dictionary<String, String>
                    {

                        { "Sync_Version", "1.4" }
                    };

                    if (Send_User_Content_To_API)
                    {

                        // A row is picked if it was inserted or updated at or after the last sync,
                        // or if its server sync time is still default(DateTime), meaning it was
                        // never synced.
                        List<table_child_list> Child_List_For_API =
                            CoreDB.Query<table_child_list>(
                                                         "select * from child_list" + " where "
                                                        + "Child_Insert_DateTime" + ">=? or "
                                                        + "Child_Last_Update_DateTime" + ">=? or "
                                                        + "Child_Last_Server_Sync_DateTime" + "=?",
                                                        Last_Sync_DateTime,
                                                        Last_Sync_DateTime,
                                                        default(DateTime)
                                                    );

                        // The key is sent only when there is at least one row, so an unchanged
                        // table adds nothing to the request.
                        if (Child_List_For_API.Count > 0)
                        {
                            tables_for_api.Add("Child_List_From_DB", CoreCoding.SerializeToJson(Child_List_For_API));
                        }

                    }

                    Dictionary<String, Object> Other_API_User_Data =
                        CoreUserSync.Start_To_Sync(tables_for_api, Send_User_Content_To_API);

                    if (Other_API_User_Data.ContainsKey("Child_List_Delete_ID_Return"))
                    {

                        // The reply value must be a JArray of integers. Anything else throws, and
                        // the catch ends the whole sync with false.
                        List<int> Child_List_Delete_ID_Return = ((JArray)Other_API_User_Data["Child_List_Delete_ID_Return"]).ToObject<List<int>>();

                        for (int count = 0; count < Child_List_Delete_ID_Return.Count; count++)
                        {

                            int Child_Delete_ID = Child_List_Delete_ID_Return[count];

                            CoreDB.Execute("delete from child_list" + " where " + "Child_ID" + "=?", Child_Delete_ID);

                        }

                        // child_list counts as updated whenever the key is present, even with an
                        // empty id list.
                        if (!tables_updated.Contains("child_list")) tables_updated.Add("child_list");

                    }

                    if (Other_API_User_Data.ContainsKey("Child_List_From_DB_Return"))
                    {

                        CoreLog.debug("classUser Sync_User_Data sync contains Child_List_From_DB_Return");

                        JArray Child_List_From_DB_Return = (JArray)Other_API_User_Data["Child_List_From_DB_Return"];

                        List<table_child_list> query_results = Child_List_From_DB_Return.ToObject<List<table_child_list>>();

                        CoreLog.debug("classUser Sync_User_Data sync has Child to create or update " + query_results.Count.ToString());

                        for (int count = 0; count < query_results.Count; count++)
                        {

                            table_child_list table_child =
                                    query_results[count];

                            // Server rows with an empty status become "Active". A row without a
                            // hash gets a new one, and its sync time is reset to default(DateTime)
                            // so the query above sends it again next time.
                            if (table_child.Child_Status_For_Server == "") table_child.Child_Status_For_Server = "Active";

                            if (table_child.Child_Hash_For_Server == "")
                            {
                                table_child.Child_Hash_For_Server = CoreMaster.SyncHash();
                                table_child.Child_Last_Server_Sync_DateTime = default(DateTime);
                            }

                            String query_for_find = "SELECT * from child_list where Child_ID=?";

                            List<table_child_list> query_results_for_find = CoreDB.Query<table_child_list>(query_for_find, table_child.Child_ID);

                            // An id already in the table is updated, and any other id is inserted.
                            if (query_results_for_find.Count > 0)
                            {

                                CoreLog.debug("classUser Sync_User_Data sync update Child " + table_child.Child_ID.ToString());

                                CoreDB.Update(table_child);

                            }
                            else
                            {

                                CoreLog.debug("classUser Sync_User_Data sync insert Child " + table_child.Child_ID.ToString());

                                CoreDB.InsertOrReplace(table_child);

                            }

                        }

                        if (!tables_updated.Contains("child_list")) tables_updated.Add("child_list");

                    }

                    if (tables_updated.Count > 0)
                    {

                        // Listeners learn of the change only once every returned row has been
                        // applied.
                        DependencyService.Get<IList_Data_Manager>().Content_Updated(tables_updated, false);

                        return true;

                    }

                }
                catch (Exception ex)
                {
                    CoreExceptionHandler.SentryException(ex);
                }

            }

            return false;

        }

        public void User_Table_Has_Refreshed2(String Which_Table_Has_Updated)
        {

            CoreLog.debug("classUser_Manager User_Table_Has_Refreshed trigger " + Which_Table_Has_Updated);

			// The child list is refreshed on the calling thread, and only the view switch is
			// posted to the main thread.
			App.Refresh_Child_List();

			Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() => {

				// The switch to "Detail" happens only when another list mode is open, which avoids
				// rebuilding the view that is already shown.
				if (pageMain.Calendar_List_Is_Open != "Detail")
				{

					pageMain.change_list("Detail");

				}

            });

        }

        public void User_Has_Login()
        {

        }

        public void User_Has_Logout()
        {

        }

    }
}
