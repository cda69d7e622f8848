/*
 * Sends URL-encoded form POSTs and reads each reply as a JSON dictionary. It uses these posts to
 * register this device with the app's API and to report that the device is alive.
 * PostJSONObjectToURL is the entry point. For the app's own API URL it picks the variant that adds
 * language, app hash and login; for other URLs it picks the plain variant. It also shows a
 * translated error dialog for replies whose Reason starts with "Error_". Sync_Mobile_Device saves
 * the device ID from the reply in CoreRun, Answer_Alive_Mobile_Device runs only once such an ID is
 * stored, and the static Mobile_Device_Sync_Right_Now flag keeps sync runs from overlapping.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Net;
using System.IO;
using PrivaLix.debug;
using PrivaLix.config;
using PrivaLix.helper;

namespace PrivaLix
{
    public class CoreAPP_API
    {
        /// <summary>
        /// Set while a Sync_Mobile_Device run is in progress and cleared when its background work
        /// ends; a call that finds it set posts nothing.
        /// </summary>
        private static bool Mobile_Device_Sync_Right_Now = false;
        /// <summary>
        /// Despite its name, this sends a POST with an empty form through PostJSONObjectToURL, with
        /// logging on.
        /// </summary>
        public static Dictionary<string, object> GetJSONObjectFromURL(string urlstring)
        {

            // A fresh dictionary is needed because the API variant adds keys to the dictionary it
            // receives.
            var TmpParameter = new Dictionary<string, string>();

            return PostJSONObjectToURL(urlstring, TmpParameter, true);
        }
        /// <summary>
        /// Posts the form and returns the JSON object of the reply, never null (an empty dictionary
        /// on any failure). To the app's own API it goes with the app's language, hash and login
        /// (PostJSONObjectToURLShort); to any other address with the caller's fields only
        /// (PostJSONObjectToURLSShort). With_Log adds a line with the page and the reply's Status.
        /// </summary>
        public static Dictionary<string, object> PostJSONObjectToURL(string urlString, Dictionary<string, string> postObject, bool With_Log = true)
        {
            string Page = postObject.ContainsKey("page") ? postObject["page"] : "";
            Dictionary<string, object> Reply;
            // The non-empty check matters because Contains with an empty string is true for every
            // URL, which would send all posts down the API path.
            if (CoreConfig.API_URL != "" && urlString.Contains(CoreConfig.API_URL))
            {
                Reply = PostJSONObjectToURLShort(urlString, postObject);
            }
            else
            {
                // The plain variant can return null, so the result is replaced with an empty
                // dictionary to keep this method's reply non-null.
                Reply = PostJSONObjectToURLSShort(urlString, postObject) ?? new Dictionary<string, object>();
            }
            // The Reason text doubles as the translation key for the dialog body; for example, a
            // Reason of Error_X shows Translator.Instance["Error_X"] under the translated Error
            // title.
            if (Reply.ContainsKey("Reason") && Reply["Reason"].ToString().StartsWith("Error_")) CoreAlert.Dialog(Translator.Instance["Error"], Translator.Instance[Reply["Reason"].ToString()]);
            if (With_Log)
            {
                CoreLog.debug("CoreAPP_API PostJSONObjectToURL " + Page + " Status " + (Reply.ContainsKey("Status") ? Reply["Status"]?.ToString() : "none"));
            }
            return Reply;
        }
        /// <summary>
        /// Builds key=value pairs joined by &amp;, with both sides URL-encoded, in the dictionary's
        /// enumeration order. A null value gives just "key=", and an empty dictionary gives an
        /// empty string. Example: page "a b" and x null give "page=a+b&amp;x=".
        /// </summary>
        public static string GetPostDataString(Dictionary<string, string> params2)
        {
            var PostData = new StringBuilder();
            // Stays true until the first pair is written, so & goes only between pairs.
            var firstOrDefault = true;
            foreach (var pair in params2)
            {
                if (firstOrDefault)
                {
                    firstOrDefault = false;
                }
                else
                {
                    PostData.Append("&");
                }
                PostData.Append(WebUtility.UrlEncode(pair.Key));
                PostData.Append("=");
                if (pair.Value != null)
                {
                    PostData.Append(WebUtility.UrlEncode(pair.Value));
                }
                else
                {
                    PostData.Append("");
                }

            }
            return PostData.ToString();
        }
        /// <summary>
        /// Builds a copy of the form for the log only, leaving out User_Login_Hash, APP_HASH, null
        /// values and values longer than 200 characters. Example: page=x, APP_HASH=h and a
        /// 5000-character field give "page=x".
        /// </summary>
        public static string GetPostDataToEchoString(Dictionary<string, string> params2)
        {
            var PostData = new StringBuilder();
            var firstOrDefault = true;
            if (params2.Count > 0)
            {
                foreach (var pair in params2)
                {
                    if (pair.Key == "User_Login_Hash" || pair.Key == "APP_HASH")
                    {
                        continue;
                    }
                    if (pair.Value != null)
                    {
                        if (pair.Value.Length <= 200)
                        {
                            if (firstOrDefault)
                            {
                                firstOrDefault = false;
                            }
                            else
                            {
                                PostData.Append("&");
                            }
                            PostData.Append(WebUtility.UrlEncode(pair.Key));
                            PostData.Append("=");
                            if (pair.Value != null)
                            {
                                PostData.Append(WebUtility.UrlEncode(pair.Value));
                            }
                            else
                            {
                                PostData.Append("");
                            }
                        }
                    }
                }
            }
            return PostData.ToString();
        }
        /// <summary>
        /// Posts to the app's API after adding L and APP_HASH to the caller's dictionary, plus L_S
        /// and the login fields when they are known. Returns an empty dictionary on any failure,
        /// non-OK status, or blank or non-JSON reply.
        /// </summary>
        public static Dictionary<string, object> PostJSONObjectToURLShort(string urlString, Dictionary<string, string> postObject)
        {
            var responseObject = new Dictionary<string, object>();

            // Add throws if L or APP_HASH is already present, and this happens before the try, so
            // the caller gets the exception; the same dictionary therefore can't be passed here
            // twice.
            postObject.Add("L", CoreRun.Language);
            if (urlString.Contains(CoreConfig.API_URL))
            {
                if (CoreRun.Get<string>("Language_Selected", null, false) != "")
                {
                    postObject["L_S"] = CoreRun.Get<string>("Language_Selected", null, false).ToUpper();
                }
                postObject.Add("APP_HASH", CoreConfig.API_URL_Hash);

                // The login ID and hash are sent only when the stored User_ID is above zero, so a
                // logged-out device posts without them.
                if (CoreRun.Get<int>("User_ID", null, false) > 0)
                {
                    postObject["User_Login_ID"] = CoreRun.Get<int>("User_ID", null, false).ToString();
                    postObject["User_Login_Hash"] = CoreRun.Get<string>("User_Login_Hash", null, false);
                }
            }

            try
            {

                var request = WebRequest.Create(urlString);
                request.Method = "POST";
                string PostData = GetPostDataString(postObject);

                // The logged copy leaves out the hashes and long values; the full PostData is what
                // is actually sent.
                string PostDataToEcho = GetPostDataToEchoString(postObject);

                CoreLog.debug("CoreAPP_API PostJSONObjectToURLShort content " + urlString + "?" + PostDataToEcho);

                byte[] byteArray = Encoding.UTF8.GetBytes(PostData);
                request.ContentType = "application/x-www-form-urlencoded";
                request.ContentLength = byteArray.Length;
                var dataStream = request.GetRequestStream();
                dataStream.Write(byteArray, 0, byteArray.Length);
                dataStream.Close();

                // For a non-success status, GetResponse throws a WebException, which the catch
                // below turns into an empty reply.
                using (var response = request.GetResponse() as HttpWebResponse)
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        using (var ResponseStream = new StreamReader(response.GetResponseStream()))
                        {

                            var ResponseStream_Decoded = ResponseStream.ReadToEnd();
                            if (!string.IsNullOrWhiteSpace(ResponseStream_Decoded))
                            {
                                // Replies containing Picture_Bas64 are kept out of the log; all
                                // other non-blank replies are logged in full.
                                if (!ResponseStream_Decoded.ToString().Contains("Picture_Bas64"))
                                {
                                    CoreLog.debug("CoreAPP_API PostJSONObjectToURLShort return content " + ResponseStream_Decoded.ToString());
                                }

                                // A reply that isn't valid JSON still returns the empty
                                // dictionary, and only a JSON reply marks the internet as usable.
                                if (CoreCoding.IsValidJson<Dictionary<string, object>>(ResponseStream_Decoded.ToString()))
                                {

                                    CoreLog.debug("CoreAPP_API PostJSONObjectToURLShort content is json");
                                    responseObject = JsonConvert.DeserializeObject<Dictionary<string, object>>(ResponseStream_Decoded.ToString());
                                    CoreRun.Internet_Is_Useable = true;
                                }
                                CoreLog.debug("CoreAPP_API PostJSONObjectToURLShort finish");
                                return responseObject;
                            }
                        }
                    }
                }
            }
            catch (WebException webex)
            {
                CoreLog.debug("CoreAPP_API PostJSONObjectToURLShort error web Return " + webex);
                return responseObject;
            }
            catch (Exception ex)
            {
                CoreLog.debug("CoreAPP_API PostJSONObjectToURLShort error normal Return " + ex);
            }

            return responseObject;
        }

        /// <summary>
        /// Sends the same request as the API variant but with only the caller's fields, and logs
        /// the full body. Unlike that variant, it returns null for a non-OK status, a blank body or
        /// a non-web exception; a WebException still yields an empty dictionary.
        /// </summary>
        public static Dictionary<string, object> PostJSONObjectToURLSShort(string urlString, Dictionary<string, string> postObject)
        {
            var responseObject = new Dictionary<string, object>();

            try
            {
                var request = WebRequest.Create(urlString);
                request.Method = "POST";
                string PostData = GetPostDataString(postObject);

                CoreLog.debug("CoreAPP_API PostJSONObjectToURLSShort content " + urlString + "?" + PostData);

                byte[] byteArray = Encoding.UTF8.GetBytes(PostData);
                request.ContentType = "application/x-www-form-urlencoded";
                request.ContentLength = byteArray.Length;
                var dataStream = request.GetRequestStream();
                dataStream.Write(byteArray, 0, byteArray.Length);
                dataStream.Close();

                using (var response = request.GetResponse() as HttpWebResponse)
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        using (var ResponseStream = new StreamReader(response.GetResponseStream()))
                        {
                            var ResponseStream_Decoded = ResponseStream.ReadToEnd();
                            if (!string.IsNullOrWhiteSpace(ResponseStream_Decoded))
                            {
                                if (!ResponseStream_Decoded.ToString().Contains("Picture_Bas64"))
                                {
                                    CoreLog.debug("CoreAPP_API PostJSONObjectToURLSShort return content " + ResponseStream_Decoded.ToString());
                                }
                                if (CoreCoding.IsValidJson<Dictionary<string, object>>(ResponseStream_Decoded.ToString()))
                                {

                                    CoreLog.debug("CoreAPP_API PostJSONObjectToURLSShort content is json");
                                    responseObject = JsonConvert.DeserializeObject<Dictionary<string, object>>(ResponseStream_Decoded.ToString());
                                    CoreRun.Internet_Is_Useable = true;
                                }

                                CoreLog.debug("CoreAPP_API PostJSONObjectToURLSShort finish");
                                return responseObject;
                            }
                        }
                    }
                }
            }
            catch (WebException webex)
            {
                CoreLog.debug("CoreAPP_API error web Return " + webex);
                return responseObject;
            }
            catch (Exception ex)
            {
                CoreLog.debug("CoreAPP_API error normal Return " + ex);
            }

            return null;
        }

        /// <summary>
        /// Registers or refreshes this device with the API in the background and always returns
        /// true. A call made while another run is active returns true at once without posting.
        /// </summary>
        public static async Task<bool> Sync_Mobile_Device()
        {
            if (!Mobile_Device_Sync_Right_Now)
            {
                Mobile_Device_Sync_Right_Now = true;
                CoreLog.debug("CoreAPP_API Sync_Mobile_Device start");
                // The sync time is saved before any check, so it is updated even when no
                // notification hash is stored and nothing is posted.
                CoreRun.Save<DateTime>("Notification_Last_Sync_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC));

                await Task.Run(async () =>
                {
                    try
                    {

                        if (CoreRun.Get<string>("Notification_UID_Hash", null, false) != "")
                        {

                            // Random.Next excludes the upper bound, so the wait is 1000 to 4999
                            // ms; the log shows whole seconds, so a 3700 ms wait logs 3.
                            int Wait_Time = new Random().Next(1000, 5000);
                            CoreLog.debug("CoreAPP_API Sync_Mobile_Device do in " + (Wait_Time / 1000).ToString() + " seconds");
                            await Task.Delay(Wait_Time);

                            Mod_CoreNotificationSubscription.Subscript();

                            CoreLog.debug("CoreAPP_API Sync_Mobile_Device doit");
                            var postDataDictionary = new Dictionary<string, string>() { };

                            postDataDictionary["page"] = "mobile_device";
                            postDataDictionary["MDAC"] = CoreRun.Get<bool>("Mobile_Device_Allowed_Commercial", null, false).ToString();

                            postDataDictionary["MDV"] = CoreConfig.APP_Version.ToString();
                            postDataDictionary["OS"] = CoreConfig.Operation_System_String;

                            postDataDictionary["MDFID"] = CoreRun.Get<string>("Notification_UID_Hash", null, false);
                            postDataDictionary["MDID"] = CoreRun.Get<int>("Mobile_Device_ID", null, false).ToString();
                            postDataDictionary["CBEN"] = CoreRun.Get<string>("Child_Benefit_End_Number", null, false);
                            postDataDictionary["USTATE"] = CoreRun.Get<string>("User_State", null, false);

                            // Logging is off for this call, so the page-and-status line of
                            // PostJSONObjectToURL isn't written.
                            var responseObject = PostJSONObjectToURL(CoreConfig.API_URL, postDataDictionary, false);
                            CoreLog.debug("CoreAPP_API Sync_Mobile_Device got responce");

                            // FEEDBACK
                            if (responseObject.ContainsKey("Status"))
                            {

                                var Status = responseObject["Status"].ToString();
                                CoreLog.debug("CoreAPP_API Sync_Mobile_Device found status " + Status);
                                // Only Status 1 stores an ID. Reading MDID throws if it is missing
                                // or not a number; that lands in the catch below and leaves the
                                // stored ID unchanged.
                                if (Status == "1")
                                {
                                    CoreLog.debug("CoreAPP_API Sync_Mobile_Device found MDID");
                                    int Mobile_Device_ID = int.Parse(responseObject["MDID"].ToString());
                                    CoreRun.Save<int>("Mobile_Device_ID", Mobile_Device_ID);
                                }
                            }
                        }




                    }
                    catch (Exception ex)
                    {
                        CoreExceptionHandler.SentryException(ex, true);
                    }
                    // Cleared after the catch, so the flag is reset even when the run failed, and
                    // the next call can sync again.
                    Mobile_Device_Sync_Right_Now = false;
                });
            }
            return true;

        }

        /// <summary>
        /// This is async void, so the caller can't await it or catch its errors, and gets control
        /// back at the first await. It does anything only once a device ID has been stored, for
        /// example by Sync_Mobile_Device.
        /// </summary>
        public async static void Answer_Alive_Mobile_Device()
        {
            CoreLog.debug("CoreAPP_API Answer_Alive_Mobile_Device start");
            if (CoreRun.Get<int>("Mobile_Device_ID", null, false) > 0)
            {
                await Task.Run(async () =>
                {
                    // Waits 1000 to 119999 ms before posting.
                    int Wait_Time = new Random().Next(1000, 120000);
                    CoreLog.debug("CoreAPP_API Answer_Alive_Mobile_Device do in " + (Wait_Time / 1000).ToString() + " seconds");
                    await Task.Delay(Wait_Time);

                    CoreLog.debug("CoreAPP_API Answer_Alive_Mobile_Device doit");
                    var postDataDictionary = new Dictionary<string, string>() { };

                    postDataDictionary["page"] = "mobile_device_alive";
                    postDataDictionary["MDID"] = CoreRun.Get<int>("Mobile_Device_ID", null, false).ToString();
                    postDataDictionary["MDFID"] = CoreRun.Get<string>("Notification_UID_Hash", null, false);
                    postDataDictionary["MDNS"] = CoreRun.Get<bool>("Notification_Show_General", null, false).ToString();
                    postDataDictionary["MDAC"] = CoreRun.Get<bool>("Mobile_Device_Allowed_Commercial", null, false).ToString();
                    postDataDictionary["MDV"] = CoreConfig.APP_Version.ToString();
                    postDataDictionary["OS"] = CoreConfig.Operation_System_String;

                    // Unlike Sync_Mobile_Device, this sends CBEN and USTATE only when they hold a
                    // value.
                    if (CoreRun.Get<string>("Child_Benefit_End_Number", null, false) != "")
                    {
                        postDataDictionary["CBEN"] = CoreRun.Get<string>("Child_Benefit_End_Number", null, false);
                    }
                    if (CoreRun.Get<string>("User_State", null, false) != "")
                    {
                        postDataDictionary["USTATE"] = CoreRun.Get<string>("User_State", null, false);
                    }


                    // The reply is not read; the post only reports the device as alive.
                    var responseObject2 = PostJSONObjectToURL(CoreConfig.API_URL, postDataDictionary, false);

                });
            }
        }

        /// <summary>
        /// WebUtility.UrlEncode turns spaces into + and reserved characters into %XX escapes; for
        /// example, "a&amp;b c" gives "a%26b+c".
        /// </summary>
        public static string Urlencode(string string22)
        {
            return WebUtility.UrlEncode(string22);
        }
    }
}
