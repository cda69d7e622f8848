// Stand-in for the app's backend (CoreConfig.API_URL): the device, content and ads pages —
// mobile_device / mobile_device_alive (PrivaLix.CoreAPP_API), translation (helper/Translator),
// app_recommendation (page/pageApp_Recommendations), app_error_list/ (debug/CoreExceptionHandler),
// kg_termine_version / kg_termine (002 ic_class/classSystem), kg_news (Pagemodel_News),
// kg_kinderbonus_check (App.Month_Bonus_Sync_DB), remote_config (CoreRun.Read_Remote_Config) and
// ads (the in-house ads loader: the fields of ads/VM_Banner, VM_Interstitial, VM_Textlink).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace StubServer
{
    public partial class ApiServer
    {
        JObject Page_Mobile_Device(ApiRequest Request)
        {
            int.TryParse(Request.Get("MDID"), out int MDID);
            string MDFID = Request.Get("MDFID") ?? "";
            ApiMobileDevice Device = MDID > 0 ? Data.Mobile_Device_List.FirstOrDefault(d => d.MDID == MDID) : null;
            if (Device == null && MDFID != "")
            {
                Device = Data.Mobile_Device_List.FirstOrDefault(d => d.MDFID == MDFID);
            }
            if (Device == null)
            {
                Device = new ApiMobileDevice { MDID = Data.Next_Mobile_Device_ID++, Insert_DateTime = DateTime.UtcNow };
                Data.Mobile_Device_List.Add(Device);
            }
            Device.MDFID = MDFID;
            Device.MDAC = Request.Get("MDAC");
            Device.MDV = Request.Get("MDV");
            Device.OS = Request.Get("OS");
            Device.CBEN = Request.Get("CBEN");
            Device.USTATE = Request.Get("USTATE");
            Device.L = Request.Get("L");
            Device.L_S = Request.Get("L_S");
            Device.User_ID = Logged_In_User(Request)?.User_ID ?? 0;
            Device.Last_Sync_DateTime = DateTime.UtcNow;

            JObject Answer = Ok();
            Answer["MDID"] = Device.MDID;
            return Answer;
        }

        JObject Page_Mobile_Device_Alive(ApiRequest Request)
        {
            int.TryParse(Request.Get("MDID"), out int MDID);
            ApiMobileDevice Device = Data.Mobile_Device_List.FirstOrDefault(d => d.MDID == MDID);
            if (Device == null)
            {
                return Fail("Mobile_Device_Unknown");
            }
            Device.MDFID = Request.Get("MDFID") ?? Device.MDFID;
            Device.MDNS = Request.Get("MDNS");
            Device.MDAC = Request.Get("MDAC");
            Device.MDV = Request.Get("MDV");
            Device.OS = Request.Get("OS");
            // Left out by the app when empty: keep what is known.
            Device.CBEN = Request.Get("CBEN") ?? Device.CBEN;
            Device.USTATE = Request.Get("USTATE") ?? Device.USTATE;
            Device.Last_Alive_DateTime = DateTime.UtcNow;
            Device.Alive_Count++;

            JObject Answer = Ok();
            Answer["MDID"] = Device.MDID;
            return Answer;
        }

        /// <summary>
        /// The text for Search_String in the selected language (L_S, else L), else in English;
        /// Status 0 (no Return_String) when the data has none, and the key is noted as missing.
        /// </summary>
        JObject Page_Translation(ApiRequest Request)
        {
            string Key = Request.Get("Search_String") ?? "";
            string Language = (Request.Get("L_S") ?? Request.Get("L") ?? "en").ToLowerInvariant();
            foreach (string Try_Language in new[] { Language, "en" }.Distinct())
            {
                if (Data.Translation_List.TryGetValue(Try_Language, out Dictionary<string, string> Texts)
                    && Texts.TryGetValue(Key, out string Text))
                {
                    JObject Answer = Ok();
                    Answer["Return_String"] = Text;
                    return Answer;
                }
            }
            string Missing = Language + ":" + Key;
            if (Key != "" && !Data.Translation_Missing_List.Contains(Missing))
            {
                Data.Translation_Missing_List.Add(Missing);
            }
            return Fail("Translation_Missing");
        }

        JObject Page_App_Recommendation(ApiRequest Request)
        {
            JObject Answer = Ok();
            Answer["Recommendation_List"] = new JArray(Data.App_Recommendation_List);
            return Answer;
        }

        JObject Page_App_Error_List(ApiRequest Request)
        {
            var Error = new ApiAppError { App_Error_ID = Data.Next_App_Error_ID++, App_Error_DateTime = DateTime.UtcNow };
            foreach (KeyValuePair<string, string> Field in Request.Form)
            {
                if (Field.Key != "APP_HASH" && Field.Key != "User_Login_Hash")
                {
                    Error.App_Error_Data[Field.Key] = Field.Value;
                }
            }
            if (string.IsNullOrWhiteSpace(Request.Get("App_Error_Text")))
            {
                return Fail("App_Error_Text_Empty");
            }
            Data.App_Error_List.Add(Error);
            JObject Answer = Ok();
            Answer["App_Error_ID"] = Error.App_Error_ID;
            return Answer;
        }

        JObject Page_KG_Termine_Version(ApiRequest Request)
        {
            JObject Answer = Ok();
            Answer["Termine_Version"] = Data.Termine_Version;
            return Answer;
        }

        /// <summary>
        /// The pay dates of this year and next as `|`-separated CSV with a header row of
        /// table_pay_date_list's names (CsvHelper reads it in classSystem.Calendar_List_Create_New).
        /// </summary>
        string Page_KG_Termine(ApiRequest Request)
        {
            int Year = DateTime.UtcNow.Year;
            var Years = new HashSet<string> { Year.ToString(CultureInfo.InvariantCulture), (Year + 1).ToString(CultureInfo.InvariantCulture) };
            var Csv = new StringBuilder("Pay_Date|Child_Pay_Number|Pay_Date_Day\n");
            foreach (ApiPayDate Pay_Date in Data.Pay_Date_List
                .Where(p => p.Pay_Date != null && p.Pay_Date.Length >= 4 && Years.Contains(p.Pay_Date.Substring(0, 4)))
                .OrderBy(p => p.Pay_Date, StringComparer.Ordinal).ThenBy(p => p.Child_Pay_Number))
            {
                Csv.Append(Pay_Date.Pay_Date).Append('|')
                   .Append(Pay_Date.Child_Pay_Number.ToString(CultureInfo.InvariantCulture)).Append('|')
                   .Append(Pay_Date.Pay_Date_Day.ToString(CultureInfo.InvariantCulture)).Append('\n');
            }
            return Csv.ToString();
        }

        JObject Page_KG_News(ApiRequest Request)
        {
            JObject Answer = Ok();
            Answer["News_List"] = JArray.FromObject(Data.News_List.OrderByDescending(n => n.News_DateTime).ToList());
            return Answer;
        }

        /// <summary>
        /// Month_Bonus_1..3 with their amounts: the first three of the bonus list.
        /// </summary>
        JObject Page_KG_Kinderbonus_Check(ApiRequest Request)
        {
            if (Data.Month_Bonus_List.Count < 3)
            {
                return Fail("Month_Bonus_List_Incomplete");
            }
            JObject Answer = Ok();
            for (int i = 0; i < 3; i++)
            {
                Answer["Month_Bonus_" + (i + 1)] = Data.Month_Bonus_List[i].Month;
                Answer["Month_Bonus_" + (i + 1) + "_Amount"] = Data.Month_Bonus_List[i].Amount;
            }
            return Answer;
        }

        JObject Page_Remote_Config(ApiRequest Request)
        {
            JObject Answer = Ok();
            var Config = new JObject();
            foreach (KeyValuePair<string, JToken> Value in Data.Remote_Config)
            {
                Config[Value.Key] = Value.Value;
            }
            Answer["Remote_Config"] = Config;
            return Answer;
        }

        /// <summary>
        /// One in-house ad of Ads_Type (Banner, Interstitial, Textlink) for Placement_ID: the one
        /// shown least so far, so the ads take turns; Ads_ID above 0 asks for that ad (its number
        /// in Ad_List, from 1) if it is of that type. Its fields stand at the top of the reply.
        /// </summary>
        JObject Page_Ads(ApiRequest Request)
        {
            string Ads_Type = Request.Get("Ads_Type") ?? "";
            string Placement_ID = Request.Get("Placement_ID") ?? "";
            int.TryParse(Request.Get("Ads_ID"), out int Ads_ID);
            ApiAd Ad = Data.Ad_List
                .Where((a, Index) => string.Equals(a.Ads_Type, Ads_Type, StringComparison.OrdinalIgnoreCase)
                            && (Ads_ID > 0 ? Index + 1 == Ads_ID : string.IsNullOrEmpty(a.Placement_ID) || a.Placement_ID == Placement_ID))
                .OrderBy(a => a.Impression_Count)
                .FirstOrDefault();
            if (Ad == null)
            {
                return Fail("No_Ads");
            }
            Ad.Impression_Count++;
            JObject Answer = Ok();
            Answer["Ads_Type"] = Ad.Ads_Type;
            foreach (JProperty Field in Ad.Ad_Data.Properties())
            {
                Answer[Field.Name] = Field.Value;
            }
            return Answer;
        }

        /// <summary>An ad's Click_Url (GET ads_click/?Hash=..&amp;SubCode=..): counts and redirects.</summary>
        ApiReply Page_Ads_Click(ApiRequest Request, out string Status_Text)
        {
            string Hash = Request.Get("Hash");
            ApiAd Ad = Data.Ad_List.FirstOrDefault(a => Hash != null && (string)a.Ad_Data["Hash"] == Hash);
            if (Ad == null)
            {
                Status_Text = "ad unknown";
                return ApiReply.Text("<html><body>Unknown ad.</body></html>", "text/html; charset=utf-8", 404);
            }
            Ad.Click_Count++;
            Save_Data();
            Status_Text = "click " + Hash;
            if (string.IsNullOrEmpty(Ad.Target_Url))
            {
                return ApiReply.Text("<html><body>Ad " + Hash + "</body></html>", "text/html; charset=utf-8");
            }
            return new ApiReply { Code = 302, Content_Type = "text/plain", Location = Ad.Target_Url };
        }
    }
}
