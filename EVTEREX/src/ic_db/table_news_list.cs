/*
 * Maps the news_list table: each entry has an auto-incremented News_ID, a title, a text and a
 * timestamp.
 */
using System;

using SQLite;

namespace EVTEREX.ic_db
{
    [Table("news_list")]
    public class table_news_list
    {
        [PrimaryKey, AutoIncrement]
        public int News_ID { get; set; }
        public string News_Title { get; set; }
        public string News_Text { get; set; }
        public DateTime News_DateTime { get; set; }
    }
}
