// Stand-in for the app's backend (CoreConfig.API_URL): the user's data sync (page user_sync, which
// PrivaLix.CoreUserSync.Start_To_Sync posts for 002's classUser_Manager) and the pictures
// (picture_upload/, picture_get/).
//
// user_sync takes
//   <Table>_From_DB  a JSON list of table rows, e.g. Child_List_From_DB (table_child_list rows),
//                    Picture_List_From_DB (table_picture_list rows); a row is known by its
//                    <Stem>_Hash_For_Server, and <Stem>_Status_For_Server "Delete" removes it;
//   App_Cache_List   a JSON object of changed settings (CoreUserConfig.User_App_Cache_Sync_Possible).
// and answers Status 1 with
//   <Table>_Delete_ID_Return  the <Stem>_ID of rows the device must delete (deleted now or
//                             earlier, on any device);
//   <Table>_From_DB_Return    every active row the user has, with <Stem>_ID_On_Server and
//                             <Stem>_Last_Server_Sync_DateTime set by the server;
//   App_Cache_List_Return     the user's stored settings and the server's own
//                             (Login_Cache_User_Mail, Login_Cache_User_Picture_Path_Local).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StubServer
{
    public partial class ApiServer
    {
        const string Table_Field_End = "_From_DB";
        static readonly Regex Hash_Pattern = new Regex("^[A-Za-z0-9_-]{1,100}$");

        JObject Page_User_Sync(ApiRequest Request, ApiUser User)
        {
            string Sync_DateTime = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ");

            foreach (KeyValuePair<string, string> Field in Request.Form)
            {
                if (!Field.Key.EndsWith(Table_Field_End, StringComparison.Ordinal) || Field.Key.Length == Table_Field_End.Length)
                {
                    continue;
                }
                string Table = Field.Key.Substring(0, Field.Key.Length - Table_Field_End.Length);
                JArray Rows;
                try
                {
                    Rows = JsonConvert.DeserializeObject<JArray>(Field.Value, ApiData.File_Settings);
                }
                catch (JsonException)
                {
                    return Fail("Table_List_Invalid " + Field.Key);
                }
                if (Rows == null)
                {
                    continue;
                }
                Sync_Table(User, Table, Rows.OfType<JObject>(), Sync_DateTime);
            }

            string App_Cache_Text = Request.Get("App_Cache_List");
            if (!string.IsNullOrEmpty(App_Cache_Text))
            {
                JObject App_Cache;
                try
                {
                    App_Cache = JsonConvert.DeserializeObject<JObject>(App_Cache_Text, ApiData.File_Settings);
                }
                catch (JsonException)
                {
                    return Fail("App_Cache_List_Invalid");
                }
                foreach (JProperty Setting in App_Cache?.Properties() ?? Enumerable.Empty<JProperty>())
                {
                    User.App_Cache_List[Setting.Name] = Setting.Value;
                }
            }
            User.User_Last_Sync_DateTime = DateTime.UtcNow;

            JObject Answer = Ok();
            foreach (string Table in User.Table_List.Keys.Union(User.Table_Deleted_List.Keys).ToList())
            {
                if (User.Table_Deleted_List.TryGetValue(Table, out Dictionary<string, int> Deleted) && Deleted.Count > 0)
                {
                    Answer[Table + "_Delete_ID_Return"] = new JArray(Deleted.Values.Distinct());
                }
                if (User.Table_List.TryGetValue(Table, out List<JObject> Stored) && Stored.Count > 0)
                {
                    Answer[Table + "_From_DB_Return"] = new JArray(Stored);
                }
            }
            var App_Cache_Return = new JObject();
            foreach (KeyValuePair<string, JToken> Setting in User.App_Cache_List.Concat(User.System_App_Cache_List))
            {
                App_Cache_Return[Setting.Key] = Setting.Value;
            }
            Answer["App_Cache_List_Return"] = App_Cache_Return;
            Answer["Sync_DateTime"] = Sync_DateTime;
            return Answer;
        }

        /// <summary>
        /// Stores the rows one device sent; a deleted row is kept by its hash in Table_Deleted_List.
        /// </summary>
        void Sync_Table(ApiUser User, string Table, IEnumerable<JObject> Rows, string Sync_DateTime)
        {
            if (!User.Table_List.TryGetValue(Table, out List<JObject> Stored))
            {
                Stored = User.Table_List[Table] = new List<JObject>();
            }
            if (!User.Table_Deleted_List.TryGetValue(Table, out Dictionary<string, int> Deleted))
            {
                Deleted = User.Table_Deleted_List[Table] = new Dictionary<string, int>();
            }
            foreach (JObject Row in Rows)
            {
                JProperty Hash_Field = Row.Properties().FirstOrDefault(p => p.Name.EndsWith("_Hash_For_Server", StringComparison.Ordinal));
                string Hash = Hash_Field?.Value.Type == JTokenType.String ? (string)Hash_Field.Value : null;
                if (string.IsNullOrEmpty(Hash))
                {
                    // A row without its hash can't be matched on a later sync.
                    continue;
                }
                string Stem = Hash_Field.Name.Substring(0, Hash_Field.Name.Length - "_Hash_For_Server".Length);
                int Row_ID = Row[Stem + "_ID"]?.Type == JTokenType.Integer ? (int)Row[Stem + "_ID"] : 0;
                JObject Known = Stored.FirstOrDefault(r => (string)r[Hash_Field.Name] == Hash);

                if ((string)Row[Stem + "_Status_For_Server"] == "Delete" || Deleted.ContainsKey(Hash))
                {
                    if (Known != null)
                    {
                        Stored.Remove(Known);
                    }
                    if (!Deleted.ContainsKey(Hash))
                    {
                        Deleted[Hash] = Row_ID;
                    }
                    continue;
                }

                // A row's fields replace the stored ones; fields it leaves out keep their value.
                var Saved = Known != null ? (JObject)Known.DeepClone() : new JObject();
                Saved.Merge(Row, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace, MergeNullValueHandling = MergeNullValueHandling.Merge });
                // Tables that have <Stem>_ID_On_Server get the server's own number for the row.
                if (Saved.ContainsKey(Stem + "_ID_On_Server"))
                {
                    int ID_On_Server = Known?[Stem + "_ID_On_Server"]?.Type == JTokenType.Integer ? (int)Known[Stem + "_ID_On_Server"] : 0;
                    Saved[Stem + "_ID_On_Server"] = ID_On_Server > 0 ? ID_On_Server : User.Next_Row_ID_On_Server++;
                }
                Saved[Stem + "_Last_Server_Sync_DateTime"] = Sync_DateTime;
                if (Known != null)
                {
                    Stored[Stored.IndexOf(Known)] = Saved;
                }
                else
                {
                    Stored.Add(Saved);
                }
            }
        }

        JObject Page_Picture_Upload(ApiRequest Request, ApiUser User)
        {
            string Hash = Request.Get("Picture_Hash_For_Server") ?? "";
            if (!Hash_Pattern.IsMatch(Hash))
            {
                return Fail("Picture_Hash_Invalid");
            }
            byte[] Picture;
            try
            {
                Picture = Convert.FromBase64String(Request.Get("Picture_Path_Local_Base64") ?? "");
            }
            catch (FormatException)
            {
                return Fail("Picture_Invalid");
            }
            if (Picture.Length == 0)
            {
                return Fail("Picture_Empty");
            }
            string File_Path = Picture_File(User, Hash);
            Directory.CreateDirectory(Path.GetDirectoryName(File_Path));
            File.WriteAllBytes(File_Path, Picture);
            if (!User.Picture_Hash_List.Contains(Hash))
            {
                User.Picture_Hash_List.Add(Hash);
            }
            JObject Answer = Ok();
            Answer["Picture_Hash_For_Server"] = Hash;
            return Answer;
        }

        JObject Page_Picture_Get(ApiRequest Request, ApiUser User)
        {
            string Hash = Request.Get("Picture_Hash_For_Server") ?? "";
            if (!Hash_Pattern.IsMatch(Hash) || !User.Picture_Hash_List.Contains(Hash) || !File.Exists(Picture_File(User, Hash)))
            {
                return Fail("Picture_Not_Found");
            }
            JObject Answer = Ok();
            Answer["Picture_Hash_For_Server"] = Hash;
            Answer["Picture_Bas64"] = Convert.ToBase64String(File.ReadAllBytes(Picture_File(User, Hash)));
            return Answer;
        }

        // Pictures live beside the data file: <data>_pictures/<User_ID>_<hash>.bin
        string Picture_File(ApiUser User, string Hash)
        {
            string Folder = Path.Combine(Path.GetDirectoryName(Data_File), Path.GetFileNameWithoutExtension(Data_File) + "_pictures");
            return Path.Combine(Folder, User.User_ID + "_" + Hash + ".bin");
        }

        void Delete_Picture_File(ApiUser User, string Hash)
        {
            string File_Path = Picture_File(User, Hash);
            if (File.Exists(File_Path))
            {
                File.Delete(File_Path);
            }
        }
    }
}
