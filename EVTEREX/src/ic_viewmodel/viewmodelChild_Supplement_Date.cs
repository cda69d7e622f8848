/*
 * Holds the month and year choices and their current selections for picking a supplement date.
 * Each setter raises PropertyChanged for a bound view whenever it stores a new value. Lists
 * compare by reference, so changing the items of the current list in place raises no event; only
 * assigning a different list does.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace EVTEREX.ic_viewmodel
{
    public class viewmodelChild_Supplement_Date : INotifyPropertyChanged
    {
        private List<string> monthList;
        private string selectedMonth;
        private List<string> yearList;
        private string selectedYear;

        public List<string> MonthList
        {
            get { return monthList; }
            set
            {
                if (monthList != value)
                {
                    monthList = value;
                    OnPropertyChanged();
                }
            }
        }

        public string SelectedMonth
        {
            get { return selectedMonth; }
            set
            {
                // Strings compare by value, so setting the same text again raises nothing.
                if (selectedMonth != value)
                {
                    selectedMonth = value;
                    OnPropertyChanged();
                }
            }
        }

        public List<string> YearList
        {
            get { return yearList; }
            set
            {
                if (yearList != value)
                {
                    yearList = value;
                    OnPropertyChanged();
                }
            }
        }

        public string SelectedYear
        {
            get { return selectedYear; }
            set
            {
                if (selectedYear != value)
                {
                    selectedYear = value;
                    OnPropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the calling property's name, so each setter announces its own
        /// property; with no subscribers, nothing is raised.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
