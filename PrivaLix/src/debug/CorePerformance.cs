using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using Xamarin.Essentials;

namespace PrivaLix.debug
{
    /// <summary>
    /// Times named steps: Track(name, true) starts a step, Track(name, false) ends it. Finished
    /// pairs are kept; in CoreRun.Performance_Modus they are logged, and while Performance_File
    /// is on (diagnostic data allowed) each is appended to performance.csv in the data folder.
    /// </summary>
    public class CorePerformance
    {
        private static readonly object Performance_Lock = new object();
        private static readonly Stopwatch Clock = Stopwatch.StartNew();
        private static readonly Dictionary<string, long> Running = new Dictionary<string, long>();
        private static bool Performance_File_Active;

        /// <summary>
        /// Set by CoreRun on the very first start of the app; written with every pair.
        /// </summary>
        public static bool Performace_First_Start_Ever { get; set; } = false;

        /// <summary>
        /// Finished pairs: step name and milliseconds, oldest first.
        /// </summary>
        public static List<KeyValuePair<string, long>> Track_List { get; } = new List<KeyValuePair<string, long>>();

        private static string Performance_Path
        {
            get
            {
                return Path.Combine(FileSystem.AppDataDirectory, "performance.csv");
            }
        }

        public static void Track(string Track_Name, bool Track_Start = true)
        {
            lock (Performance_Lock)
            {
                long Now = Clock.ElapsedMilliseconds;
                if (Track_Start)
                {
                    Running[Track_Name] = Now;
                    return;
                }

                // An end without a start is ignored.
                if (!Running.TryGetValue(Track_Name, out long Started))
                {
                    return;
                }
                Running.Remove(Track_Name);
                long Duration = Now - Started;
                Track_List.Add(new KeyValuePair<string, long>(Track_Name, Duration));

                if (CoreRun.Performance_Modus)
                {
                    CoreLog.debug("Performance " + Track_Name + " " + Duration.ToString(CultureInfo.InvariantCulture) + " ms", false);
                }
                if (Performance_File_Active)
                {
                    Append_Line(Track_Name, Duration);
                }
            }
        }

        /// <summary>
        /// On: writes the pairs kept so far to the file and appends every later one. Off: stops
        /// and deletes the file.
        /// </summary>
        public static void Performance_File(bool Allowed)
        {
            lock (Performance_Lock)
            {
                if (Allowed == Performance_File_Active)
                {
                    return;
                }
                Performance_File_Active = Allowed;
                if (Allowed)
                {
                    File.WriteAllText(Performance_Path, "Track;Milliseconds;First_Start_Ever\n");
                    foreach (KeyValuePair<string, long> Pair in Track_List)
                    {
                        Append_Line(Pair.Key, Pair.Value);
                    }
                }
                else if (File.Exists(Performance_Path))
                {
                    File.Delete(Performance_Path);
                }
            }
        }

        private static void Append_Line(string Track_Name, long Duration)
        {
            try
            {
                File.AppendAllText(Performance_Path, Track_Name.Replace(";", ",") + ";" + Duration.ToString(CultureInfo.InvariantCulture) + ";" + Performace_First_Start_Ever.ToString() + "\n");
            }
            catch (IOException)
            {
                // A busy file loses this line; timing must never break the app.
            }
        }
    }
}
