using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using PrivaLix.config;
using PrivaLix.debug;
using PrivaLix.interfaces;
using PrivaLix.layer;
using PrivaLix.viewmodel;
using SQLite;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PrivaLix
{
    /// <summary>
    /// The app's SQLite database (sqlite-net) in the data folder: the library's tables plus the
    /// app's (App_Databases). Initialize opens it, creates a fresh one (from a prefilled copy that
    /// the app ships as an embedded resource named DB_Name, if any), renews the tables when
    /// DB_Version_Now is higher than the file's version, and calls the app's IDB_Manager hooks.
    /// Its state is told through CoreDB_Property. Every call is serialised on one connection.
    /// </summary>
    public static class CoreDB
    {
        private static readonly object DB_Lock = new object();
        private static SQLiteConnection DB_Connection;

        public static viewmodelCoreDB CoreDB_Property { get; } = new viewmodelCoreDB();

        public static string DB_Name { get; set; } = "privalix.db3";

        /// <summary>
        /// The schema version the app wants; kept in the file's user_version.
        /// </summary>
        public static int DB_Version_Now { get; set; } = 1;

        /// <summary>
        /// The file's version when Initialize opened it (0 for a fresh file).
        /// </summary>
        public static int DB_Version_At_Start { get; private set; }

        /// <summary>
        /// Runs Initialize's work on a pool thread (showing the initialising layer meanwhile).
        /// </summary>
        public static bool DB_Connection_Run_In_Task { get; set; } = true;

        /// <summary>
        /// The app's tables: name to sqlite-net row type.
        /// </summary>
        public static Dictionary<string, Type> App_Databases { get; set; } = new Dictionary<string, Type>();

        /// <summary>
        /// App tables that come filled (from the prefilled copy or the server) and stay on a wipe.
        /// </summary>
        public static List<string> App_Databases_Prefilled { get; set; } = new List<string>();

        private static readonly Dictionary<string, Type> Core_Databases = new Dictionary<string, Type>()
        {
            { "stat_sync", typeof(db.table_stat_sync) },
            { "picture_list", typeof(db.table_picture_list) },
            { "notification_list", typeof(db.table_notification_list) },
        };

        private static IEnumerable<KeyValuePair<string, Type>> All_Databases
        {
            get
            {
                return Core_Databases.Concat(App_Databases);
            }
        }

        public static string Get_Path_Right_Now()
        {
            return Path.Combine(FileSystem.AppDataDirectory, DB_Name);
        }

        public static void Initialize()
        {
            CoreLog.debug("CoreDB Initialize " + Get_Path_Right_Now());
            CoreDB_Property.Initialize_Finish = false;
            CoreDB_Property.Initialize_Start = true;
            if (DB_Connection_Run_In_Task)
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    // The layer closes itself when Initialize_Finish turns true.
                    if (!CoreDB_Property.Initialize_Finish)
                    {
                        CoreDB_Property.Layer_Initial = new layerDB_Is_Initaling_Right_Now();
                        CoreViewmodel.CoreLayerNavigation_Instance.Open(CoreDB_Property.Layer_Initial);
                    }
                });
                Task.Run(() => Initialize_Run());
            }
            else
            {
                Initialize_Run();
            }
        }

        private static void Initialize_Run()
        {
            CorePerformance.Track("CoreDB Initialize_Run", true);
            try
            {
                string DB_Path = Get_Path_Right_Now();
                bool Is_Fresh = !File.Exists(DB_Path);
                bool Is_Hardcopy = Is_Fresh && Copy_Prefilled_DB(DB_Path);

                lock (DB_Lock)
                {
                    DB_Connection?.Close();
                    DB_Connection = new SQLiteConnection(DB_Path, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex, storeDateTimeAsTicks: false);
                }

                // A file that SQLite cannot read as a database asks the user for the repair.
                if (!Is_Fresh && !Check_Integrity())
                {
                    CoreLog.debug("CoreDB Initialize DB is corrupt");
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        CoreDB_Property.Layer_Repaired = new layerDB_Must_Be_Repaired();
                        CoreViewmodel.CoreLayerNavigation_Instance.Open(CoreDB_Property.Layer_Repaired);
                    });
                    return;
                }

                DB_Version_At_Start = Is_Hardcopy || !Is_Fresh ? ExecuteScalar<int>("PRAGMA user_version") : 0;
                CoreLog.debug("CoreDB Initialize fresh " + Is_Fresh + " hardcopy " + Is_Hardcopy + " version " + DB_Version_At_Start + " now " + DB_Version_Now);

                if (Is_Fresh && !Is_Hardcopy)
                {
                    Create_Tables();
                    Set_Version();
                    CoreDB_Property.DB_Fresh_Created = true;
                }
                else if (DB_Version_At_Start < DB_Version_Now)
                {
                    DB_Manager()?.Migrate_DB_Check_Before_Renew();
                    // sqlite-net adds the missing tables and columns and keeps the rows.
                    Create_Tables();
                    DB_Manager()?.Migrate_DB_Check_After_Renew();
                    Set_Version();
                    CoreDB_Property.DB_Renewed = true;
                }

                if (Is_Hardcopy)
                {
                    DB_Manager()?.DB_Is_Hardcopy();
                }

                CoreDB_Property.DB_Is_Filled = Prefilled_Tables_Have_Rows();
                CoreDB_Property.DB_Is_Perfect = true;
                CoreDB_Property.Initialize_Finish = true;

                // Empty prefilled tables are filled from the server.
                if (!CoreDB_Property.DB_Is_Filled)
                {
                    DB_Manager()?.Fill_Empty_DB_Force();
                }
                DB_Manager()?.DB_Is_Startet();
            }
            catch (Exception e)
            {
                CoreExceptionHandler.SentryCoreB7Exception(e);
            }
            CorePerformance.Track("CoreDB Initialize_Run", false);
        }

        private static IDB_Manager DB_Manager()
        {
            try
            {
                return DependencyService.Get<IDB_Manager>();
            }
            catch (Exception)
            {
                // Without a platform (e.g. a test host) there is no app to call.
                return null;
            }
        }

        /// <summary>
        /// Copies the app's prefilled database (embedded resource ending in "." + DB_Name).
        /// </summary>
        private static bool Copy_Prefilled_DB(string DB_Path)
        {
            if (App_Databases_Prefilled.Count == 0 || CoreConfig.Project_Assembly == null)
            {
                return false;
            }
            string Resource_Name = CoreConfig.Project_Assembly.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith("." + DB_Name, StringComparison.OrdinalIgnoreCase));
            if (Resource_Name == null)
            {
                return false;
            }
            using (Stream Source = CoreConfig.Project_Assembly.GetManifestResourceStream(Resource_Name))
            using (FileStream Target = File.Create(DB_Path))
            {
                Source.CopyTo(Target);
            }
            CoreLog.debug("CoreDB Copy_Prefilled_DB " + Resource_Name);
            return true;
        }

        private static bool Check_Integrity()
        {
            try
            {
                return ExecuteScalar<string>("PRAGMA quick_check") == "ok";
            }
            catch (SQLiteException e)
            {
                CoreLog.debug("CoreDB Check_Integrity " + e.Message);
                return false;
            }
        }

        private static void Create_Tables()
        {
            foreach (KeyValuePair<string, Type> Table in All_Databases)
            {
                CreateTable(Table.Value);
            }
        }

        private static void Set_Version()
        {
            Execute("PRAGMA user_version = " + DB_Version_Now.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        private static bool Prefilled_Tables_Have_Rows()
        {
            foreach (string Table_Name in App_Databases_Prefilled)
            {
                if (ExecuteScalar<int>("select count(*) from \"" + Table_Name.Replace("\"", "\"\"") + "\"") == 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The repair: the broken file is set aside (.corrupt) and a fresh database is built.
        /// </summary>
        public static void DB_Is_Currupt()
        {
            CoreLog.debug("CoreDB DB_Is_Currupt");
            try
            {
                CoreDB_Property.DB_Is_Perfect = false;
                string DB_Path = Get_Path_Right_Now();
                lock (DB_Lock)
                {
                    DB_Connection?.Close();
                    DB_Connection = null;
                    if (File.Exists(DB_Path))
                    {
                        File.Move(DB_Path, DB_Path + ".corrupt", true);
                    }
                    foreach (string Companion in new[] { "-wal", "-shm", "-journal" })
                    {
                        if (File.Exists(DB_Path + Companion))
                        {
                            File.Delete(DB_Path + Companion);
                        }
                    }
                }
                Initialize_Run();
                CoreDB_Property.DB_Repaired = true;
            }
            catch (Exception e)
            {
                CoreExceptionHandler.SentryCoreB7Exception(e);
            }
        }

        /// <summary>
        /// Empties the user's data (the app's tables that are not prefilled, and the pictures).
        /// </summary>
        public static void Wipe_DB_To_Factory_Setting()
        {
            CoreLog.debug("CoreDB Wipe_DB_To_Factory_Setting");
            foreach (KeyValuePair<string, Type> Table in App_Databases)
            {
                if (!App_Databases_Prefilled.Contains(Table.Key))
                {
                    DeleteAll(Table.Value);
                }
            }
            DeleteAll(typeof(db.table_picture_list));
        }

        /// <summary>
        /// Writes clean_DB_Name beside the database: the same schema and prefilled tables, no user
        /// data, e.g. to ship as the app's prefilled copy.
        /// </summary>
        public static string Create_Clean_DB_For_Copy()
        {
            string Clean_Path = Path.Combine(FileSystem.AppDataDirectory, "clean_" + DB_Name);
            if (File.Exists(Clean_Path))
            {
                File.Delete(Clean_Path);
            }
            Execute("VACUUM INTO ?", Clean_Path);
            using (var Clean_Connection = new SQLiteConnection(Clean_Path))
            {
                foreach (KeyValuePair<string, Type> Table in All_Databases)
                {
                    if (!App_Databases_Prefilled.Contains(Table.Key))
                    {
                        Clean_Connection.DeleteAll(Clean_Connection.GetMapping(Table.Value));
                    }
                }
                Clean_Connection.Execute("VACUUM");
            }
            CoreLog.debug("CoreDB Create_Clean_DB_For_Copy " + Clean_Path);
            return Clean_Path;
        }

        /// <summary>
        /// Asks the user to refresh the prefilled data (a newer version is on the server).
        /// </summary>
        public static void Layer_Show_Refresh()
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                CoreDB_Property.Layer_Refresh = new layerDB_Must_Be_Refreshed();
                CoreViewmodel.CoreLayerNavigation_Instance.Open(CoreDB_Property.Layer_Refresh);
            });
        }

        /// <summary>
        /// Makes a text safe to store as a value: trimmed, without control characters.
        /// </summary>
        public static string Escape(string Text)
        {
            if (Text == null)
            {
                return "";
            }
            return new string(Text.Where(c => !char.IsControl(c)).ToArray()).Trim();
        }

        private static SQLiteConnection Connection
        {
            get
            {
                if (DB_Connection == null)
                {
                    throw new InvalidOperationException("CoreDB is not initialised");
                }
                return DB_Connection;
            }
        }

        public static List<T> Query<T>(string query, params object[] args) where T : new()
        {
            lock (DB_Lock)
            {
                return Connection.Query<T>(query, args);
            }
        }

        public static T ExecuteScalar<T>(string query, params object[] args)
        {
            lock (DB_Lock)
            {
                return Connection.ExecuteScalar<T>(query, args);
            }
        }

        public static int Execute(string query, params object[] args)
        {
            lock (DB_Lock)
            {
                return Connection.Execute(query, args);
            }
        }

        public static int Insert(object obj)
        {
            lock (DB_Lock)
            {
                return Connection.Insert(obj);
            }
        }

        public static int InsertAll(IEnumerable objects, bool runInTransaction = true)
        {
            lock (DB_Lock)
            {
                return Connection.InsertAll(objects, runInTransaction);
            }
        }

        public static int InsertOrReplace(object obj)
        {
            lock (DB_Lock)
            {
                return Connection.InsertOrReplace(obj);
            }
        }

        public static int Update(object obj)
        {
            lock (DB_Lock)
            {
                return Connection.Update(obj);
            }
        }

        public static int Delete(object obj)
        {
            lock (DB_Lock)
            {
                return Connection.Delete(obj);
            }
        }

        private static int DeleteAll(Type Table_Type)
        {
            lock (DB_Lock)
            {
                return Connection.DeleteAll(Connection.GetMapping(Table_Type));
            }
        }

        public static CreateTableResult CreateTable(Type Table_Type)
        {
            lock (DB_Lock)
            {
                return Connection.CreateTable(Table_Type);
            }
        }

        public static int DropTable(TableMapping Table_Mapping)
        {
            lock (DB_Lock)
            {
                return Connection.DropTable(Table_Mapping);
            }
        }

        public static bool TableExists(string Table_Name)
        {
            return ExecuteScalar<int>("select count(*) from sqlite_master where type='table' and name=?", Table_Name) > 0;
        }
    }
}
