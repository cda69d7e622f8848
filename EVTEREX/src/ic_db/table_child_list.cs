/*
 * Maps the child_list table through sqlite-net attributes. Child_ID is the auto-incremented local
 * key. Child_Hash_For_Server and Child_ID_On_Server are indexed for lookups by server identity.
 * Child_Case and Child_Only_Count are integers here, and supplement amounts are Decimal.
 */
using System;

using SQLite;

namespace EVTEREX.ic_db
{
    [Table("child_list")]
    public class table_child_list
    {
        [PrimaryKey, AutoIncrement]
        public int Child_ID { get; set; }
        [Indexed]
        public string Child_Hash_For_Server { get; set; }
        [Indexed]
        public int Child_ID_On_Server { get; set; }
        public string Child_Name { get; set; }
        public DateTime Child_Birth_Date { get; set; }
        public string Child_Picture_Local { get; set; }
        public int Child_Case { get; set; }
        public int Child_Only_Count { get; set; }
        public Decimal Child_Supplement_Amount { get; set; }
        public DateTime Child_Supplement_Valid_Till_DateTime { get; set; }
        public DateTime Child_Supplement_Valid_Remember_DateTime { get; set; }
        public DateTime Child_Insert_DateTime { get; set; }
        public DateTime Child_Last_Update_DateTime { get; set; }
        public DateTime Child_Last_Server_Sync_DateTime { get; set; }
        public string Child_Status_For_Server { get; set; }
    }
}
