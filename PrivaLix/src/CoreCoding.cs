/*
 * Wraps Newtonsoft.Json to turn objects into JSON text and back, converts strings to and from
 * Base64 over UTF-8 bytes, and tests text for HTML entities. All methods are static and keep no
 * state; NeedsURLEncoding is the negation of IsURLEncoded.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using System.Net;

namespace PrivaLix
{
    public class CoreCoding
    {

        public static string SerializeToJson(object obj)
        {
            try
            {
                return JsonConvert.SerializeObject(obj);
            }
            catch (Exception)
            {

                // throw; rethrows the same exception with its stack, so callers see JsonConvert's
                // own error.
                throw;
            }

        }

        public static T DeserializeFromJson<T>(string jsonObj)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(jsonObj);
            }
            catch (Exception)
            {

                throw;
            }

        }

        /// <summary>
        /// Turns a value out of parsed JSON (a JSON text, a JToken, or an object of another shape)
        /// into T; a value that already is a T is returned as it is.
        /// </summary>
        public static T Convert<T>(object obj)
        {
            if (obj == null || obj is T)
            {
                // A null obj goes through the cast, which gives null for a reference or nullable T
                // but throws for a non-nullable value type. A string is returned as is when T is
                // string, so it is not parsed as JSON in that case.
                return (T)obj;
            }
            if (obj is string Json_Text)
            {
                return JsonConvert.DeserializeObject<T>(Json_Text);
            }
            if (obj is Newtonsoft.Json.Linq.JToken Json_Token)
            {
                return Json_Token.ToObject<T>();
            }
            // Any other object is written to JSON and read back as T, e.g. a dictionary of fields
            // into a typed class.
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(obj));
        }

        /// <summary>
        /// Only text that trims to a {...} object or a [...] array is tried, so a bare number or
        /// quoted string gives false. A true result also needs the text to deserialize into T, and
        /// a null strInput throws at Trim.
        /// </summary>
        public static bool IsValidJson<T>(string strInput)
        {
            strInput = strInput.Trim();
            bool Output;
            if (strInput.StartsWith("{") && strInput.EndsWith("}") || //For object
                strInput.StartsWith("[") && strInput.EndsWith("]")) //For array
            {
                try
                {
                    JsonConvert.DeserializeObject<T>(strInput);
                    Output = true;
                }
                catch //// for very bad JSON format
                {
                    Output = false;
                }
            }
            else
            {
                return false;
            }
            return Output;
        }

        public static string Base64Encode(string plainText)
        {
            // Empty and null both give an empty string; "Hi" encodes to "SGk=".
            if (plainText == "" | plainText == null)
            {
                return "";
            }
            else
            {
                var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
                return System.Convert.ToBase64String(plainTextBytes);
            }
        }

        public static string Base64Decode(string base64EncodedData)
        {
            if (base64EncodedData == "" | base64EncodedData == null)
            {
                return "";
            }
            else
            {
                // Text that is not valid Base64 makes FromBase64String throw FormatException.
                var base64EncodedBytes = System.Convert.FromBase64String(base64EncodedData);
                return System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
            }
        }

        /// <summary>
        /// If the text already holds html-encoded characters and no raw html characters
        /// </summary>
        public static bool IsURLEncoded(string text)
        {
            if (text.Contains("<")) { return false; }
            if (text.Contains(">")) { return false; }
            if (text.Contains("\"")) { return false; }
            if (text.Contains("'")) { return false; }
            if (text.Contains("script")) { return false; }
            // Raw markup characters, or the word script matched case-sensitively, give false
            // first. Otherwise the text counts as encoded only when HtmlDecode changes it, so "a
            // &amp; b" is true and "a & b" is false.
            return WebUtility.HtmlDecode(text) != text;
        }

        /// <summary>
        /// If any potential html characters need encoding
        /// </summary>
        public static bool NeedsURLEncoding(string text)
        {
            // Plain text with no entities, such as hello, also returns true.
            return IsURLEncoded(text) == false;
        }
    }
}
