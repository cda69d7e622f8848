/*
 * Builds the yearly calendar tabs and exposes the year page's child-benefit texts.
 * Refresh_All_Tabs fills a dictionary keyed by a translated title with one or two year tabs and
 * hands it to the shared global page model through a main-thread post. It runs on construction if
 * the global year dictionary is empty, and again when Child_Benefit_End_Number or the global child
 * list changes. Selected_Tab reads back from that same global dictionary by the selected index.
 * Dispose detaches the handlers the constructor added.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using System.Diagnostics;

using Newtonsoft.Json;
using SQLite;
using Xamarin.Forms;
using EVTEREX.ic_helper;

// for debug
using PrivaLix.debug;
using PrivaLix;
using PrivaLix.helper;

namespace EVTEREX.evnetixmodel
{
    public class Pagemodel_Calender_Year : System.ComponentModel.INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Copies the delegate into a local first, so an unsubscribe on another thread between the
        /// null check and the call cannot cause a null dereference.
        /// </summary>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            CoreLog.debug("Pagemodel_Calender_Year OnPropertyChanged " + e.PropertyName, false);
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Stores the value and raises PropertyChanged only when the default equality comparer
        /// finds a difference. The name string must match the property for bindings to react.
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
        /// Unsubscribes the three handlers added in the constructor. Until then, the shared objects
        /// keep this instance alive and keep rebuilding its tabs.
        /// </summary>
        public void Dispose()
        {
            CoreViewmodel.CoreRun_Instance.PropertyChanged -= CoreRun_Instance_PropertyChanged;
            Pagemodel_Holder.Pagemodel_Global_Instance.PropertyChanged -= Global_PropertyChanged;
            CrossCoreAds.On_NoAds_Change -= Ad_List_PropertyChanged;
        }

        public ObservableCollection<TabItem> Tab_Page_List = new ObservableCollection<TabItem>();
        private bool ad_Textlink_Visible = true;

        public Pagemodel_Calender_Year()
        {
            try
            {
                if (Initialized)
                {
                    return;
                }
                Initialized = true;
                CoreLog.debug("Pagemodel_Calender_Year init");

                CoreViewmodel.CoreRun_Instance.PropertyChanged += CoreRun_Instance_PropertyChanged;
                Pagemodel_Holder.Pagemodel_Global_Instance.PropertyChanged += Global_PropertyChanged;
                CrossCoreAds.On_NoAds_Change += Ad_List_PropertyChanged;

                // Tabs are built only when the global year dictionary is empty. Otherwise the
                // existing global tabs stay until one of the subscribed events fires.
                if (Pagemodel_Holder.Pagemodel_Global_Instance.Tab_Calender_Year.Count == 0)
                {
                    Refresh_All_Tabs();
                }

            }
            catch (Exception e) { CoreExceptionHandler.SentryException(e, true); }
        }


        /// <summary>
        /// Only Child_Benefit_End_Number triggers a rebuild. Because Refresh_All_Tabs is posted to
        /// the main thread, this try/catch guards only the posting, not the rebuild itself.
        /// </summary>
        private void CoreRun_Instance_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                CoreLog.debug("Pagemodel_Calender_Year CoreRun_Instance_PropertyChanged " + e.PropertyName);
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
        /// Rebuilds synchronously on the raising thread with no try/catch, so an exception
        /// propagates to whoever raised Child_List_OC.
        /// </summary>
        private void Global_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            CoreLog.debug("Pagemodel_Calender_Year Global_PropertyChanged " + e.PropertyName);
            switch (e.PropertyName)
            {
                case "Child_List_OC":
                    Refresh_All_Tabs();
                    break;

            }
        }
        private void Ad_List_PropertyChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Example: in 2024 with Got_New_Pay_Date_New_Year set, two tabs are added for 2024 and
        /// 2025, titled with the Nav_Year_List translation followed by " 2024" and " 2025". With
        /// the flag clear, a single tab for 2024 is added, titled with the translation alone.
        /// </summary>
        private void Refresh_All_Tabs()
        {
            Dictionary<string, ic_tabmodel.tabmodelCalender_Year> Tabs = new Dictionary<string, ic_tabmodel.tabmodelCalender_Year>();
            DateTime date = CoreClock.DateTimeNow(CoreClock.Clock_Format_Local);
            string title = "";
            string date_title = "";
            //for begin of data in jan and feb (if new year is true, to show 9 before starting year)
            if (Pagemodel_Holder.Pagemodel_Main_Instance.Got_New_Pay_Date_New_Year)
            {
                title = " " + date.Year.ToString();
                date_title = Translator.Instance["Nav_Year_List"] + title;
                // Dictionary.Add throws on a duplicate key, so a title already present is skipped.
                if (!Tabs.ContainsKey(date_title))
                {
                    Tabs.Add(date_title, new ic_tabmodel.tabmodelCalender_Year(date.Year));
                }
                // Advances to the next year, so the tab added below uses the following year for
                // both its title and its year value.
                date = date.AddYears(1);
                title = " " + date.Year.ToString();
            }

            // ---- Prepare new Tab - Title ---------------------------------------------
            date_title = Translator.Instance["Nav_Year_List"] + title;

            if (!Tabs.ContainsKey(date_title))
            {
                Tabs.Add(date_title, new ic_tabmodel.tabmodelCalender_Year(date.Year));
            }

            // The local shadows the field, so the assignment needs this. Replacing the plain field
            // raises no PropertyChanged.
            ObservableCollection<TabItem> Tab_Page_List = new ObservableCollection<TabItem>();
            this.Tab_Page_List = Tab_Page_List;

            // Switch focus back to global object 
            Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
            {
                // Runs on the main thread after this method has returned, so Tab_Calender_Year
                // briefly keeps the previous dictionary.
                Pagemodel_Holder.Pagemodel_Global_Instance.Tab_Calender_Year=Tabs;
            });
        }

        /// <summary>
        /// Reads the global dictionary this class fills. Tab_Page_Selected is a position in its
        /// enumeration order, and ElementAt throws ArgumentOutOfRangeException when that position
        /// is out of range.
        /// </summary>
        public ic_tabmodel.tabmodelCalender_Year Selected_Tab
        {
            get
            {
                return Pagemodel_Holder.Pagemodel_Global_Instance.Tab_Calender_Year.ElementAt(Pagemodel_Holder.Pagemodel_Global_Instance.Tab_Page_Selected).Value;
            }
        }

        private void Refresh_Ad_View()
        {
        }

        public bool Ad_Textlink_Visible
        {
            get { return ad_Textlink_Visible; }
            set { SetPropertyField("Ad_Textlink_Visible", ref ad_Textlink_Visible, value); }
        }
        /// <summary>
        /// True when the stored setting is empty or exactly "50". A null setting matches neither
        /// comparison and gives false.
        /// </summary>
        public bool Child_Benefit_End_Number_Change_Box_Visible
        {
            get
            {
                if ((CoreRun.Get<string>("Child_Benefit_End_Number") == "") || (CoreRun.Get<string>("Child_Benefit_End_Number") == "50"))
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Every read returns a new Command that navigates to the page registered as
        /// pageChild_Benefit_Number.
        /// </summary>
        public ICommand Child_Benefit_End_Number_Change_Command
        {
            get
            {
                return new Command(() =>
                {
                    CoreMenu.Navigate_To("pageChild_Benefit_Number");
                });
            }
        }
        /// <summary>
        /// The exact opposite of Child_Benefit_End_Number_Change_Box_Visible: false for an empty or
        /// "50" setting, true otherwise, including when the setting is null.
        /// </summary>
        public bool Year_Payout_Text_Box_Text_Visible
        {
            get
            {
                if ((CoreRun.Get<string>("Child_Benefit_End_Number") == "") || (CoreRun.Get<string>("Child_Benefit_End_Number") == "50"))
                {
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// string.Format inserts the stored setting at placeholder {0} of the translated
        /// Year_Payout_Text template. A null setting is inserted as an empty string, and a template
        /// that uses an index above 0 throws FormatException.
        /// </summary>
        public string Year_Payout_Text_Box_Text
        {
            get
            {
                return string.Format(Translator.Instance["Year_Payout_Text"], CoreRun.Get<string>("Child_Benefit_End_Number"));
            }
        }
    }

}
