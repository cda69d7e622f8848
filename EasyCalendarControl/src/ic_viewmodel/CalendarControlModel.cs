/*
 * View-model state for the calendar: an observable collection of week items and two Date_Position
 * lists, one for days and one for marked days. Each setter replaces the stored reference and
 * raises PropertyChanged with the property's name, so bound views hear about swapped collections.
 * Adding to the plain Lists raises nothing, while the ObservableCollection reports its own item
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace EasyCalendarControl.ic_viewmodel
{
    class CalendarControlModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Writes the property name to the console before notifying. No event is raised when there
        /// are no subscribers.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            System.Console.WriteLine("CalendarControlModel OnPropertyChanged "
             + propertyName);
            if (PropertyChanged != null)
            {
                PropertyChanged(this,
                    new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// This public field can be reassigned directly, which skips the notification the property
        /// setter sends.
        /// </summary>
        public ObservableCollection<Calendar_Date_Week_Item> calendar_Week_List_OC = new ObservableCollection<Calendar_Date_Week_Item>();
        /// <summary>	
        /// Provides access to month entries	
        /// </summary>
        public ObservableCollection<Calendar_Date_Week_Item> Calendar_Week_List_OC
        {
            get
            {
                return calendar_Week_List_OC;
            }
            set
            {
                calendar_Week_List_OC = value;
                OnPropertyChanged(nameof(Calendar_Week_List_OC));
            }
        }

        /// <summary>
        /// Like the other public backing fields, writing this directly bypasses OnPropertyChanged.
        /// </summary>
        public List<Date_Position> day_Position_Dictonary = new List<Date_Position>();
        public List<Date_Position> Day_Position_Dictonary
        {
            get
            {
                return day_Position_Dictonary;
            }
            set
            {
                day_Position_Dictonary = value;
                OnPropertyChanged(nameof(Day_Position_Dictonary));
            }
        }

        public List<Date_Position> marked_Day_Position_Dictonary = new List<Date_Position>();
        /// <summary>	
        /// Provides access to marked day entries	
        /// </summary>
        public List<Date_Position> Marked_Day_Position_Dictonary
        {
            get
            {
                return marked_Day_Position_Dictonary;
            }
            set
            {
                marked_Day_Position_Dictonary = value;
                OnPropertyChanged(nameof(Marked_Day_Position_Dictonary));
            }
        }

    }
}
