/*
 * A SQLite table mapping that holds one scheduled local notification per row: its text, its time
 * and its Android look.
 */
using System;
using SQLite;

namespace PrivaLix.db
{
    /// <summary>
    /// SQLite row of a scheduled local notification; Notification_List_ID is the notification's
    /// own ID, given by the caller.
    /// </summary>
    [Table("notification_list")]
    public class table_notification_list
    {
        /// <summary>
        /// There is no AutoIncrement, so a second row with an ID that is already stored clashes
        /// with the first.
        /// </summary>
        [PrimaryKey]
        public int Notification_List_ID { get; set; }
        /// <summary>
        /// The index speeds up finding or removing every notification of one type.
        /// </summary>
        [Indexed]
        public string Notification_List_Type { get; set; }
        public string Notification_List_Key { get; set; }
        public string Notification_List_Interval { get; set; }
        public string Notification_List_Title { get; set; }
        public string Notification_List_Message { get; set; }
        public int Notification_List_Vibration { get; set; }
        public DateTime Notification_List_DateTime_Local { get; set; }
        public string Notification_List_Android_Channel_ID { get; set; }
        public int Notification_List_Android_Color { get; set; }
        public int Notification_List_Android_LED_Color { get; set; }
        public string Notification_List_Android_Icon_Name { get; set; }
    }
}
