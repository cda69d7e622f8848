// Stand-in for the app's backend (CoreConfig.API_URL): an HTTP/1.1 server on 127.0.0.1 that does
// the work of each `page` the app posts (form fields, as CoreAPP_API.GetPostDataString builds
// them) on its own data file, and answers JSON as CoreAPP_API parses it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StubServer
{
    /// <summary>
    /// One request: the form fields (body and query string), the page asked for and the path.
    /// </summary>
    public class ApiRequest
    {
        public string Method;
        public string Path;
        public string Page;
        public Dictionary<string, string> Form = new Dictionary<string, string>();

        public string Get(string Key)
        {
            return Form.TryGetValue(Key, out string Value) ? Value : null;
        }
    }

    /// <summary>
    /// A reply that is not the usual JSON object (the pay-date CSV, images, a redirect).
    /// </summary>
    public class ApiReply
    {
        public int Code = 200;
        public string Content_Type = "application/json; charset=utf-8";
        public byte[] Body = new byte[0];
        public string Location;

        public static ApiReply Text(string Text, string Content_Type, int Code = 200)
        {
            return new ApiReply { Code = Code, Content_Type = Content_Type, Body = Encoding.UTF8.GetBytes(Text) };
        }
    }

    public partial class ApiServer
    {
        // Pages the app reaches by path (API_URL + "picture_upload/") rather than by a `page` field,
        // and the GET addresses the replies point to.
        static readonly HashSet<string> Path_Pages = new HashSet<string>
        {
            "picture_upload", "picture_get", "app_error_list", "ads_click", "image", "user_activate"
        };

        readonly object Data_Lock = new object();
        HttpListener Listener;
        Task Loop_Task;
        ApiData Data;

        /// <summary>The address to use as the app's API URL, e.g. http://127.0.0.1:5080/ .</summary>
        public string Url { get; private set; }
        public int Port { get; private set; }
        public string Data_File { get; private set; }
        /// <summary>Gets one line per request; null keeps the server quiet.</summary>
        public Action<string> Log { get; set; }

        /// <summary>
        /// Starts the server on 127.0.0.1:port (port 0: a free one) with the data file, which is
        /// created with starting content when it doesn't exist.
        /// </summary>
        public static ApiServer Start(int port, string dataFile, Action<string> log = null)
        {
            var Server = new ApiServer { Log = log, Data_File = Path.GetFullPath(dataFile) };
            Server.Open_Data();
            Server.Open_Listener(port);
            Server.Loop_Task = Task.Run(Server.Accept_Loop);
            return Server;
        }

        public void Stop()
        {
            try
            {
                Listener?.Stop();
                Listener?.Close();
            }
            catch (ObjectDisposedException)
            {
            }
            try
            {
                Loop_Task?.Wait(2000);
            }
            catch (AggregateException)
            {
            }
        }

        /// <summary>Reads the data under the server's lock.</summary>
        public T Read<T>(Func<ApiData, T> Reader)
        {
            lock (Data_Lock)
            {
                Reload_Data_If_Edited();
                return Reader(Data);
            }
        }

        /// <summary>Changes the data under the server's lock and saves it.</summary>
        public void Change(Action<ApiData> Changer)
        {
            lock (Data_Lock)
            {
                Reload_Data_If_Edited();
                Changer(Data);
                Save_Data();
            }
        }

        DateTime Data_File_Written;

        void Save_Data()
        {
            Data.Save(Data_File);
            Data_File_Written = File.GetLastWriteTimeUtc(Data_File);
        }

        /// <summary>
        /// A data file edited by hand while the server runs is read again before the next page.
        /// </summary>
        void Reload_Data_If_Edited()
        {
            if (File.Exists(Data_File) && File.GetLastWriteTimeUtc(Data_File) != Data_File_Written)
            {
                Data_File_Written = File.GetLastWriteTimeUtc(Data_File);
                try
                {
                    Data = ApiData.Load(Data_File);
                }
                catch (JsonException Ex)
                {
                    // Keeps the data it had; the next change writes it back over the bad edit.
                    Log?.Invoke("data file not read, keeping the data in memory: " + Ex.Message);
                }
            }
        }

        void Open_Data()
        {
            DateTime Now_UTC = DateTime.UtcNow;
            Data = ApiData.Load(Data_File);
            Data_File_Written = File.Exists(Data_File) ? File.GetLastWriteTimeUtc(Data_File) : DateTime.MinValue;
            if (Data == null)
            {
                Data = ApiData_Seed.Create(Now_UTC);
                Save_Data();
            }
            // The plan always covers this year and next; a new year raises the version so apps
            // fetch it again.
            if (ApiPayDate_Plan.Fill_Years(Data.Pay_Date_List, new[] { Now_UTC.Year, Now_UTC.Year + 1 }))
            {
                Data.Termine_Version++;
                Save_Data();
            }
        }

        void Open_Listener(int port)
        {
            for (int Attempt = 0; ; Attempt++)
            {
                int Try_Port = port != 0 ? port : Free_Port();
                var Try_Listener = new HttpListener();
                Try_Listener.Prefixes.Add("http://127.0.0.1:" + Try_Port + "/");
                try
                {
                    Try_Listener.Start();
                    Listener = Try_Listener;
                    Port = Try_Port;
                    Url = "http://127.0.0.1:" + Try_Port + "/";
                    return;
                }
                catch (HttpListenerException)
                {
                    Try_Listener.Close();
                    // Only a port picked here may be retried; a port from the caller is taken or not.
                    if (port != 0 || Attempt >= 10)
                    {
                        throw;
                    }
                }
            }
        }

        static int Free_Port()
        {
            var Probe = new TcpListener(IPAddress.Loopback, 0);
            Probe.Start();
            int Free = ((IPEndPoint)Probe.LocalEndpoint).Port;
            Probe.Stop();
            return Free;
        }

        async Task Accept_Loop()
        {
            while (Listener.IsListening)
            {
                HttpListenerContext Context;
                try
                {
                    Context = await Listener.GetContextAsync();
                }
                catch (Exception)
                {
                    // Stop() ends the wait with an exception.
                    return;
                }
                _ = Task.Run(() => Serve(Context));
            }
        }

        void Serve(HttpListenerContext Context)
        {
            try
            {
                ApiRequest Request = Read_Request(Context.Request);
                ApiReply Reply;
                string Status_Text;
                try
                {
                    Reply = Handle(Request, out Status_Text);
                }
                catch (Exception Ex)
                {
                    Status_Text = "error " + Ex.Message;
                    Reply = ApiReply.Text("{\"Status\":0,\"Reason\":\"Server_Error\"}", "application/json; charset=utf-8", 500);
                }
                Log?.Invoke(DateTime.UtcNow.ToString("HH:mm:ss") + " " + Request.Method + " " + Request.Path + " page=" + Request.Page + " -> " + Status_Text);

                var Response = Context.Response;
                Response.StatusCode = Reply.Code;
                Response.ContentType = Reply.Content_Type;
                if (Reply.Location != null)
                {
                    Response.RedirectLocation = Reply.Location;
                }
                Response.ContentLength64 = Reply.Body.Length;
                Response.OutputStream.Write(Reply.Body, 0, Reply.Body.Length);
                Response.OutputStream.Close();
            }
            catch (Exception)
            {
                // The client went away; nothing to answer.
            }
        }

        static ApiRequest Read_Request(HttpListenerRequest Http_Request)
        {
            var Request = new ApiRequest { Method = Http_Request.HttpMethod, Path = Http_Request.Url.AbsolutePath };
            Parse_Form(Http_Request.Url.Query.TrimStart('?'), Request.Form);
            if (Http_Request.HasEntityBody)
            {
                using (var Reader = new StreamReader(Http_Request.InputStream, Encoding.UTF8))
                {
                    Parse_Form(Reader.ReadToEnd(), Request.Form);
                }
            }

            // The last part of the path names the page when it is one of the path pages
            // (API_URL + "picture_upload/"); otherwise the `page` field does.
            string[] Parts = Request.Path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            string Last_Part = Parts.Length > 0 ? Parts[Parts.Length - 1] : "";
            string Second_Last = Parts.Length > 1 ? Parts[Parts.Length - 2] : "";
            if (Path_Pages.Contains(Last_Part))
            {
                Request.Page = Last_Part;
            }
            else if (Path_Pages.Contains(Second_Last))
            {
                // image/<name>
                Request.Page = Second_Last;
            }
            else
            {
                Request.Page = Request.Get("page") ?? "";
            }
            return Request;
        }

        /// <summary>
        /// Reads application/x-www-form-urlencoded text (WebUtility.UrlEncode on both sides).
        /// </summary>
        static void Parse_Form(string Text, Dictionary<string, string> Form)
        {
            if (string.IsNullOrEmpty(Text))
            {
                return;
            }
            foreach (string Pair in Text.Split('&'))
            {
                if (Pair.Length == 0)
                {
                    continue;
                }
                int Equal_At = Pair.IndexOf('=');
                string Key = WebUtility.UrlDecode(Equal_At < 0 ? Pair : Pair.Substring(0, Equal_At));
                string Value = Equal_At < 0 ? "" : WebUtility.UrlDecode(Pair.Substring(Equal_At + 1));
                Form[Key] = Value;
            }
        }

        ApiReply Handle(ApiRequest Request, out string Status_Text)
        {
            lock (Data_Lock)
            {
                Reload_Data_If_Edited();
            }
            // GET addresses that replies point to: images, ad clicks, activation links.
            switch (Request.Page)
            {
                case "image":
                    Status_Text = "image";
                    return new ApiReply { Content_Type = "image/png", Body = Blank_Png };
                case "ads_click":
                    lock (Data_Lock)
                    {
                        return Page_Ads_Click(Request, out Status_Text);
                    }
                case "user_activate":
                    lock (Data_Lock)
                    {
                        return Page_User_Activate(Request, out Status_Text);
                    }
            }

            lock (Data_Lock)
            {
                if (Request.Page == "kg_termine")
                {
                    if (Request.Get("APP_HASH") != Data.App_Hash)
                    {
                        Status_Text = "403 App_Hash_Invalid";
                        return ApiReply.Text("App_Hash_Invalid", "text/plain; charset=utf-8", 403);
                    }
                    Status_Text = "csv";
                    return ApiReply.Text(Page_KG_Termine(Request), "text/csv; charset=utf-8");
                }

                JObject Answer;
                if (Request.Get("APP_HASH") != Data.App_Hash)
                {
                    Answer = Fail("App_Hash_Invalid");
                }
                else
                {
                    Answer = Do_Page(Request);
                    Save_Data();
                }
                Status_Text = "Status " + Answer["Status"] + (Answer["Reason"] != null ? " " + Answer["Reason"] : "");
                string Json = Answer.ToString(Formatting.None).Replace("{SERVER_URL}", Url);
                return ApiReply.Text(Json, "application/json; charset=utf-8");
            }
        }

        JObject Do_Page(ApiRequest Request)
        {
            switch (Request.Page)
            {
                case "user_add": return Page_User_Add(Request);
                case "login": return Page_Login(Request);
                case "user_forgot_login": return Page_User_Forgot_Login(Request);
                case "user_forgot_password": return Page_User_Forgot_Password(Request);
                case "user_forgot_activate": return Page_User_Forgot_Activate(Request);
                case "user_data_edit": return With_User(Request, Page_User_Data_Edit);
                case "user_password_edit": return With_User(Request, Page_User_Password_Edit);
                case "user_delete": return With_User(Request, Page_User_Delete);
                case "user_sync": return With_User(Request, Page_User_Sync);
                case "picture_upload": return With_User(Request, Page_Picture_Upload);
                case "picture_get": return With_User(Request, Page_Picture_Get);
                case "mobile_device": return Page_Mobile_Device(Request);
                case "mobile_device_alive": return Page_Mobile_Device_Alive(Request);
                case "translation": return Page_Translation(Request);
                case "app_recommendation": return Page_App_Recommendation(Request);
                case "app_error_list": return Page_App_Error_List(Request);
                case "kg_termine_version": return Page_KG_Termine_Version(Request);
                case "kg_news": return Page_KG_News(Request);
                case "kg_kinderbonus_check": return Page_KG_Kinderbonus_Check(Request);
                case "remote_config": return Page_Remote_Config(Request);
                case "ads": return Page_Ads(Request);
            }
            return Fail("Page_Unknown");
        }

        static JObject Ok()
        {
            return new JObject { ["Status"] = 1 };
        }

        static JObject Fail(string Reason)
        {
            return new JObject { ["Status"] = 0, ["Reason"] = Reason };
        }

        // A 1x1 white PNG: the images replies point to (ads, recommendation icons).
        static readonly byte[] Blank_Png = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC");
    }
}
