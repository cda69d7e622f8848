/*
 * Handles the account actions: sign-up, login, deletion, login and password reminders, mail and
 * password changes, and logout. Every action except logout posts a form to CoreConfig.API_URL
 * through CoreAPP_API.PostJSONObjectToURL, with a "page" field that names the action. A request
 * succeeds only when the response's Status reads "1". Successful sign-up and login store the
 * returned User_ID, User_Login and User_Login_Hash in CoreRun, start a background sync and switch
 * menus and managers to the logged-in state, while deletion and logout wipe local data and reset
 * those keys. Exceptions inside each action are reported to CoreExceptionHandler and the method
 * returns false.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;

using PrivaLix.config;
using PrivaLix.debug;
using PrivaLix.interfaces;
using PrivaLix.viewmodel;
using System.Threading.Tasks;

namespace PrivaLix
{
    public class CoreUserMaster
    {


        // User_Add
        public static bool User_Add(string User_Login, string User_Password, string User_Mail, string AGB_Switch_Text, string Newsletter_Switch_Text)
        {
            // The password is Base64-encoded, and the same value fills both User_Password1 and
            // User_Password2. The agb and newsletter fields carry the switch texts as given.
            // Unlike User_Login, no pictures or database content are wiped before the new
            // account's identity is stored.
            CorePerformance.Track("UserB7 UserMaster User_Add");
            bool Return = false;
            try
            {
                Dictionary<string, string> Post_Data = new Dictionary<string, string>()
            {
                {"page", "user_add"},
                {"User_Login_New", User_Login},
                {"User_Mail_New", User_Mail},
                {"User_Password1", CoreCoding.Base64Encode(User_Password)},
                {"User_Password2", CoreCoding.Base64Encode(User_Password)},
                {"agb", AGB_Switch_Text},
                {"User_Newsletter_Add", Newsletter_Switch_Text}
            };

                Dictionary<string, object> API_Result = CoreAPP_API.PostJSONObjectToURL(CoreConfig.API_URL, Post_Data);
                // Status is compared as text, so a numeric 1 and the string "1" both count, and a
                // response without Status is a failure. The returned User_ID, login and hash are
                // read only after this check.
                if (API_Result.ContainsKey("Status") && API_Result["Status"].ToString() == "1")
                {

                    CoreRun.Save<int>("User_ID", int.Parse(API_Result["User_ID"].ToString()));
                    CoreRun.Save<string>("User_Login", API_Result["User_Login"].ToString());
                    CoreRun.Save<string>("User_Login_Hash", API_Result["User_Login_Hash"].ToString());
                    CoreUserSync.Reset_Last_DateTime();

                    // The sync runs on a thread-pool task that starts after the new identity is
                    // saved, so any read of those keys from CoreRun during the sync gets the new
                    // account. The menu and flyout updates below do not wait for it.
                    // Sync_User_Data gets true here and false after a login.
                    Task.Run(async () =>
                    {
                        // force sync please
                        CoreAPP_API.Sync_Mobile_Device();
                        DependencyService.Get<IUser_Manager>().Sync_User_Data(true);
                    });

                    DependencyService.Get<IPage_Manager>().Create_Menu();
                    CoreViewmodel.CoreMenu_Instance.User_Has_Login();
                    DependencyService.Get<IUser_Manager>().User_Has_Login();
                    DependencyService.Get<IPage_Manager>().Check_Flyout_Default_Page(false);

                    Return = true;
                }
            }
            catch (Exception Ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(Ex);
            }
            CorePerformance.Track("UserB7 UserMaster User_Add", false);
            return Return;
        }


        // User_Login
        public static bool User_Login(string User_Login, string User_Password)
        {
            // The login name is sent as typed and the password Base64-encoded under the page
            // "login".
            CorePerformance.Track("UserB7 UserMaster User_Login");
            bool Return = false;
            try
            {
                Dictionary<string, string> Post_Data = new Dictionary<string, string>()
            {
                {"page", "login"},
                {"User_Login", User_Login},
                {"User_Password", CoreCoding.Base64Encode(User_Password)}
            };

                Dictionary<string, object> API_Result = CoreAPP_API.PostJSONObjectToURL(CoreConfig.API_URL, Post_Data);

                if (API_Result.ContainsKey("Status") && API_Result["Status"].ToString() == "1")
                {

                    // On success, all pictures are deleted and the local database is reset before
                    // the returned identity is saved, so data from a previous account is gone
                    // first. The cache store is not wiped here, unlike in User_Delete and
                    // User_Logout.
                    CorePictureHelper.Delete_All_Force();
                    CoreDB.Wipe_DB_To_Factory_Setting();

                    CoreRun.Save<int>("User_ID", int.Parse(API_Result["User_ID"].ToString()));
                    CoreRun.Save<string>("User_Login", API_Result["User_Login"].ToString());
                    CoreRun.Save<string>("User_Login_Hash", API_Result["User_Login_Hash"].ToString());
                    CoreUserSync.Reset_Last_DateTime();

                    Task.Run(async () =>
                    {
                        // force sync please
                        CoreAPP_API.Sync_Mobile_Device();
                        DependencyService.Get<IUser_Manager>().Sync_User_Data(false);
                    });

                    DependencyService.Get<IPage_Manager>().Create_Menu();
                    CoreViewmodel.CoreMenu_Instance.User_Has_Login();
                    DependencyService.Get<IUser_Manager>().User_Has_Login();
                    DependencyService.Get<IPage_Manager>().Check_Flyout_Default_Page(false);

                    Return = true;
                }
            }
            catch (Exception Ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(Ex);
            }
            CorePerformance.Track("UserB7 UserMaster User_Login", false);
            return Return;
        }

        // User_Delete
        public static bool User_Delete()
        {
            // The form carries only the page user_delete. After Status "1", the method wipes
            // pictures, database and cache, resets User_ID to 0 and the login and hash to empty
            // strings, and switches menus and managers to the logged-out state, the same steps as
            // User_Logout.
            CorePerformance.Track("UserB7 UserMaster User_Delete");
            bool Return = false;
            try
            {
                Dictionary<string, string> Post_Data = new Dictionary<string, string>()
            {
                {"page", "user_delete"}
            };

                Dictionary<string, object> API_Result = CoreAPP_API.PostJSONObjectToURL(CoreConfig.API_URL, Post_Data);
                if (API_Result.ContainsKey("Status") && API_Result["Status"].ToString() == "1")
                {

                    CorePictureHelper.Delete_All_Force();
                    CoreDB.Wipe_DB_To_Factory_Setting();
                    CoreRun.Wipe_Cache_To_Factory_Setting();

                    CoreRun.Save<int>("User_ID", 0);
                    CoreRun.Save<string>("User_Login", "");
                    CoreRun.Save<string>("User_Login_Hash", "");
                    CoreUserSync.Reset_Last_DateTime();

                    DependencyService.Get<IPage_Manager>().Create_Menu();
                    CoreViewmodel.CoreMenu_Instance.User_Has_Logout();
                    DependencyService.Get<IUser_Manager>().User_Has_Logout();
                    DependencyService.Get<IList_Data_Manager>().Content_Updated(CoreUserConfig.Table_List_Sync_Possible, false);

                    Return = true;
                }
            }
            catch (Exception Ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(Ex);
            }
            CorePerformance.Track("UserB7 UserMaster User_Delete", false);
            return Return;
        }

        // User_Forget
        public static bool User_Forget(string Forgot_Area, string User_Login, string User_Mail)
        {
            // Forgot_Area picks the page: "user_login" gives user_forgot_login and "password"
            // gives user_forgot_password. Any other value, null included, gives
            // user_forgot_activate. Login and mail are sent in every case, even when empty, and no
            // local state changes; only Status decides the result.
            CorePerformance.Track("UserB7 UserMaster User_Forget");
            bool Return = false;
            try
            {
                Dictionary<string, string> Post_Data = new Dictionary<string, string>();

                if (Forgot_Area == "user_login")
                {
                    Post_Data["page"] = "user_forgot_login";
                }
                else if (Forgot_Area == "password")
                {
                    Post_Data["page"] = "user_forgot_password";
                }
                else
                {
                    Post_Data["page"] = "user_forgot_activate";
                }

                Post_Data["User_Login"] = User_Login;
                Post_Data["User_Mail"] = User_Mail;

                Dictionary<string, object> API_Result = CoreAPP_API.PostJSONObjectToURL(CoreConfig.API_URL, Post_Data);
                if (API_Result.ContainsKey("Status") && API_Result["Status"].ToString() == "1")
                {
                    Return = true;
                }
            }
            catch (Exception Ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(Ex);
            }
            CorePerformance.Track("UserB7 UserMaster User_Forget", false);
            return Return;
        }

        // User_Self_Edit
        public static bool User_Self_Edit_Do(string User_Mail)
        {
            // Only the new mail is sent under user_data_edit. Nothing is updated locally on
            // success, and the caller gets just the boolean.
            CorePerformance.Track("UserB7 UserMaster User_Self_Edit_Do");
            bool Return = false;
            try
            {
                Dictionary<string, string> Post_Data = new Dictionary<string, string>()
            {
                {"page", "user_data_edit"},
                {"User_Mail", User_Mail}
            };

                Dictionary<string, object> API_Result = CoreAPP_API.PostJSONObjectToURL(CoreConfig.API_URL, Post_Data);
                if (API_Result.ContainsKey("Status") && API_Result["Status"].ToString() == "1")
                {
                    Return = true;
                }
            }
            catch (Exception Ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(Ex);
            }
            CorePerformance.Track("UserB7 UserMaster User_Self_Edit_Do", false);
            return Return;
        }

        // User_Self_Password_Edit
        public static bool User_Self_Password_Edit_Do(string User_PasswortOld, string User_Passwort1, string User_Passwort2)
        {
            // The old password and both new entries are each Base64-encoded and sent as given. No
            // local state changes, and the result depends only on Status.
            CorePerformance.Track("UserB7 UserMaster User_Self_Password_Edit_Do");
            bool Return = false;
            try
            {
                Dictionary<string, string> Post_Data = new Dictionary<string, string>()
            {
                {"page", "user_password_edit"},
                {"User_PasswordOld", CoreCoding.Base64Encode(User_PasswortOld)},
                {"User_Password1", CoreCoding.Base64Encode(User_Passwort1)},
                {"User_Password2", CoreCoding.Base64Encode(User_Passwort2)}
            };

                Dictionary<string, object> API_Result = CoreAPP_API.PostJSONObjectToURL(CoreConfig.API_URL, Post_Data);
                if (API_Result.ContainsKey("Status") && API_Result["Status"].ToString() == "1")
                {
                    Return = true;
                }
            }
            catch (Exception Ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(Ex);
            }
            CorePerformance.Track("UserB7 UserMaster User_Self_Password_Edit_Do", false);
            return Return;
        }

        // User_Logout
        public static bool User_Logout()
        {
            // Logout sends no API request and does nothing unless CoreRun holds a User_ID above 0.
            // In that case it performs the same wipe and reset as User_Delete and returns true.
            // With a User_ID of 0 it returns false.
            CorePerformance.Track("UserB7 UserMaster User_Logout");
            bool Return = false;
            try
            {
                if (CoreRun.Get<int>("User_ID") > 0)
                {

                    CorePictureHelper.Delete_All_Force();
                    CoreDB.Wipe_DB_To_Factory_Setting();
                    CoreRun.Wipe_Cache_To_Factory_Setting();

                    CoreRun.Save<int>("User_ID", 0);
                    CoreRun.Save<string>("User_Login", "");
                    CoreRun.Save<string>("User_Login_Hash", "");
                    CoreUserSync.Reset_Last_DateTime();

                    DependencyService.Get<IPage_Manager>().Create_Menu();
                    CoreViewmodel.CoreMenu_Instance.User_Has_Logout();
                    DependencyService.Get<IUser_Manager>().User_Has_Logout();
                    DependencyService.Get<IList_Data_Manager>().Content_Updated(CoreUserConfig.Table_List_Sync_Possible, false);

                    Return = true;
                }
            }
            catch (Exception Ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(Ex);
            }
            CorePerformance.Track("UserB7 UserMaster User_Logout", false);
            return Return;
        }

    }

}
