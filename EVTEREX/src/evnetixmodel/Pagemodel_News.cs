/*
 * Backs the news page. It loads rows from the local news_list table, newest first, into an
 * observable list that is assigned on the UI thread. A background task fetches news from the API
 * when CoreClock.getDaysDiffs reports at least one day since the stored
 * "News_Last_Update_DateTime". A successful fetch replaces the whole table and reloads the list.
 * When there is no timestamp or no stored news, the timestamp is set two days back so that the
 * next check fetches.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;

using PrivaLix;
using PrivaLix.config;
using PrivaLix.debug;
using PrivaLix.helper;

using EVTEREX.ic_db;
using EVTEREX.ic_viewmodel;
using System.Collections.ObjectModel;

using Newtonsoft.Json.Linq;
using Xamarin.Essentials;

namespace EVTEREX.evnetixmodel
{
    public class Pagemodel_News : INotifyPropertyChanged
    {
        private bool Initialized = false;

        #region Changed Stuff
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            CoreLog.debug("Pagemodel_News OnPropertyChanged " + e.PropertyName);
            PropertyChangedEventHandler handler = PropertyChanged;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected void SetPropertyField<T>(string propertyName, ref T field, T newValue)
        {
            if (!EqualityComparer<T>.Default.Equals(field, newValue))
            {
                field = newValue;
                OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        /// <summary>
        /// Has nothing to release; Pagemodel_Holder.Reset_All calls it before dropping the
        /// instance.
        /// </summary>
        public void Dispose()
        {

        }

        // Data Start ////////////////////////////////////////////////////////////////////////////////
        // Property --------------------------------------------------------------------------------
        //
        // Property - Lists
        private ObservableCollection<viewmodelNews> news_List_OC = new ObservableCollection<viewmodelNews>();
        // Data End //////////////////////////////////////////////////////////////////////////////////

        // Constructor Start /////////////////////////////////////////////////////////////////////////
        // Method - Constructor --------------------------------------------------------------------
        //
        public Pagemodel_News()
        {
            try
            {
                if (!Initialized)
                {
                    Initialized = true;
                    CoreLog.debug("Pagemodel_News init");
                    // Called without await. The method contains no await, so it runs to completion
                    // right here, and only the list assignment is deferred to the UI thread.
                    Refresh_News_List();

                    // Runs the network check on the thread pool so the constructor does not wait
                    // for the request; any result or exception of the task is not observed here.
                    Task.Run(async () =>
                    {
                        Check_Refresh_Content();
                    });
                }
            }
            catch (Exception e)
            {
                CoreExceptionHandler.SentryException(e);
            }
        }
        // Constructor End ///////////////////////////////////////////////////////////////////////////

        // Setter Start //////////////////////////////////////////////////////////////////////////////
        // Setter - Lists --------------------------------------------------------------------------
        public ObservableCollection<viewmodelNews> News_List_OC
        {
            get { return news_List_OC; }
            set { news_List_OC = value; OnPropertyChanged(new PropertyChangedEventArgs("News_List_OC")); }
        }
        // Setter End ////////////////////////////////////////////////////////////////////////////////

        // Method: News ----------------------------------------------------------------------------
        async Task<bool> Refresh_News_List()
        {
            try
            {
                CoreLog.debug("Pagemodel_News Refresh_News_List");
                // This local shadows the property. The whole collection is built first and then
                // assigned once, so the UI sees a single replacement instead of item-by-item adds.
                ObservableCollection<viewmodelNews> News_List_OC = new ObservableCollection<viewmodelNews>();

                // "where 1" matches every row; News_DateTime DESC puts the newest item first.
                String SQL_Statement = "SELECT * FROM news_list where 1 order by "
                    + "News_DateTime DESC";

                List<table_news_list> Table_News_List = CoreDB.Query<table_news_list>(SQL_Statement);
                if (Table_News_List.Count > 0)
                {
                    foreach (table_news_list NewsItem in Table_News_List)
                    {
                        News_List_OC.Add(new viewmodelNews(NewsItem));
                    }
                }
                else
                {
                    // An empty table sets the timestamp two days back, so the next check sees a
                    // difference of 2 days, which is at least 1, and fetches.
                    CoreRun.Save<DateTime>("News_Last_Update_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC).AddDays(-2.0));
                }

                // Queued to the UI thread because this method also runs from the background task
                // through Check_Refresh_Content.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    this.News_List_OC = News_List_OC;
                });

                return true;
            }
            catch (Exception e)
            {
                CoreExceptionHandler.SentryException(e);
            }
            return true;
        }


        void Check_Refresh_Content()
        {
            CoreLog.debug("Pagemodel_News Check_Refresh_Content start");
            try
            {
                // On the first run there is no key yet, so a timestamp two days back forces an
                // immediate fetch.
                if (!CorePreferences.ContainsKey("News_Last_Update_DateTime"))
                {
                    CoreRun.Save<DateTime>("News_Last_Update_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC).AddDays(-2.0));
                }

                DateTime News_Last_Update_DateTime = CoreRun.Get<DateTime>("News_Last_Update_DateTime");
                CoreLog.debug("News_Last_Update_DateTime is " + News_Last_Update_DateTime.ToString());
                if (CoreClock.getDaysDiffs(News_Last_Update_DateTime, CoreClock.Clock_Format_UTC) >= 1)
                {
                    // The timestamp is saved before the request, so a failed request or a status
                    // other than "1" waits at least a day before the next attempt.
                    CoreRun.Save<DateTime>("News_Last_Update_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC));

                    Dictionary<string, object> APIResult = new Dictionary<string, object>();
                    Dictionary<string, string> PostData = new Dictionary<string, string>() { { "page", "kg_news" } };
                    // Posts page=kg_news to the configured API URL and gets the parsed response as
                    // a dictionary.
                    APIResult = CoreAPP_API.PostJSONObjectToURL(CoreConfig.API_URL, PostData, true);

                    if (APIResult.ContainsKey("Status"))
                    {
                        String Status = APIResult["Status"].ToString();
                        // Only status "1" replaces the stored news; any other status, or a missing
                        // one, leaves the table as it is.
                        if (Status == "1")
                        {
                            // Cleanup
                            CoreDB.Execute("delete from news_list where 1");
                            // Insert
                            JArray News_List = (JArray)APIResult["News_List"];
                            // The table is already emptied at this point, so if reading
                            // "News_List" throws, the exception is reported and the table stays
                            // empty until a later fetch succeeds.
                            List<table_news_list> News = News_List.ToObject<List<table_news_list>>();

                            CoreDB.InsertAll(News);
                            // Reloads from the database, which assigns a new collection on the UI
                            // thread.
                            Refresh_News_List();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are reported and swallowed; the calling task would not observe them
                // anyway.
                CoreExceptionHandler.SentryException(e);
            }
        }
    }
}
