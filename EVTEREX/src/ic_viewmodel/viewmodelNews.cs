/*
 * Wraps a table_news_list row for display and derives three views of its HTML text, split on the
 * "<!--more-->" marker: a short plain-text teaser, a flag for the read-more link, and the full
 * text. Each derived getter needs News_Text to be non-null.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using PrivaLix;
using EVTEREX.ic_db;

namespace EVTEREX.ic_viewmodel
{
    public class viewmodelNews
    {
        public int News_ID { get; set; } = 0;
        public string News_Title { get; set; }
        public string News_Text { get; set; }
        
        public string News_Text_Short {
            get
            {
                string Text = News_Text;
                if (Text.Contains("<!--more-->"))
                {
                    // Only the part before the first marker is kept. Example:
                    // "<p>Intro</p><!--more--><p>Rest</p>" gives "Intro" once the tags are
                    // removed.
                    var News_Text_Explode = Text.Split("<!--more-->", StringSplitOptions.None);
                    Text = News_Text_Explode[0];
                }

                // The non-greedy pattern removes each tag on its own and keeps the text between
                // tags.
                return Regex.Replace(Text, @"<.*?>", string.Empty);
            }
        }
        
        public bool News_Text_Read_Move_Visible
        {
            get
            {
                if (News_Text.Contains("<!--more-->"))
                {
                    return true;
                }

                return false;
            }
        }
        
        public string News_Text_Full {
            get
            {
                // Removes every marker but keeps the HTML.
                return News_Text.Replace("<!--more-->", "");
            }
        }
        
        public DateTime News_DateTime { get; set; }
        /// <summary>
        /// Formatted with CoreClock.Clock_Format_Local on each read.
        /// </summary>
        public string News_DateTime_Nice { get { return CoreClock.getDate(News_DateTime, CoreClock.Clock_Format_Local); } }

        public viewmodelNews(EVTEREX.ic_db.table_news_list News_Data_In)
        {
            News_ID = News_Data_In.News_ID;
            News_Title = News_Data_In.News_Title;
            News_Text = News_Data_In.News_Text;
            News_DateTime = News_Data_In.News_DateTime;

        }
    }
}
