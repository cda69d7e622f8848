// Stand-in for the app's backend (CoreConfig.API_URL): the server's own data, kept in one JSON
// file. Every page reads and writes it; nothing in a reply is fixed in the code.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StubServer
{
    /// <summary>
    /// Everything the backend knows. Loaded from and saved to the data file; created with
    /// starting content (ApiData_Seed) on first start.
    /// </summary>
    public class ApiData
    {
        // What the app sends as APP_HASH (CoreConfig.API_URL_Hash); any other value is refused.
        public string App_Hash { get; set; } = "YOUR_API_URL_HASH";

        public int Next_User_ID { get; set; } = 1;
        public int Next_Mobile_Device_ID { get; set; } = 1;
        public int Next_App_Error_ID { get; set; } = 1;
        public int Next_Mail_ID { get; set; } = 1;

        public List<ApiUser> User_List { get; set; } = new List<ApiUser>();
        public List<ApiMobileDevice> Mobile_Device_List { get; set; } = new List<ApiMobileDevice>();
        // Mails the backend would have sent (login reminder, new password, activation link).
        public List<ApiMail> Mail_Outbox { get; set; } = new List<ApiMail>();

        // Language (lower case two letters) -> key -> text; page translation.
        public Dictionary<string, Dictionary<string, string>> Translation_List { get; set; } = new Dictionary<string, Dictionary<string, string>>();
        // Keys the app asked for and the data had no text for ("de:Some_Key").
        public List<string> Translation_Missing_List { get; set; } = new List<string>();

        // Items with the fields of PrivaLix.viewmodel.viewmodelApp_Recommendation_List.
        public List<JObject> App_Recommendation_List { get; set; } = new List<JObject>();
        public List<ApiAppError> App_Error_List { get; set; } = new List<ApiAppError>();

        // Pay dates (kg_termine); Termine_Version rises whenever the list changes.
        public int Termine_Version { get; set; }
        public List<ApiPayDate> Pay_Date_List { get; set; } = new List<ApiPayDate>();

        public List<ApiNews> News_List { get; set; } = new List<ApiNews>();
        // Child bonus payouts, first is the newest (kg_kinderbonus_check answers the first three).
        public List<ApiMonthBonus> Month_Bonus_List { get; set; } = new List<ApiMonthBonus>();

        // Values the app reads on start (page remote_config).
        public Dictionary<string, JToken> Remote_Config { get; set; } = new Dictionary<string, JToken>();

        // In-house ads (page ads).
        public List<ApiAd> Ad_List { get; set; } = new List<ApiAd>();

        internal static readonly JsonSerializerSettings File_Settings = new JsonSerializerSettings
        {
            // Rows the app sends (child list, picture list) are kept exactly as sent.
            DateParseHandling = DateParseHandling.None,
            Formatting = Formatting.Indented,
            NullValueHandling = NullValueHandling.Include
        };

        public static ApiData Load(string Data_File)
        {
            if (!File.Exists(Data_File))
            {
                return null;
            }
            return JsonConvert.DeserializeObject<ApiData>(File.ReadAllText(Data_File), File_Settings);
        }

        /// <summary>
        /// Writes to a temporary file first, so a stopped server never leaves half a file.
        /// </summary>
        public void Save(string Data_File)
        {
            string Folder = Path.GetDirectoryName(Path.GetFullPath(Data_File));
            Directory.CreateDirectory(Folder);
            string Temp_File = Data_File + ".tmp";
            File.WriteAllText(Temp_File, JsonConvert.SerializeObject(this, File_Settings));
            File.Move(Temp_File, Data_File, true);
        }
    }

    public class ApiUser
    {
        public int User_ID { get; set; }
        public string User_Login { get; set; }
        public string User_Mail { get; set; }
        public string User_Password_Hash { get; set; }
        public string User_Password_Salt { get; set; }
        // Set by user_forgot_password: a second password that replaces the first when used.
        public string User_Password_Reset_Hash { get; set; }
        public string User_Password_Reset_Salt { get; set; }
        public bool User_Newsletter { get; set; }
        public bool User_Active { get; set; }
        public string User_Activate_Code { get; set; }
        public DateTime User_Insert_DateTime { get; set; }
        public DateTime User_Last_Login_DateTime { get; set; }
        public DateTime User_Last_Sync_DateTime { get; set; }
        // One per logged-in device (User_Login_Hash).
        public List<string> User_Login_Hash_List { get; set; } = new List<string>();
        // Synced settings (CoreUserConfig.User_App_Cache_Sync_Possible keys).
        public Dictionary<string, JToken> App_Cache_List { get; set; } = new Dictionary<string, JToken>();
        // Settings only the server sets (Login_Cache_User_Mail, Login_Cache_User_Picture_Path_Local).
        public Dictionary<string, JToken> System_App_Cache_List { get; set; } = new Dictionary<string, JToken>();
        // Synced tables by name ("Child_List"): rows as the app sent them.
        public Dictionary<string, List<JObject>> Table_List { get; set; } = new Dictionary<string, List<JObject>>();
        // Rows deleted per table: hash -> the ID the app knew it by.
        public Dictionary<string, Dictionary<string, int>> Table_Deleted_List { get; set; } = new Dictionary<string, Dictionary<string, int>>();
        public int Next_Row_ID_On_Server { get; set; } = 1;
        // Picture hashes uploaded (picture_upload/); the bytes are files beside the data file.
        public List<string> Picture_Hash_List { get; set; } = new List<string>();
    }

    public class ApiMobileDevice
    {
        public int MDID { get; set; }
        public string MDFID { get; set; }
        public int User_ID { get; set; }
        public string OS { get; set; }
        public string MDV { get; set; }
        public string MDAC { get; set; }
        public string MDNS { get; set; }
        public string CBEN { get; set; }
        public string USTATE { get; set; }
        public string L { get; set; }
        public string L_S { get; set; }
        public DateTime Insert_DateTime { get; set; }
        public DateTime Last_Sync_DateTime { get; set; }
        public DateTime Last_Alive_DateTime { get; set; }
        public int Alive_Count { get; set; }
    }

    public class ApiMail
    {
        public int Mail_ID { get; set; }
        public string Mail_To { get; set; }
        public string Mail_Subject { get; set; }
        public string Mail_Text { get; set; }
        public DateTime Mail_DateTime { get; set; }
    }

    public class ApiAppError
    {
        public int App_Error_ID { get; set; }
        public DateTime App_Error_DateTime { get; set; }
        public Dictionary<string, string> App_Error_Data { get; set; } = new Dictionary<string, string>();
    }

    /// <summary>
    /// One row of the kg_termine CSV: the header names are table_pay_date_list's.
    /// </summary>
    public class ApiPayDate
    {
        public string Pay_Date { get; set; }
        public int Child_Pay_Number { get; set; }
        public int Pay_Date_Day { get; set; }
    }

    public class ApiNews
    {
        public int News_ID { get; set; }
        public string News_Title { get; set; }
        public string News_Text { get; set; }
        public DateTime News_DateTime { get; set; }
    }

    public class ApiMonthBonus
    {
        // yyyy-MM
        public string Month { get; set; }
        public int Amount { get; set; }
    }

    public class ApiAd
    {
        // Banner, Interstitial or Textlink (which loader asks).
        public string Ads_Type { get; set; }
        // Empty: shown on every placement.
        public string Placement_ID { get; set; } = "";
        // Where a click (ads_click/) leads.
        public string Target_Url { get; set; }
        // The reply: the fields of PrivaLix.ads.VM_Banner / VM_Interstitial / VM_Textlink.
        // "{SERVER_URL}" stands for this server's address.
        public JObject Ad_Data { get; set; } = new JObject();
        public int Impression_Count { get; set; }
        public int Click_Count { get; set; }
    }
}
