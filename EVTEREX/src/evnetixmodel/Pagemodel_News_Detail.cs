/*
 * Holds one news item for a detail screen and exposes its title, an HTML page for a web view and a
 * date as bindable properties. Every setter goes through SetPropertyField, so PropertyChanged is
 * raised only when a value really changes. Assigning News_Data pushes the derived values through
 * their own setters, and each one notifies separately.
 */
using System.Collections.Generic;
using System.ComponentModel;
using PrivaLix.debug;
using EVTEREX.ic_viewmodel;
using Xamarin.Forms;

namespace EVTEREX.evnetixmodel
{
    /// <summary>
    /// Screen model of pageNewsDetail. pageNews sets News_Data before it opens the page; title,
    /// web view text and date follow from it.
    /// </summary>
    public class Pagemodel_News_Detail : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            CoreLog.debug("Pagemodel_News_Detail OnPropertyChanged " + e.PropertyName, false);
            // The handler is copied first, so a subscriber that leaves between the null check and
            // the call cannot cause a null call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected void SetPropertyField<T>(string propertyName, ref T field, T newValue)
        {
            // The default comparer uses reference equality for HtmlWebViewSource, so each new
            // source object always notifies.
            if (!EqualityComparer<T>.Default.Equals(field, newValue))
            {
                field = newValue;
                OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Nothing is subscribed, so there is nothing to detach.
        /// </summary>
        public void Dispose()
        {
        }

        private viewmodelNews news_Data;
        private string news_Title = "";
        private HtmlWebViewSource news_Webview_Source;
        private string news_DateTime_Nice = "";

        /// <summary>
        /// Setting the news fills title, web view source (the full text with its HTML) and date.
        /// </summary>
        public viewmodelNews News_Data
        {
            get { return news_Data; }
            set
            {
                // News_Data notifies before the derived values are set, so a handler reacting to
                // it still sees the previous title and date.
                SetPropertyField("News_Data", ref news_Data, value);
                // Setting null leaves the previous title, page and date in place.
                if (value != null)
                {
                    News_Title = value.News_Title;
                    // The full text is inserted unchanged, so its markup renders. The charset and
                    // viewport tags make it display as UTF-8 at device width.
                    News_Webview_Source = new HtmlWebViewSource
                    {
                        Html = "<html><head><meta charset=\"UTF-8\"><meta name=\"viewport\" content=\"width=device-width\"/></head><body>" + value.News_Text_Full + "</body></html>"
                    };
                    News_DateTime_Nice = value.News_DateTime_Nice;
                }
            }
        }

        public string News_Title
        {
            get { return news_Title; }
            set { SetPropertyField("News_Title", ref news_Title, value); }
        }

        public HtmlWebViewSource News_Webview_Source
        {
            get { return news_Webview_Source; }
            set { SetPropertyField("News_Webview_Source", ref news_Webview_Source, value); }
        }

        public string News_DateTime_Nice
        {
            get { return news_DateTime_Nice; }
            set { SetPropertyField("News_DateTime_Nice", ref news_DateTime_Nice, value); }
        }
    }
}
