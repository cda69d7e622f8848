// Stand-in for the app's backend (CoreConfig.API_URL): the user pages that PrivaLix.CoreUserMaster
// and Pagemodel_User_Self_Edit post (user_add, login, user_forgot_*, user_data_edit,
// user_password_edit, user_delete). Passwords arrive Base64 encoded (CoreCoding.Base64Encode).
// A refusal's Reason is one of the app's own message keys (Error_..., PrivaLix LangResources), which the app shows.
using System;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace StubServer
{
    public partial class ApiServer
    {
        static readonly Regex Mail_Pattern = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        /// <summary>
        /// Pages for a logged-in user: User_Login_ID and User_Login_Hash must name a user and
        /// one of its logins.
        /// </summary>
        JObject With_User(ApiRequest Request, Func<ApiRequest, ApiUser, JObject> User_Page)
        {
            ApiUser User = Logged_In_User(Request);
            if (User == null)
            {
                return Fail("Error_User_Is_Not_Logged_In");
            }
            return User_Page(Request, User);
        }

        ApiUser Logged_In_User(ApiRequest Request)
        {
            if (!int.TryParse(Request.Get("User_Login_ID"), out int User_ID) || User_ID <= 0)
            {
                return null;
            }
            string Login_Hash = Request.Get("User_Login_Hash");
            ApiUser User = Data.User_List.FirstOrDefault(u => u.User_ID == User_ID);
            if (User == null || string.IsNullOrEmpty(Login_Hash) || !User.User_Login_Hash_List.Contains(Login_Hash))
            {
                return null;
            }
            return User;
        }

        JObject Page_User_Add(ApiRequest Request)
        {
            string Login = (Request.Get("User_Login_New") ?? "").Trim();
            string Mail = (Request.Get("User_Mail_New") ?? "").Trim();
            string Password1 = Decode_Password(Request.Get("User_Password1"));
            string Password2 = Decode_Password(Request.Get("User_Password2"));

            if (Login == "")
            {
                return Fail("Error_User_Login_Missing");
            }
            if (Find_User_By_Login(Login) != null)
            {
                return Fail("Error_User_Login_Used");
            }
            if (!Mail_Pattern.IsMatch(Mail))
            {
                return Fail(Mail == "" ? "Error_User_Mail_Missing" : "Error_User_Mail_Wrong_Format");
            }
            if (Find_User_By_Mail(Mail) != null)
            {
                return Fail("Error_User_Mail_Used");
            }
            if (Password1 == "")
            {
                return Fail("Error_User_Password_Missing");
            }
            if (Password1 != Password2)
            {
                return Fail("Error_User_Password_Not_The_Same");
            }
            if (Request.Get("agb") != "1")
            {
                return Fail("Error_Conditions_No_Accepted");
            }

            var User = new ApiUser
            {
                User_ID = Data.Next_User_ID++,
                User_Login = Login,
                User_Mail = Mail,
                User_Newsletter = Request.Get("User_Newsletter_Add") == "1",
                User_Active = false,
                User_Activate_Code = New_Code(16),
                User_Insert_DateTime = DateTime.UtcNow,
                User_Last_Login_DateTime = DateTime.UtcNow
            };
            Set_Password(User, Password1);
            User.System_App_Cache_List["Login_Cache_User_Mail"] = Mail;
            Data.User_List.Add(User);
            Send_Activation_Mail(User);

            return Login_Answer(User);
        }

        JObject Page_Login(ApiRequest Request)
        {
            string Login = (Request.Get("User_Login") ?? "").Trim();
            string Password = Decode_Password(Request.Get("User_Password"));
            if (Login == "")
            {
                return Fail("Error_User_Login_Missing");
            }
            if (Password == "")
            {
                return Fail("Error_User_Password_Missing");
            }
            ApiUser User = Find_User_By_Login(Login) ?? Find_User_By_Mail(Login);
            if (User == null)
            {
                return Fail("Error_User_Login_Password_Combination_Unknown");
            }
            if (!Password_Matches(Password, User.User_Password_Hash, User.User_Password_Salt))
            {
                // The password from user_forgot_password becomes the password once it is used.
                if (User.User_Password_Reset_Hash == null || !Password_Matches(Password, User.User_Password_Reset_Hash, User.User_Password_Reset_Salt))
                {
                    return Fail("Error_User_Login_Password_Combination_Unknown");
                }
                Set_Password(User, Password);
            }
            User.User_Last_Login_DateTime = DateTime.UtcNow;
            return Login_Answer(User);
        }

        /// <summary>
        /// Each login gets its own hash, so logging in on a second device keeps the first one.
        /// </summary>
        JObject Login_Answer(ApiUser User)
        {
            string Login_Hash = New_Code(32);
            User.User_Login_Hash_List.Add(Login_Hash);
            while (User.User_Login_Hash_List.Count > 20)
            {
                User.User_Login_Hash_List.RemoveAt(0);
            }
            JObject Answer = Ok();
            Answer["User_ID"] = User.User_ID;
            Answer["User_Login"] = User.User_Login;
            Answer["User_Login_Hash"] = Login_Hash;
            Answer["User_Mail"] = User.User_Mail;
            return Answer;
        }

        JObject Page_User_Forgot_Login(ApiRequest Request)
        {
            ApiUser User = Find_User_By_Mail((Request.Get("User_Mail") ?? "").Trim());
            if (User == null)
            {
                return Fail("Error_User_Login_Unknown");
            }
            Send_Mail(User.User_Mail, "Your login", "Your login name is: " + User.User_Login);
            return Ok();
        }

        JObject Page_User_Forgot_Password(ApiRequest Request)
        {
            ApiUser User = Find_User_For_Forgot(Request);
            if (User == null)
            {
                return Fail("Error_User_Login_Unknown");
            }
            // The old password keeps working until the new one is used.
            string New_Password = New_Code(10);
            User.User_Password_Reset_Salt = New_Code(16);
            User.User_Password_Reset_Hash = Password_Hash(New_Password, User.User_Password_Reset_Salt);
            Send_Mail(User.User_Mail, "Your new password", "Log in as " + User.User_Login + " with the password: " + New_Password);
            return Ok();
        }

        JObject Page_User_Forgot_Activate(ApiRequest Request)
        {
            ApiUser User = Find_User_For_Forgot(Request);
            if (User == null)
            {
                return Fail("Error_User_Login_Unknown");
            }
            if (User.User_Active)
            {
                return Fail("Error_User_Is_Active");
            }
            Send_Activation_Mail(User);
            return Ok();
        }

        /// <summary>The link of the activation mail (GET user_activate/?User_ID=..&amp;Code=..).</summary>
        ApiReply Page_User_Activate(ApiRequest Request, out string Status_Text)
        {
            int.TryParse(Request.Get("User_ID"), out int User_ID);
            ApiUser User = Data.User_List.FirstOrDefault(u => u.User_ID == User_ID);
            if (User == null || string.IsNullOrEmpty(Request.Get("Code")) || Request.Get("Code") != User.User_Activate_Code)
            {
                Status_Text = "activation refused";
                return ApiReply.Text("<html><body>Activation link not valid.</body></html>", "text/html; charset=utf-8", 404);
            }
            User.User_Active = true;
            Save_Data();
            Status_Text = "activated";
            return ApiReply.Text("<html><body>Account " + WebUtility.HtmlEncode(User.User_Login) + " activated.</body></html>", "text/html; charset=utf-8");
        }

        JObject Page_User_Data_Edit(ApiRequest Request, ApiUser User)
        {
            string Mail = (Request.Get("User_Mail") ?? "").Trim();
            if (!Mail_Pattern.IsMatch(Mail))
            {
                return Fail(Mail == "" ? "Error_User_Mail_Missing" : "Error_User_Mail_Wrong_Format");
            }
            ApiUser Mail_Owner = Find_User_By_Mail(Mail);
            if (Mail_Owner != null && Mail_Owner != User)
            {
                return Fail("Error_User_Mail_Used");
            }
            User.User_Mail = Mail;
            User.System_App_Cache_List["Login_Cache_User_Mail"] = Mail;
            string Picture_Path = Request.Get("User_Picture_Path_Local");
            if (Picture_Path != null)
            {
                User.System_App_Cache_List["Login_Cache_User_Picture_Path_Local"] = Picture_Path;
            }
            JObject Answer = Ok();
            Answer["User_Mail"] = User.User_Mail;
            return Answer;
        }

        JObject Page_User_Password_Edit(ApiRequest Request, ApiUser User)
        {
            string Password_Old = Decode_Password(Request.Get("User_PasswordOld"));
            string Password1 = Decode_Password(Request.Get("User_Password1"));
            string Password2 = Decode_Password(Request.Get("User_Password2"));
            if (!Password_Matches(Password_Old, User.User_Password_Hash, User.User_Password_Salt))
            {
                return Fail("Error_User_Login_Password_Combination_Unknown");
            }
            if (Password1 == "")
            {
                return Fail("Error_User_Password_Missing");
            }
            if (Password1 != Password2)
            {
                return Fail("Error_User_Password_Not_The_Same");
            }
            Set_Password(User, Password1);
            return Ok();
        }

        JObject Page_User_Delete(ApiRequest Request, ApiUser User)
        {
            foreach (string Picture_Hash in User.Picture_Hash_List)
            {
                Delete_Picture_File(User, Picture_Hash);
            }
            foreach (ApiMobileDevice Device in Data.Mobile_Device_List.Where(d => d.User_ID == User.User_ID))
            {
                Device.User_ID = 0;
            }
            Data.User_List.Remove(User);
            return Ok();
        }

        ApiUser Find_User_By_Login(string Login)
        {
            if (string.IsNullOrWhiteSpace(Login))
            {
                return null;
            }
            return Data.User_List.FirstOrDefault(u => string.Equals(u.User_Login, Login, StringComparison.OrdinalIgnoreCase));
        }

        ApiUser Find_User_By_Mail(string Mail)
        {
            if (string.IsNullOrWhiteSpace(Mail))
            {
                return null;
            }
            return Data.User_List.FirstOrDefault(u => string.Equals(u.User_Mail, Mail, StringComparison.OrdinalIgnoreCase));
        }

        // The forgot form sends both entries; either one that names the user will do.
        ApiUser Find_User_For_Forgot(ApiRequest Request)
        {
            return Find_User_By_Login((Request.Get("User_Login") ?? "").Trim())
                ?? Find_User_By_Mail((Request.Get("User_Mail") ?? "").Trim());
        }

        void Send_Activation_Mail(ApiUser User)
        {
            Send_Mail(User.User_Mail, "Activate your account",
                "Open this link to activate " + User.User_Login + ": {SERVER_URL}user_activate/?User_ID=" + User.User_ID + "&Code=" + User.User_Activate_Code);
        }

        void Send_Mail(string To, string Subject, string Text)
        {
            var Mail = new ApiMail
            {
                Mail_ID = Data.Next_Mail_ID++,
                Mail_To = To,
                Mail_Subject = Subject,
                Mail_Text = Text.Replace("{SERVER_URL}", Url),
                Mail_DateTime = DateTime.UtcNow
            };
            Data.Mail_Outbox.Add(Mail);
            Log?.Invoke("mail to " + Mail.Mail_To + ": " + Mail.Mail_Subject + " - " + Mail.Mail_Text);
        }

        static string Decode_Password(string Base64)
        {
            if (string.IsNullOrEmpty(Base64))
            {
                return "";
            }
            try
            {
                return Encoding.UTF8.GetString(Convert.FromBase64String(Base64));
            }
            catch (FormatException)
            {
                return Base64;
            }
        }

        static void Set_Password(ApiUser User, string Password)
        {
            User.User_Password_Salt = New_Code(16);
            User.User_Password_Hash = Password_Hash(Password, User.User_Password_Salt);
            User.User_Password_Reset_Hash = null;
            User.User_Password_Reset_Salt = null;
        }

        static string Password_Hash(string Password, string Salt)
        {
            byte[] Hash = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(Password), Encoding.UTF8.GetBytes(Salt), 10000, HashAlgorithmName.SHA256, 32);
            return Convert.ToBase64String(Hash);
        }

        static bool Password_Matches(string Password, string Hash, string Salt)
        {
            if (string.IsNullOrEmpty(Password) || Hash == null || Salt == null)
            {
                return false;
            }
            return CryptographicOperations.FixedTimeEquals(Convert.FromBase64String(Password_Hash(Password, Salt)), Convert.FromBase64String(Hash));
        }

        static string New_Code(int Length)
        {
            const string Letters = "abcdefghijkmnopqrstuvwxyzABCDEFGHJKLMNPQRSTUVWXYZ23456789";
            var Code = new StringBuilder(Length);
            for (int i = 0; i < Length; i++)
            {
                Code.Append(Letters[RandomNumberGenerator.GetInt32(Letters.Length)]);
            }
            return Code.ToString();
        }
    }
}
