using System;
using SQLite;

namespace PrivaLix.db
{
    /// <summary>
    /// SQLite row of a stored picture (e.g. the user's profile picture): where it belongs (area
    /// and its ID), its local file and its sync state with the server (status "Active" or
    /// "Delete", hash, times in UTC).
    /// </summary>
    [Table("picture_list")]
    public class table_picture_list
    {
        [PrimaryKey, AutoIncrement]
        public int Picture_ID { get; set; }
        public string Picture_Hash_For_Server { get; set; }
        public string Picture_Area { get; set; }
        public int Picture_Area_ID { get; set; }
        public string Picture_Area_Get_Resync { get; set; }
        public string Picture_Path_Local { get; set; }
        public DateTime Picture_Insert_DateTime { get; set; }
        public DateTime Picture_Last_Update_DateTime { get; set; }
        public DateTime Picture_Last_Server_Sync_DateTime { get; set; }
        public string Picture_Status_For_Server { get; set; }
    }
}
