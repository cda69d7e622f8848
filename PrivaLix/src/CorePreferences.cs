/*
 * Keeps typed settings in one JSON file in the app's data folder, loaded on first use into a
 * dictionary and written back whole after each change. Every public call takes Preferences_Lock
 * and reaches the dictionary through Data, which also reloads it if the data folder path changes.
 * Each entry stores the type name of the value's generic type beside its invariant text. Get_Value
 * compares that name with the type asked for, and From_Text rebuilds the value from the text.
 * Write depends on Data having set Preferences_Path, so it runs only after Data has been read
 * inside the same lock.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace PrivaLix
{
    /// <summary>
    /// The key-value store under CoreRun, kept in one file (preferences.json) in the app's data
    /// folder. Each value keeps its type: reading a key with another type throws, as the phone's
    /// own store does, which CoreRun's type checks rely on.
    /// </summary>
    public static class CorePreferences
    {
        private const string Preferences_File_Name = "preferences.json";

        private static readonly object Preferences_Lock = new object();

        // Key -> [type name, value as invariant text]; loaded once per data folder.
        private static Dictionary<string, string[]> Preferences_Data;
        private static string Preferences_Path;

        private static Dictionary<string, string[]> Data
        {
            get
            {
                string Path_Now = Path.Combine(FileSystem.AppDataDirectory, Preferences_File_Name);
                // Loads on the first access or when AppDataDirectory now gives another path; a
                // missing file, or JSON that deserializes to null, starts an empty store without
                // touching the disk.
                if (Preferences_Data == null || Preferences_Path != Path_Now)
                {
                    Preferences_Path = Path_Now;
                    Preferences_Data = File.Exists(Path_Now)
                        ? JsonConvert.DeserializeObject<Dictionary<string, string[]>>(File.ReadAllText(Path_Now)) ?? new Dictionary<string, string[]>()
                        : new Dictionary<string, string[]>();
                }
                return Preferences_Data;
            }
        }

        /// <summary>
        /// Replaces the whole file on every change; the move with overwrite set swaps the new text
        /// in over the old file in one step.
        /// </summary>
        private static void Write()
        {
            // Written to a temporary file first, so a crash mid-write leaves the old store whole.
            string Temp_Path = Preferences_Path + ".tmp";
            File.WriteAllText(Temp_Path, JsonConvert.SerializeObject(Preferences_Data, Formatting.Indented));
            File.Move(Temp_Path, Preferences_Path, true);
        }

        public static bool ContainsKey(string key)
        {
            lock (Preferences_Lock)
            {
                return Data.ContainsKey(key);
            }
        }

        public static void Remove(string key)
        {
            lock (Preferences_Lock)
            {
                // Only a key that was really present triggers a write, so removing an absent key
                // leaves the file untouched.
                if (Data.Remove(key))
                {
                    Write();
                }
            }
        }

        /// <summary>
        /// Every stored key with its value in its stored type.
        /// </summary>
        public static Dictionary<string, object> GetAll()
        {
            lock (Preferences_Lock)
            {
                var All = new Dictionary<string, object>();
                foreach (KeyValuePair<string, string[]> Entry in Data)
                {
                    // Value[0] is the stored type name and Value[1] the text, so each value comes
                    // back as the type it was set with, not as a string.
                    All[Entry.Key] = From_Text(Entry.Value[0], Entry.Value[1]);
                }
                return All;
            }
        }

        public static bool Get(string key, bool defaultValue) => Get_Value(key, defaultValue);
        public static double Get(string key, double defaultValue) => Get_Value(key, defaultValue);
        public static int Get(string key, int defaultValue) => Get_Value(key, defaultValue);
        public static float Get(string key, float defaultValue) => Get_Value(key, defaultValue);
        public static long Get(string key, long defaultValue) => Get_Value(key, defaultValue);
        public static string Get(string key, string defaultValue) => Get_Value(key, defaultValue);
        public static DateTime Get(string key, DateTime defaultValue) => Get_Value(key, defaultValue);

        public static void Set(string key, bool value) => Set_Value(key, value);
        public static void Set(string key, double value) => Set_Value(key, value);
        public static void Set(string key, int value) => Set_Value(key, value);
        public static void Set(string key, float value) => Set_Value(key, value);
        public static void Set(string key, long value) => Set_Value(key, value);
        public static void Set(string key, string value) => Set_Value(key, value);
        public static void Set(string key, DateTime value) => Set_Value(key, value);

        private static T Get_Value<T>(string key, T defaultValue)
        {
            lock (Preferences_Lock)
            {
                if (!Data.TryGetValue(key, out string[] Entry))
                {
                    return defaultValue;
                }
                // For example, Set("volume", 0.5) stores "Double"; a later Get("volume", 0) asks
                // for "Int32" and throws instead of converting.
                if (Entry[0] != typeof(T).Name)
                {
                    throw new InvalidCastException("Preference " + key + " is " + Entry[0] + ", not " + typeof(T).Name);
                }
                return (T)From_Text(Entry[0], Entry[1]);
            }
        }

        private static void Set_Value<T>(string key, T value)
        {
            lock (Preferences_Lock)
            {
                // A null string removes the key, as on the phone.
                if (value == null)
                {
                    // Only the string overload can reach this branch, since the other overloads
                    // pass value types that are never null. The file is rewritten even when the
                    // key was not there.
                    Data.Remove(key);
                }
                else
                {
                    // For example, Set("count", 5) stores ["Int32", "5"], and Set("on", true)
                    // stores ["Boolean", "True"], which bool.Parse reads back.
                    Data[key] = new[] { typeof(T).Name, To_Text(value) };
                }
                Write();
            }
        }

        private static string To_Text(object value)
        {
            if (value is DateTime Date_Value)
            {
                // ToBinary keeps the DateTimeKind.
                return Date_Value.ToBinary().ToString(CultureInfo.InvariantCulture);
            }
            if (value is double Double_Value)
            {
                // The "R" format gives text that parses back to the same double, so a stored value
                // comes back exactly.
                return Double_Value.ToString("R", CultureInfo.InvariantCulture);
            }
            if (value is float Float_Value)
            {
                return Float_Value.ToString("R", CultureInfo.InvariantCulture);
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static object From_Text(string Type_Name, string Text)
        {
            switch (Type_Name)
            {
                // The cases match the typeof(T).Name values that Set_Value writes. "String" falls
                // to the default case and returns the text unchanged.
                case nameof(Boolean): return bool.Parse(Text);
                case nameof(Double): return double.Parse(Text, CultureInfo.InvariantCulture);
                case nameof(Int32): return int.Parse(Text, CultureInfo.InvariantCulture);
                case nameof(Single): return float.Parse(Text, CultureInfo.InvariantCulture);
                case nameof(Int64): return long.Parse(Text, CultureInfo.InvariantCulture);
                // Reverses the ToBinary form written by To_Text, so the restored DateTime has its
                // DateTimeKind as well as its ticks.
                case nameof(DateTime): return DateTime.FromBinary(long.Parse(Text, CultureInfo.InvariantCulture));
                default: return Text;
            }
        }
    }
}
