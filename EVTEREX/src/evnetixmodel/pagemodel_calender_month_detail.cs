/*
 * Holds the state of the detailed month calendar. That state is a set of detail tabs keyed by
 * title and published to the shared global page model, plus the selected calendar date, its date
 * markers and a news web view source. Construction subscribes to settings, global-model and ad
 * events, which Dispose removes, and builds the tabs only if the global detail list is still
 * empty. A change of Child_Benefit_End_Number or of the global child list rebuilds the tabs, with
 * the final assignment posted to the main thread. The other properties are bindable fields that
 * raise PropertyChanged only when their value changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;

using Newtonsoft.Json;
using SQLite;
using Xamarin.Forms;
using EasyCalendarControl;
using EVTEREX.ic_helper;

// for debug
using PrivaLix.debug;
using PrivaLix;

namespace EVTEREX.evnetixmodel
{
    public class Pagemodel_Calender_Month_Detail : System.ComponentModel.INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Copies the delegate into a local before the null check, so a handler removed on another
        /// thread between the check and the call cannot cause a null dereference.
        /// </summary>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            CoreLog.debug("Pagemodel_Calender_Month_Detail OnPropertyChanged " + e.PropertyName, false);
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Assigns the value and raises PropertyChanged only when EqualityComparer&lt;T&gt;.Default
        /// sees a difference. The string name must equal the public property name for bindings to
        /// update.
        /// </summary>
        protected void SetPropertyField<T>(string propertyName, ref T field, T newValue)
        {
            if (!EqualityComparer<T>.Default.Equals(field, newValue))
            {
                field = newValue;
                OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
            }
        }

        private bool Initialized = false;
        /// <summary>
        /// Removes the handlers added in the constructor. Without this call, the shared objects'
        /// events keep this instance reachable and keep triggering its tab rebuilds.
        /// </summary>
        public void Dispose()
        {
            CoreViewmodel.CoreRun_Instance.PropertyChanged -= CoreRun_Instance_PropertyChanged;
            Pagemodel_Holder.Pagemodel_Global_Instance.PropertyChanged -= Global_PropertyChanged;
            CrossCoreAds.On_NoAds_Change -= Ad_List_PropertyChanged;
        }

        public ObservableCollection<TabItem> Tab_Page_List = new ObservableCollection<TabItem>();
        private bool ad_Textlink_Visible = true;
        /// <summary>
        /// Starts as an empty marker list. Replacing the whole list through
        /// Calendar_Detail_Marker_List_Prepare raises PropertyChanged; changes made inside the list
        /// are not reported by this class.
        /// </summary>
        private Calendar_Date_Marker_List calendar_Detail_Marker_List_Prepare = new Calendar_Date_Marker_List();
        /// <summary>
        /// Set to the local time when the instance is created, not when the page is shown.
        /// </summary>
        private DateTime calendar_Date = CoreClock.DateTimeNow(CoreClock.Clock_Format_Local);
        /// <summary>
        /// Null until something assigns News_Webview_Source.
        /// </summary>
        private HtmlWebViewSource news_Webview_Source;
        private string news_DateTime_Nice = "";
        public Pagemodel_Calender_Month_Detail()
        {
            try
            {
                if (Initialized)
                {
                    return;
                }
                Initialized = true;
                CoreLog.debug("Pagemodel_Calender_Month_Detail init");

                CoreViewmodel.CoreRun_Instance.PropertyChanged += CoreRun_Instance_PropertyChanged;
                Pagemodel_Holder.Pagemodel_Global_Instance.PropertyChanged += Global_PropertyChanged;
                CrossCoreAds.On_NoAds_Change += Ad_List_PropertyChanged;
                Refresh_Ad_View();
                // Tabs are built only when the global detail list has no entries, so an instance
                // created while the list is filled reuses it.
                if (Pagemodel_Holder.Pagemodel_Global_Instance.Tab_Calender_Month_Detail_List.Count == 0)
                {
                    Refresh_All_Tabs();
                }

            }
            catch (Exception e) { CoreExceptionHandler.SentryException(e, true); }
        }

        /// <summary>
        /// Only Child_Benefit_End_Number triggers a rebuild, and it is posted to the main thread.
        /// The surrounding try/catch does not see exceptions raised later inside the posted
        /// Refresh_All_Tabs.
        /// </summary>
        private void CoreRun_Instance_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                CoreLog.debug("Pagemodel_Calender_Month_Detail CoreRun_Instance_PropertyChanged " + e.PropertyName);
                switch (e.PropertyName)
                {
                    case "Child_Benefit_End_Number":
                        Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                        {
                            Refresh_All_Tabs();
                        });
                        break;
                }
            }
            catch (Exception r) { CoreExceptionHandler.SentryException(r, true); }
        }

        /// <summary>
        /// Calls Refresh_All_Tabs synchronously on the raising thread, with no try/catch, so a
        /// failure propagates back to whoever raised Child_List_OC.
        /// </summary>
        private void Global_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            CoreLog.debug("Pagemodel_Calender_Month_Detail Global_PropertyChanged " + e.PropertyName);
            switch (e.PropertyName)
            {
                case "Child_List_OC":
                    Refresh_All_Tabs();
                    break;

            }
        }
        /// <summary>
        /// Called whenever CrossCoreAds raises On_NoAds_Change; it only forwards to
        /// Refresh_Ad_View.
        /// </summary>
        private void Ad_List_PropertyChanged(object sender, EventArgs e)
        {
            Refresh_Ad_View();
        }

        /// <summary>
        /// Example: in 2024 with Got_New_Pay_Date_New_Year set, 16 detail tabs are created:
        /// September to December 2024, then January to December 2025, each titled month name,
        /// space, year. With the flag clear there are 12 tabs dated in 2024, titled by month name
        /// only.
        /// </summary>
        private void Refresh_All_Tabs()
        {
            Dictionary<string, ic_tabmodel.tabmodelCalender_Month_Detail> Tabs = new Dictionary<string, ic_tabmodel.tabmodelCalender_Month_Detail>();
            DateTime date = CoreClock.DateTimeNow(CoreClock.Clock_Format_Local);
            //for begin of data in jan and feb (if new year is true, to show 9 before starting year)
            string year = "";
            string date_title = "";
            if (Pagemodel_Holder.Pagemodel_Main_Instance.Got_New_Pay_Date_New_Year)
            {
                year = " " + date.Year.ToString();
                for (int i = 9; i <= 12; i++)
                {
                    date_title = CoreClock.getMonthName(i, CultureInfo.CurrentCulture, App.CultureInfoDE) + year;
                    if (!Tabs.ContainsKey(date_title))
                    {
                        Tabs.Add(date_title, new ic_tabmodel.tabmodelCalender_Month_Detail(new DateTime(date.Year, i, 1)));
                    }
                }
                // Moves both the dates and the title suffix to the next year for the twelve-month
                // loop below.
                date = date.AddYears(1);
                year = " " + date.Year.ToString();
            }

            for (int i = 1; i <= 12; i++)
            {
                // ---- Prepare new Tab - Title ---------------------------------------------
                date_title = CoreClock.getMonthName(i, CultureInfo.CurrentCulture, App.CultureInfoDE) + year;

                // Skips a title already in the dictionary, since Dictionary.Add would throw on a
                // duplicate key.
                if (!Tabs.ContainsKey(date_title))
                {
                    Tabs.Add(date_title, new ic_tabmodel.tabmodelCalender_Month_Detail(new DateTime(date.Year, i, 1)));
                }
            }

            // The local shadows the field of the same name, so the assignment needs this. The
            // field is plain, so replacing it raises no change event.
            ObservableCollection<TabItem> Tab_Page_List = new ObservableCollection<TabItem>();
            this.Tab_Page_List = Tab_Page_List;

            // Switch focus back to global object 

            Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
            {
                // Executes asynchronously on the main thread, so Tab_Calender_Month_Detail_List
                // still holds the old dictionary when Refresh_All_Tabs returns.
                Pagemodel_Holder.Pagemodel_Global_Instance.Tab_Calender_Month_Detail_List = Tabs;
            });
        }


        private void Refresh_Ad_View()
        {
        }

        /// <summary>
        /// Indexes the global Tab_Calender_Year dictionary by Tab_Page_Selected in enumeration
        /// order. ElementAt throws ArgumentOutOfRangeException for an index that is negative or not
        /// below the count.
        /// </summary>
        public ic_tabmodel.tabmodelCalender_Year Selected_Tab
        {
            get
            {
                return Pagemodel_Holder.Pagemodel_Global_Instance.Tab_Calender_Year.ElementAt(Pagemodel_Holder.Pagemodel_Global_Instance.Tab_Page_Selected).Value;
            }
        }

        public bool Ad_Textlink_Visible
        {
            get { return ad_Textlink_Visible; }
            set { SetPropertyField("Ad_Textlink_Visible", ref ad_Textlink_Visible, value); }
        }


        public Calendar_Date_Marker_List Calendar_Detail_Marker_List_Prepare
        {
            get { return calendar_Detail_Marker_List_Prepare; }
            set { SetPropertyField("Calendar_Detail_Marker_List_Prepare", ref calendar_Detail_Marker_List_Prepare, value); }
        }

        /// <summary>
        /// The inequality test and SetPropertyField both compare the dates, so assigning the same
        /// DateTime raises nothing. DateTime equality compares ticks only, so two values that
        /// differ only in Kind count as equal and raise no event.
        /// </summary>
        public DateTime Calendar_Date
        {
            get { return calendar_Date; }
            set
            {
                if (calendar_Date != value)
                {
                    SetPropertyField("Calendar_Date", ref calendar_Date, value);
                }
            }
        }

        public HtmlWebViewSource News_Webview_Source
        {
            get { return news_Webview_Source; }
            set { SetPropertyField("News_Webview_Source", ref news_Webview_Source, value); }
        }

        /// <summary>
        /// Starts as the empty string rather than null; the setter raises PropertyChanged only on a
        /// real change.
        /// </summary>
        public string News_DateTime_Nice
        {
            get { return news_DateTime_Nice; }
            set { SetPropertyField("News_DateTime_Nice", ref news_DateTime_Nice, value); }
        }
    }
}
