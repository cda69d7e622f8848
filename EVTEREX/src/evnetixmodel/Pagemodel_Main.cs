/*
 * Drives the main page by choosing which content view it shows. The constructor subscribes to the
 * shared global model and queries pay_date_list for a pay date in the current year and, from
 * October on, in the next year, setting two flags. Change_List picks one view: loading, sync,
 * dates-needed, month detail, month list or year. It bases the choice on database readiness,
 * Termin_Version, those flags, the number of children and the stored end number. It then hands the
 * chosen calendar model's tab list to the global model and picks the selected tab. Tab_Page_List
 * only reads through to the global model, and its change events are forwarded from there.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

using PrivaLix;
using PrivaLix.debug;
using PrivaLix.helper;
using PrivaLix.layer;

using EVTEREX.ic_class;
using EVTEREX.ic_db;
using EVTEREX.ic_layer;
using EVTEREX.evnetix;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;
using System.Collections.ObjectModel;

namespace EVTEREX.evnetixmodel
{
    public class Pagemodel_Main : INotifyPropertyChanged
    {
        private bool Initialized = false;

        private bool got_Pay_Date_Year_Now = false;
        private bool got_New_Pay_Date_New_Year = false;

        #region Changed Stuff
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // Logs the name of every raised property before notifying listeners.
            CoreLog.debug("Pagemodel_Main OnPropertyChanged " + e.PropertyName);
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
        
        public void Dispose()
        {
            // Removes the handler that the constructor added; Pagemodel_Holder.Reset_All calls
            // this before discarding the instance.
            Pagemodel_Holder.Pagemodel_Global_Instance.PropertyChanged -= Global_PropertyChanged;
        }

        // Setter Start //////////////////////////////////////////////////////////////////////////////
        // Setter Page -----------------------------------------------------------------------------
        // Setter Page ~ Section -------------------------------------------------------------------
        private String main_Title = "";

        // Setter Page ~ Selector ------------------------------------------------------------------
        private View page_Include_ContentView_Content = new tabSync().Content;

        /// <summary>
        /// Records which branch of Change_List ran last: "Termin", "Termine_Needed", "Other" or
        /// "App_Loading_Right_Now".
        /// </summary>
        public String Fragment_Open = "";

        /// <summary>
        /// Starts as "Detail", so a first Change_List call with a blank argument tries the detail
        /// view.
        /// </summary>
        public String calendar_List_Selected = "Detail";
        public String calendar_List_Is_Open = "";
        // Getter Start //////////////////////////////////////////////////////////////////////////////
        public Pagemodel_Main()
        {
            try
            {
                if (!Initialized)
                {
                    Initialized = true;
                    CoreLog.debug("Pagemodel_Main init");
                    Pagemodel_Holder.Pagemodel_Global_Instance.PropertyChanged += Global_PropertyChanged;

                    // The local year builds a LIKE pattern "Y-%", which matches only Pay_Date text
                    // that begins with that year and a hyphen.
                    DateTime moment = CoreClock.DateTimeNow(CoreClock.Clock_Format_Local);
                    var Get_Pay_Date_This_Year_Check = CoreDB.Query<table_pay_date_list>("select * from "
                            + "pay_date_list where Pay_Date like '" + moment.Year.ToString() + "-%' limit 1");
                    CoreLog.debugJSON("Pagemodel_Main init item this year", Get_Pay_Date_This_Year_Check);
                    if (Get_Pay_Date_This_Year_Check.Count > 0)
                    {
                        Got_Pay_Date_Year_Now = true;
                    }

                    // From October to December, dates for the following year are checked as well.
                    if (moment.Month >= 10)
                    {
                        var Get_Pay_Date_New_Year_Check = CoreDB.Query<table_pay_date_list>("select * from "
                                + "pay_date_list where Pay_Date like '" + ((moment.Year) + 1).ToString() + "-%' order by "
                                + "Child_Pay_Number ASC limit 1");

                        if (Get_Pay_Date_New_Year_Check.Count > 0)
                        {
                            Got_New_Pay_Date_New_Year = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                CoreExceptionHandler.SentryException(e);
            }
        }

        /// <summary>
        /// Only Tab_Page_List is forwarded, under the same name, so bindings to this model's
        /// Tab_Page_List refresh when Change_List replaces the global list.
        /// </summary>
        private void Global_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CoreLog.debug("Pagemodel_Main Global_PropertyChanged " + e.PropertyName);
            if (e.PropertyName == "Tab_Page_List")
            {
                // Overview Page Selection
                OnPropertyChanged(new PropertyChangedEventArgs("Tab_Page_List"));
            }
        }

        /// <summary>
        /// Has no backing field of its own; it always returns the global model's current
        /// collection.
        /// </summary>
        public ObservableCollection<ic_helper.TabItem> Tab_Page_List
        {
            get
            {
                return Pagemodel_Holder.Pagemodel_Global_Instance.Tab_Page_List;
            }
        }


        // Getter Field ----------------------------------------------------------------------------
        public bool Got_Pay_Date_Year_Now
        {
            get { return got_Pay_Date_Year_Now; }
            set { this.SetPropertyField("Got_Pay_Date_Year_Now", ref this.got_Pay_Date_Year_Now, value); }
        }

        public bool Got_New_Pay_Date_New_Year
        {
            get { return got_New_Pay_Date_New_Year; }
            set { this.SetPropertyField("Got_New_Pay_Date_New_Year", ref this.got_New_Pay_Date_New_Year, value); }
        }

        // Getter Field ~ String -------------------------------------------------------------------
        public String Main_Title
        {
            get { return main_Title; }
            set { this.SetPropertyField("Main_Title", ref this.main_Title, value); }
        }

        // Getter Field ~ ContentView --------------------------------------------------------------
        public View Page_Include_ContentView_Content
        {
            get { return page_Include_ContentView_Content; }
            set { this.SetPropertyField("Page_Include_ContentView_Content", ref this.page_Include_ContentView_Content, value); }
        }
        // Calender Selector Start ///////////////////////////////////////////////////////////////////
        // Getter Field ----------------------------------------------------------------------------
        public String Calendar_List_Selected
        {
            get { return calendar_List_Selected; }
            set { this.SetPropertyField("Calendar_List_Selected", ref this.calendar_List_Selected, value); }
        }

        public String Calendar_List_Is_Open
        {
            get { return calendar_List_Is_Open; }
            set { this.SetPropertyField("Calendar_List_Is_Open", ref this.calendar_List_Is_Open, value); }
        }

        // Method: Calender Selector ---------------------------------------------------------------
        public void Change_List(String Calendar_List_Selected_In)
        {
            CoreLog.debug("Pagemodel_Main Change_List " + Calendar_List_Selected_In);
            try
            {
                // While the database is not ready, the else branch shows the loading view.
                if (CoreDB.CoreDB_Property.DB_Is_Perfect)
                {
                    DateTime moment = CoreClock.DateTimeNow(CoreClock.Clock_Format_Local);

                    // Computed once and cached in the global model; later calls reuse it until
                    // something sets it back to 0.
                    if (Pagemodel_Holder.Pagemodel_Global_Instance.Next_Pay_Month == 0)
                    {
                        Pagemodel_Holder.Pagemodel_Global_Instance.Next_Pay_Month = classSystem.SelectPayMonth();
                    }

                    CoreLog.debug("Pagemodel_Main Change_List Child_List_OC Count");

                    // A null or blank argument keeps the previous selection, so the call just
                    // rebuilds the current view.
                    if (!string.IsNullOrWhiteSpace(Calendar_List_Selected_In))
                    {
                        Calendar_List_Selected = Calendar_List_Selected_In;
                    }

                    CoreLog.debug("Pagemodel_Main Change_List Child_List_OC Count2");

                    CoreLog.debug("Pagemodel_Main Change_List Child_List_OC Count3");

                    String Fragment_Load = "";

                    // The same label is tracked again after the try block, so that call runs even
                    // when an exception is caught.
                    CorePerformance.Track("Pagemodel_Main Change_List " + Calendar_List_Selected_In);

                    // Termin_Version 0 shows the sync view no matter what the pay-date flags say.
                    if (CoreRun.Get<int>("Termin_Version") == 0)
                    {
                        Fragment_Load = "Sync_Text";
                        Page_Include_ContentView_Content = new tabSync().Content;
                        Fragment_Open = "Termin";
                    }
                    else if (!Got_Pay_Date_Year_Now)
                    {
                        // There is no pay date for the current year, so the page asks for dates
                        // instead of showing a calendar.
                        Fragment_Load = "Termine_Needed_Title";
                        Main_Title = Translator.Instance["Termine_Needed_Title"];
                        Page_Include_ContentView_Content = new viewTermine_Needed();
                        Fragment_Open = "Termine_Needed";
                    }
                    else
                    {
                        // With no children, "Detail" is remapped before the views are chosen. For
                        // example, an end number of "50" switches to "List", and an end number of
                        // "3" switches to "Year_List".
                        if (Calendar_List_Selected == "Detail" && Pagemodel_Holder.Pagemodel_Global_Instance.Child_List_OC.Count == 0 
                            && CoreRun.Get<String>("Child_Benefit_End_Number") == "50")
                        {
                            Calendar_List_Selected = "List";
                        }

                        if (Calendar_List_Selected == "Detail" && Pagemodel_Holder.Pagemodel_Global_Instance.Child_List_OC.Count == 0
                            && CoreRun.Get<String>("Child_Benefit_End_Number") != "50")
                        {
                            Calendar_List_Selected = "Year_List";
                        }

                        Fragment_Open = "Other";

                        // The detail view needs at least one child and an end number other than
                        // "50". A "Detail" selection that has children and "50" falls through to
                        // the month list.
                        if (Calendar_List_Selected == "Detail" && Pagemodel_Holder.Pagemodel_Global_Instance.Child_List_OC.Count > 0
                            && CoreRun.Get<String>("Child_Benefit_End_Number") != "50")
                        {
                            Calendar_List_Is_Open = "Detail";
                            Main_Title = Translator.Instance["Calendar_Detail_Title"];
                            Page_Include_ContentView_Content = new viewCalender_Month_Detail();
                            // The global setter raises Tab_Page_List, which Global_PropertyChanged
                            // forwards. From now on, the global list is the same object as the
                            // calendar model's list.
                            Pagemodel_Holder.Pagemodel_Global_Instance.Tab_Page_List = Pagemodel_Holder.Pagemodel_Calender_Month_Detail_Instance.Tab_Page_List;
                        }
                        else if (Calendar_List_Selected == "Year_List")
                        {
                            Calendar_List_Is_Open = "Year";
                            Main_Title = Translator.Instance["Calendar_List_Title"];
                            Page_Include_ContentView_Content = new viewCalender_Year();
                            Pagemodel_Holder.Pagemodel_Global_Instance.Tab_Page_List = Pagemodel_Holder.Pagemodel_Calender_Year_Instance.Tab_Page_List;
                        }
                        else
                        {
                            Calendar_List_Is_Open = "List";
                            Main_Title = Translator.Instance["Calendar_List_Title"];
                            Page_Include_ContentView_Content = new viewCalender_Month();
                            Pagemodel_Holder.Pagemodel_Global_Instance.Tab_Page_List = Pagemodel_Holder.Pagemodel_Calender_Month_Instance.Tab_Page_List;
                        }

                        // Overview Page Selection
                        if (Calendar_List_Selected != "Year_List")
                        {
                            // The year view keeps the current tab index. With 12 tabs the index is
                            // Next_Pay_Month, so month 5 gives 5. With 16 tabs, month 3 gives 3 +
                            // 4 = 7 and month 10 gives 10 - 8 = 2. Any other count gives 0.
                            if (Pagemodel_Holder.Pagemodel_Global_Instance.Tab_Page_List.Count == 12)
                            {
                                Pagemodel_Holder.Pagemodel_Global_Instance.Tab_Page_Selected = Pagemodel_Holder.Pagemodel_Global_Instance.Next_Pay_Month;
                            }
                            else if (Pagemodel_Holder.Pagemodel_Global_Instance.Tab_Page_List.Count == 16)
                            {
                                if (Pagemodel_Holder.Pagemodel_Global_Instance.Next_Pay_Month <= 8)
                                {
                                    Pagemodel_Holder.Pagemodel_Global_Instance.Tab_Page_Selected = Pagemodel_Holder.Pagemodel_Global_Instance.Next_Pay_Month + 4;
                                }
                                else
                                {
                                    Pagemodel_Holder.Pagemodel_Global_Instance.Tab_Page_Selected = Pagemodel_Holder.Pagemodel_Global_Instance.Next_Pay_Month - 8;
                                }
                            }
                            else
                            {
                                Pagemodel_Holder.Pagemodel_Global_Instance.Tab_Page_Selected = 0;
                            }
                        }
                    }
                    CoreLog.debug("Pagemodel_Main Change_List finish");
                }
                else
                {
                    // The loading view shows while the database is not ready; a later Change_List
                    // call replaces it.
                    Main_Title = Translator.Instance["App_Name"];
                    Page_Include_ContentView_Content = new PrivaLix.page.pageApp_Loading_Right_Now().Content;
                    Fragment_Open = "App_Loading_Right_Now";
                }
            }
            catch (Exception e)
            {
                // Exceptions are reported and swallowed, and views or titles already set before
                // the failure stay in place.
                CoreExceptionHandler.SentryException(e);
            }

            CorePerformance.Track("Pagemodel_Main Change_List " + Calendar_List_Selected_In);
        }

        public void Clear_Tabs()
        {
            // Clears the global collection in place. That collection is the same object as the
            // chosen calendar model's list, so that list is emptied too, and only
            // CollectionChanged is raised.
            Tab_Page_List.Clear();
        }
    }
}
