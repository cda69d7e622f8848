/*
 * Describes a child row with Children_ columns but carries no sqlite-net attributes, so a mapping
 * would use the class name as the table name and declare no key or index. Unlike table_child_list,
 * Children_Job and Children_Only_Count are strings, the birth date is Children_Birthday_Local, and
 * Children_Last_Age_Update_DateTime has no counterpart.
 */
using System;
using Xamarin.Forms;
using PrivaLix.debug;
using PrivaLix;
using Newtonsoft.Json;
using PrivaLix.config;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using EVTEREX.ic_viewmodel;

using SQLite;

namespace EVTEREX.ic_db
{
    public class table_children_v62
    {
        public int Children_ID { get; set; }
        public string Children_Hash_For_Server { get; set; }
        public int Children_ID_On_Server { get; set; }
        public string Children_Name { get; set; }
        public DateTime Children_Birthday_Local { get; set; }
        public string Children_Job { get; set; }
        public string Children_Only_Count { get; set; }
        public Decimal Children_Supplement_Amount { get; set; }
        public DateTime Children_Supplement_Valid_Till_DateTime { get; set; }
        public DateTime Children_Supplement_Valid_Remember_DateTime { get; set; }
        public DateTime Children_Last_Age_Update_DateTime { get; set; }
        public DateTime Children_Insert_DateTime { get; set; }
        public DateTime Children_Last_Update_DateTime { get; set; }
        public DateTime Children_Last_Server_Sync_DateTime { get; set; }
        public string Children_Status_For_Server { get; set; }
    }
}
