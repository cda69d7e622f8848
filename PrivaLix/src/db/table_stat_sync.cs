using SQLite;

namespace PrivaLix.db
{
    /// <summary>
    /// SQLite row of the usage counters: one per field (e.g. New_App_Start) and local day
    /// (yyyy-MM-dd), counted up by CoreRun.Call_Stats.
    /// </summary>
    [Table("stat_sync")]
    public class table_stat_sync
    {
        [PrimaryKey, AutoIncrement]
        public int Stat_Sync_ID { get; set; }
        [Indexed]
        public string Stat_Sync_Field { get; set; }
        public string Stat_Sync_Date_US { get; set; }
        public int Stat_Sync_Count { get; set; }
    }
}
