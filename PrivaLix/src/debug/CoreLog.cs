using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace PrivaLix.debug
{
    /// <summary>
    /// The library's log. Every line goes to the debug output; the newest lines are kept in
    /// Error_Step_Log for error reports; while Debug_Log_Active, lines are also appended to the
    /// file at Debug_Log_Activate_Path (whose existence switches the file log on at start).
    /// Each line starts with a 24-character time stamp ("yyyy-MM-dd HH:mm:ss.fff ").
    /// </summary>
    public class CoreLog
    {
        // How many lines Error_Step_Log keeps.
        private const int Error_Step_Log_Max_Lines = 500;

        private static readonly object Log_Lock = new object();
        private static readonly Queue<string> Error_Step_Lines = new Queue<string>();
        private static bool? debug_Log_Active;

        /// <summary>
        /// The debug log file in the app's data folder; its existence marks debug logging as active.
        /// </summary>
        public static string Debug_Log_Activate_Path
        {
            get
            {
                return Path.Combine(FileSystem.AppDataDirectory, "debug_log.txt");
            }
        }

        public static bool Debug_Log_Active
        {
            get
            {
                if (debug_Log_Active == null)
                {
                    debug_Log_Active = File.Exists(Debug_Log_Activate_Path);
                }
                return debug_Log_Active.Value;
            }
            set
            {
                debug_Log_Active = value;
            }
        }

        /// <summary>
        /// The newest log lines, oldest first, one per line.
        /// </summary>
        public static string Error_Step_Log
        {
            get
            {
                lock (Log_Lock)
                {
                    return string.Join("\n", Error_Step_Lines);
                }
            }
        }

        /// <summary>
        /// Logs one line. With_Error_Step_Log false keeps a chatty line out of the error report.
        /// </summary>
        public static void debug(string Text, bool With_Error_Step_Log = true)
        {
            string Line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff ", System.Globalization.CultureInfo.InvariantCulture) + Text;
            System.Diagnostics.Debug.WriteLine(Line);
            lock (Log_Lock)
            {
                if (With_Error_Step_Log)
                {
                    Error_Step_Lines.Enqueue(Line);
                    while (Error_Step_Lines.Count > Error_Step_Log_Max_Lines)
                    {
                        Error_Step_Lines.Dequeue();
                    }
                }
                if (Debug_Log_Active)
                {
                    try
                    {
                        File.AppendAllText(Debug_Log_Activate_Path, Line + "\n", Encoding.UTF8);
                    }
                    catch (IOException)
                    {
                        // The log must never break the app; a busy or missing file loses this line.
                    }
                }
            }
        }

        /// <summary>
        /// Logs a line with the object as JSON.
        /// </summary>
        public static void debugJSON(string Text, object Data, bool With_Error_Step_Log = true)
        {
            string Json;
            try
            {
                Json = JsonConvert.SerializeObject(Data, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore, MaxDepth = 4 });
            }
            catch (Exception ex)
            {
                Json = "(" + Data?.GetType().Name + " not serialisable: " + ex.Message + ")";
            }
            debug(Text + " " + Json, With_Error_Step_Log);
        }

        /// <summary>
        /// Logs an exception. With_Report also sends it to the error reporting (the reporting
        /// itself passes false, so it never loops).
        /// </summary>
        public static void error(Exception Exception_Var, bool With_Report = true)
        {
            debug("ERROR " + Exception_Var);
            if (With_Report)
            {
                CoreExceptionHandler.SentryException(Exception_Var, false);
            }
        }
    }
}
