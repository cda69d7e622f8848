/*
 * Keeps the logged-in user's data in step with the backend: one page-based POST goes out, and then
 * each picture is uploaded or downloaded with its own call. A last sync time kept in CoreRun links
 * the methods. Init clears it when the configured sync version rises, and Check_Sync_Init reads it
 * to decide whether to ask IUser_Manager for a sync. Start_To_Sync reads it to pick what changed
 * and writes it back only after a reply with Status "1". Two static flags stop Start_To_Sync from
 * running twice at once and queue a single rerun.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Essentials;

using PrivaLix.pagemodel;
using PrivaLix.db;
using PrivaLix.debug;
using PrivaLix.interfaces;

namespace PrivaLix
{
	public class CoreUserSync
	{
        /// <summary>
        /// True while Start_To_Sync is inside its run; it is cleared after the try/catch, so a
        /// thrown exception does not leave it set.
        /// </summary>
        private static bool User_Sync_Is_Running;
        /// <summary>
        /// Set when a sync is requested during a run; any number of such requests produce one extra
        /// run once the current one ends.
        /// </summary>
        private static bool User_Sync_Must_Sync_After_Run;

		/// <summary>
        /// Reset Last DateTime when the sync version changed
        /// </summary>
        public static void Init(bool Send_User_Content_To_API)
        {
            // A stored version below the configured one clears the last sync time to
            // DateTime.MinValue, so the next sync treats every app-cache entry and every picture
            // row as changed.
            if (CoreRun.Get<int>("User_Sync_Version") < PrivaLix.config.CoreUserConfig.User_Sync_Version_Now){
                Reset_Last_DateTime();
                // Saved after the reset so later calls with the same version leave the last sync
                // time alone.
                CoreRun.Save<int>("User_Sync_Version",PrivaLix.config.CoreUserConfig.User_Sync_Version_Now);
            }
		}

		public static void Check_Sync_Init()
        {
            // A sync is requested only when three checks pass: the user ID is above zero, the
            // database reports itself perfect, and CoreClock.getMinutesDiffs returns true for the
            // last sync time with the value 10.
            if (CoreRun.Get<int>("User_ID") > 0){
                if (CoreDB.CoreDB_Property.DB_Is_Perfect){
                    if (CoreClock.getMinutesDiffs(CoreRun.Get<DateTime>("User_Last_Sync_DateTime"), CoreClock.Clock_Format_UTC, 10)){
                        DependencyService.Get<IUser_Manager>().Sync_User_Data(true);
                    }
                }
            }
		}    
        
        /// <summary>
        /// Get last sync time
        /// </summary>
		public static DateTime Get_Last_DateTime()
        {
			return CoreRun.Get<DateTime>("User_Last_Sync_DateTime");
        }

        /// <summary>
        /// Reset Last DateTime
        /// </summary>
        public static void Reset_Last_DateTime(){
            // MinValue is the lowest DateTime, so every '>=' comparison against it in this class
            // succeeds and the next sync sends everything.
            CoreRun.Save<DateTime>("User_Last_Sync_DateTime",DateTime.MinValue);
        }

        /// <summary>
        /// Posts the caller's tables (e.g. Child_List_From_DB) with the user's changed settings and
        /// picture rows to the backend (page user_sync) and returns its reply; settings and pictures
        /// of the reply are applied here, the caller's tables by the caller. A sync asked for while
        /// one runs returns an empty reply and is done once more after the running one.
        /// </summary>
        public static Dictionary<string,object> Start_To_Sync(Dictionary<string,string> Tables_For_API, bool Send_User_Content_To_API)
        {
            Dictionary<string,object> Return_Dictionary = new Dictionary<string, object>();
            // An overlapping call gets an empty dictionary without a Status key and only flags the
            // rerun.
            if (User_Sync_Is_Running){
                User_Sync_Must_Sync_After_Run = true;
                return Return_Dictionary;
            }
            User_Sync_Is_Running = true;
            CoreLog.debug("UserB7 CoreUserSync Start_To_Sync start");
            try {
                // The start time becomes the last sync time, so a change made while this sync runs
                // is sent by the next one.
                DateTime Sync_DateTime = CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC);
                DateTime Last_Sync_DateTime = Get_Last_DateTime();
                List<table_picture_list> Picture_List_For_API = new List<table_picture_list>();

                // The caller's dictionary is copied, so adding page and the optional keys below
                // does not change it; a caller-supplied page entry is overwritten.
                Dictionary<string,string> FORM_POST_Data = new Dictionary<string, string>(Tables_For_API);
                FORM_POST_Data["page"] = "user_sync";
                // Without this flag only the caller's tables go out, but the reply is still
                // applied and the last sync time still moves forward on success.
                if (Send_User_Content_To_API){
                    FORM_POST_Data["App_Cache_List"] = CoreCoding.SerializeToJson(Get_User_App_Cache_List_To_Sync());
                    // A row is sent when it was inserted or updated at or after the last sync, or
                    // when its server sync time is MinValue, the mark Upload_Picture_To_API leaves
                    // after a failed upload. For example, with the last sync at 10:00, a row
                    // updated at 10:05 is sent, while one last touched at 09:00 is sent only if
                    // marked.
                    Picture_List_For_API = CoreDB.Query<table_picture_list>("select * from picture_list where Picture_Insert_DateTime>=? or Picture_Last_Update_DateTime>=? or Picture_Last_Server_Sync_DateTime=?", Last_Sync_DateTime, Last_Sync_DateTime, DateTime.MinValue);
                    // The key is left out entirely when no row qualifies.
                    if (Picture_List_For_API.Count > 0){
                        FORM_POST_Data["Picture_List_From_DB"] = CoreCoding.SerializeToJson(Picture_List_For_API);
                    }
                }
                Return_Dictionary = CoreAPP_API.PostJSONObjectToURL(PrivaLix.config.CoreConfig.API_URL, FORM_POST_Data);

                // Any other reply, or a missing Status, applies nothing and keeps the old last
                // sync time, so the same changes are selected again next time.
                if (Return_Dictionary.ContainsKey("Status") && Return_Dictionary["Status"].ToString() == "1"){
                    if (Return_Dictionary.ContainsKey("App_Cache_List_Return")){
                        // Nested reply values arrive as Json.NET tokens, so they are cast and
                        // converted; a value of another shape throws and ends the run in the catch
                        // below.
                        Save_User_App_Cache_From_Sync(((JObject)Return_Dictionary["App_Cache_List_Return"]).ToObject<Dictionary<string,object>>());
                    }
                    if (Return_Dictionary.ContainsKey("Picture_List_Delete_ID_Return")){
                        // Local rows the server lists by ID are deleted.
                        foreach (int Picture_Delete_ID in ((JArray)Return_Dictionary["Picture_List_Delete_ID_Return"]).ToObject<List<int>>()){
                            CoreDB.Execute("delete from picture_list where Picture_ID=?", Picture_Delete_ID);
                        }
                    }
                    List<table_picture_list> Picture_List_To_Get = new List<table_picture_list>();
                    if (Return_Dictionary.ContainsKey("Picture_List_From_DB_Return")){
                        // Each returned row replaces the local one; it is queued for download only
                        // if its file is not already on the device.
                        foreach (table_picture_list Picture_Item in ((JArray)Return_Dictionary["Picture_List_From_DB_Return"]).ToObject<List<table_picture_list>>()){
                            CoreDB.InsertOrReplace(Picture_Item);
                            if (!CorePictureHelper.Picture_Exist(Picture_Item.Picture_Path_Local)){
                                Picture_List_To_Get.Add(Picture_Item);
                            }
                        }
                    }
                    // Files go up after the rows are stored, so a failed upload's retry mark stays.
                    foreach (table_picture_list Picture_Item in Picture_List_For_API){
                        // Only selected rows with status Active whose file exists locally are
                        // uploaded; other selected rows reach the server only as data.
                        if (Picture_Item.Picture_Status_For_Server == "Active" && CorePictureHelper.Picture_Exist(Picture_Item.Picture_Path_Local)){
                            Upload_Picture_To_API(Picture_Item);
                        }
                    }
                    // Downloads run after uploads and before the last sync time is saved.
                    Get_Pictures_From_API(Picture_List_To_Get);

                    // Reached only when every step above finished; an exception skips it.
                    CoreRun.Save<DateTime>("User_Last_Sync_DateTime", Sync_DateTime);
                }
            } catch (Exception Core_Exception){
                CoreExceptionHandler.SentryCoreB7Exception(Core_Exception);
            }
            // Cleared outside the try so the next call can run after either outcome.
            User_Sync_Is_Running = false;
            if (User_Sync_Must_Sync_After_Run){
                User_Sync_Must_Sync_After_Run = false;
                // The queued rerun starts on the thread pool through IUser_Manager, and this call
                // returns its own reply without waiting for it.
                System.Threading.Tasks.Task.Run(() => DependencyService.Get<IUser_Manager>().Sync_User_Data(true));
            }
            return Return_Dictionary;
        }

        /// <summary>
        /// Returns CoreRun values saved in Backend
        /// </summary>
        private static Dictionary<string,object> Get_User_App_Cache_List_To_Sync()
        {
            CoreLog.debug("UserB7 CoreUserSync Get_User_App_Cache_List_To_Sync check against" + CoreRun.Get<DateTime>("User_Last_Sync_DateTime").ToString());

            // Collects every configured app-cache key edited at or after the last sync, reading
            // each value with its configured type.
            Dictionary<string,object> Return_Dictionary = new Dictionary<string, object>();

            foreach (KeyValuePair<string, Type> App_Cache_Item in PrivaLix.config.CoreUserConfig.User_App_Cache_Sync_Possible)
            {
                CoreLog.debug("UserB7 CoreUserSync Get_User_App_Cache_List_To_Sync check " + App_Cache_Item.Key);
                // Each key's edit time is stored in CoreRun under the key plus _Last_ED_DT; after
                // Reset_Last_DateTime every key passes this test.
                if (CoreRun.Get<DateTime>(App_Cache_Item.Key + "_Last_ED_DT") >= CoreRun.Get<DateTime>("User_Last_Sync_DateTime")){
                    CoreLog.debug("UserB7 CoreUserSync Get_User_App_Cache_List_To_Sync is new " + App_Cache_Item.Key);
                    // GetReflection is found by name and closed over the configured type at run
                    // time, so renaming it or overloading it breaks this lookup when it runs, not
                    // when the code compiles.
                    MethodInfo Coregenericgetnmethod = typeof(CoreRun).GetMethod("GetReflection").MakeGenericMethod(new Type[] { App_Cache_Item.Value});
                    var ReturnValue = Coregenericgetnmethod.Invoke(null, new object[] { App_Cache_Item.Key });
                    Return_Dictionary.Add(App_Cache_Item.Key,ReturnValue);
                } else {
                    CoreLog.debug("UserB7 CoreUserSync Get_User_App_Cache_List_To_Sync is old " + App_Cache_Item.Key + " " + CoreRun.Get<DateTime>(App_Cache_Item.Key + "_Last_ED_DT").ToString());
                }
            }

            return Return_Dictionary;
        }

        /// <summary>
        /// Applies each app-cache value from the reply through CoreRun_Instance.Set_Value_From_Sync
        /// with its configured type; keys in neither configured list are ignored, and a key in both
        /// lists is set twice.
        /// </summary>
        private static void Save_User_App_Cache_From_Sync(Dictionary<string,object> App_Cache_List_Return_List)
        {
            foreach (KeyValuePair<string, object> App_Cache_Item in App_Cache_List_Return_List)
            {
                if (PrivaLix.config.CoreUserConfig.User_App_Cache_Sync_Possible.ContainsKey(App_Cache_Item.Key)){
                    CoreViewmodel.CoreRun_Instance.Set_Value_From_Sync(App_Cache_Item.Key, App_Cache_Item.Value, PrivaLix.config.CoreUserConfig.User_App_Cache_Sync_Possible[App_Cache_Item.Key]);
                }

                if (PrivaLix.config.CoreUserConfig.User_System_App_Cache_Sync_Possible.ContainsKey(App_Cache_Item.Key))
                {
                    CoreViewmodel.CoreRun_Instance.Set_Value_From_Sync(App_Cache_Item.Key, App_Cache_Item.Value, PrivaLix.config.CoreUserConfig.User_System_App_Cache_Sync_Possible[App_Cache_Item.Key]);

                    // When the synced user picture path is blank, the menu image binding and any
                    // self-edit page are refreshed, on the main thread because they are UI
                    // objects.
                    if (App_Cache_Item.Key == "Login_Cache_User_Picture_Path_Local" && String.IsNullOrWhiteSpace(App_Cache_Item.Value.ToString()))
                    {
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            CoreViewmodel.CoreMenu_Instance.OnPropertyChanged("Login_Cache_User_Picture_Path_Local_ImageSource");
                            if (Pagemodel_CoreHolder.pagemodel_User_Self_Edit_Instance != null) {
                                Pagemodel_CoreHolder.Pagemodel_User_Self_Edit_Instance.Read_Or_Reset_From_App_Cache();
                            }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Sends one picture file, Base64-encoded, with its hash and local path to picture_upload/.
        /// A successful reply writes nothing locally. Any other outcome sets the row's server sync
        /// time to MinValue so the next Start_To_Sync selects it again.
        /// </summary>
        private static void Upload_Picture_To_API(table_picture_list Picture_Data){

            Dictionary<string,object> Return_Dictionary = new Dictionary<string, object>();
            CoreLog.debugJSON("UserB7 CoreUserSync Upload_Picture_To_API start", Picture_Data);
            try {
                if (!String.IsNullOrWhiteSpace(Picture_Data.Picture_Path_Local)){

                    CoreLog.debug("UserB7 CoreUserSync Upload_Picture_To_API start send");
 
                    Dictionary<string,string> FORM_POST_Data = new Dictionary<string, string>();
                    FORM_POST_Data.Add("Picture_Hash_For_Server",Picture_Data.Picture_Hash_For_Server);
                    FORM_POST_Data.Add("Picture_Path_Local",Picture_Data.Picture_Path_Local);
                    FORM_POST_Data.Add("Picture_Path_Local_Base64",CorePictureHelper.ToBase64(Picture_Data.Picture_Path_Local));
                    Return_Dictionary = CoreAPP_API.PostJSONObjectToURLShort(PrivaLix.config.CoreConfig.API_URL + "picture_upload/", FORM_POST_Data);

                    // A reply with no Status key is taken as the API being unreachable and marked
                    // the same way as a refused upload.
                    if (Return_Dictionary.ContainsKey("Status")){
                        if (Return_Dictionary["Status"].ToString() != "1"){
                            Return_Dictionary["Reason"].ToString();
                            CoreLog.debug("UserB7 CoreUserSync Upload_Picture_To_API throw Exception to retry");
                            CoreDB.Execute("update picture_list set Picture_Last_Server_Sync_DateTime=? where Picture_ID=?", DateTime.MinValue, Picture_Data.Picture_ID);
                        }
                    } else {
                        // API Not Reachable
                        CoreDB.Execute("update picture_list set Picture_Last_Server_Sync_DateTime=? where Picture_ID=?", DateTime.MinValue, Picture_Data.Picture_ID);
                    }
                }

            } catch (Exception Core_Exception){
                CoreExceptionHandler.SentryCoreB7Exception(Core_Exception);
            }
        }

        /// <summary>
        /// Downloads each listed picture by hash from picture_get/ and writes it to its local path,
        /// then reports the distinct resync areas of the saved pictures to IList_Data_Manager in
        /// one call.
        /// </summary>
        internal static void Get_Pictures_From_API(List<table_picture_list> Picture_List){

            Dictionary<string,object> Return_Dictionary = new Dictionary<string, object>();
            List<string> Content_Updated_List = new List<string>();
            CoreLog.debug("UserB7 CoreUserSync Get_Pictures_From_API start");
            try {
                if (Picture_List.Count > 0){
                    foreach (table_picture_list Picture_Item in Picture_List){
                        // Save Picture first
                        if (!String.IsNullOrWhiteSpace(Picture_Item.Picture_Path_Local)){

                            CoreLog.debug("UserB7 CoreUserSync Get_Pictures_From_API start get " + Picture_Item.Picture_ID.ToString() + " " + Picture_Item.Picture_Hash_For_Server);
 
                            Dictionary<string,string> FORM_POST_Data = new Dictionary<string, string>();
                            FORM_POST_Data["Picture_Hash_For_Server"] = Picture_Item.Picture_Hash_For_Server;
                            Return_Dictionary = CoreAPP_API.PostJSONObjectToURLShort(PrivaLix.config.CoreConfig.API_URL + "picture_get/", FORM_POST_Data);
                            if (Return_Dictionary.ContainsKey("Status")){
                                if (Return_Dictionary["Status"].ToString() == "1"){
                                    // A reply value that is not valid Base64 makes
                                    // Convert.FromBase64String throw. The catch below then ends
                                    // the whole loop, so later pictures are not fetched and no
                                    // area is reported.
                                    string Picture_Bas64 = Return_Dictionary["Picture_Bas64"].ToString();
                                    CorePictureHelper.SaveByte(Picture_Item.Picture_Path_Local, Convert.FromBase64String(Picture_Bas64));
                                    // Each non-blank area is added once, so ten pictures from the
                                    // same area produce one entry.
                                    if (Picture_Item.Picture_Area_Get_Resync != null && !String.IsNullOrWhiteSpace(Picture_Item.Picture_Area_Get_Resync)){
                                        if (!Content_Updated_List.Contains(Picture_Item.Picture_Area_Get_Resync)){
                                            Content_Updated_List.Add(Picture_Item.Picture_Area_Get_Resync);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                if (Content_Updated_List.Count > 0){
                    DependencyService.Get<IList_Data_Manager>().Content_Updated(Content_Updated_List);

                    // The user_pic area also refreshes the menu's user picture and any self-edit
                    // page, on the main thread.
                    if (Content_Updated_List.Contains("user_pic")){
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            CoreViewmodel.CoreMenu_Instance.OnPropertyChanged("Login_Cache_User_Picture_Path_Local_ImageSource");
                            if (Pagemodel_CoreHolder.pagemodel_User_Self_Edit_Instance != null)
                            {
                                Pagemodel_CoreHolder.Pagemodel_User_Self_Edit_Instance.Read_Or_Reset_From_App_Cache();
                            }
                        });
                    }
                }

            } catch (Exception Core_Exception){
                CoreExceptionHandler.SentryCoreB7Exception(Core_Exception);
            }
        }
    }
}
