/*
 * Holds bindable state that several page models share: the next pay month, the child list, the
 * current tab list and selected tab index, and three dictionaries of calendar tab models keyed by
 * string. Pagemodel_Holder keeps one instance and never resets it. Pagemodel_Main writes
 * Next_Pay_Month, Tab_Page_List and Tab_Page_Selected and listens to this object's PropertyChanged
 * so that it can forward Tab_Page_List changes. Every setter raises its notification, even when
 * the value has not changed.
 */
using PrivaLix;
using EVTEREX.ic_helper;
using EVTEREX.ic_viewmodel;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace EVTEREX.evnetixmodel
{
    public class Pagemodel_Global : System.ComponentModel.INotifyPropertyChanged
    {
        #region Changed Stuff
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Unlike the other page models, there is no equality check here, so assigning the same
        /// value again still notifies listeners.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        /// <summary>
        /// 0 means "not computed yet"; Pagemodel_Main.Change_List fills it from
        /// classSystem.SelectPayMonth only while it is 0.
        /// </summary>
        private int next_Pay_Month = 0;

        public int Next_Pay_Month
        {
            get { return next_Pay_Month; }
            set { next_Pay_Month = value; OnPropertyChanged("Next_Pay_Month"); }
        }

        // Child start

        private ObservableCollection<viewmodelChild_List_Row> child_List_OC = new ObservableCollection<viewmodelChild_List_Row>();

        public ObservableCollection<viewmodelChild_List_Row> Child_List_OC
        {
            get { return child_List_OC; }
            // Only replacing the whole collection raises this notification; Add and Remove raise
            // only the collection's own CollectionChanged.
            set { child_List_OC = value; OnPropertyChanged("Child_List_OC"); }
        }

        // Child end

        // Tab start
        // Overview Page Selection
        private ObservableCollection<TabItem> tab_Page_List = new ObservableCollection<TabItem>();

        public ObservableCollection<TabItem> Tab_Page_List
        {
            get { return tab_Page_List; }
            // Change_List assigns a calendar model's list here, and Pagemodel_Main re-raises this
            // change under its own Tab_Page_List name.
            set { tab_Page_List = value; OnPropertyChanged("Tab_Page_List"); }
        }

        private int tab_Page_Selected = 0;

        public int Tab_Page_Selected
        {
            get { return tab_Page_Selected; }
            // Change_List derives this index from Next_Pay_Month and the number of tabs.
            set { tab_Page_Selected = value; OnPropertyChanged("Tab_Page_Selected"); }
        }

        // Calendar list
        // Month Detail List

        private Dictionary<string, ic_tabmodel.tabmodelCalender_Month_Detail> tab_Calender_Month_Detail_List = new Dictionary<string, ic_tabmodel.tabmodelCalender_Month_Detail>();

        /// <summary>
        /// Plain dictionaries raise no change events, so bindings learn only about the assignment
        /// of a whole new dictionary.
        /// </summary>
        public Dictionary<string, ic_tabmodel.tabmodelCalender_Month_Detail> Tab_Calender_Month_Detail_List
        {
            get { return tab_Calender_Month_Detail_List; }
            set { tab_Calender_Month_Detail_List = value; OnPropertyChanged("Tab_Calender_Month_Detail_List"); }
        }
        // Month List

        private Dictionary<string, ic_tabmodel.tabmodelCalender_Month> tab_Calender_Month_List = new Dictionary<string, ic_tabmodel.tabmodelCalender_Month>();

        public Dictionary<string, ic_tabmodel.tabmodelCalender_Month> Tab_Calender_Month_List
        {
            get { return tab_Calender_Month_List; }
            set { tab_Calender_Month_List = value; OnPropertyChanged("Tab_Calender_Month_List"); }
        }
        // Year List

        private Dictionary<string, ic_tabmodel.tabmodelCalender_Year> tab_Calender_Year = new Dictionary<string, ic_tabmodel.tabmodelCalender_Year>();

        public Dictionary<string, ic_tabmodel.tabmodelCalender_Year> Tab_Calender_Year
        {
            get { return tab_Calender_Year; }
            set { tab_Calender_Year = value; OnPropertyChanged("Tab_Calender_Year"); }
        }
        // Calendar list
        // Tab end
    }
}
