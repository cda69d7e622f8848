/*
 * Holds a key and a value that is stored as given but read back through Translator.Instance.
 * PropertyChanged is raised only when the stored value actually changes, so bound views refresh.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using PrivaLix.config;
using PrivaLix.helper;
using Xamarin.Forms;
using PrivaLix.interfaces;

namespace PrivaLix.viewmodel
{
    public class viewmodelKV : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        public String Key { get; set; }
        private String value = "";
        public String Value
        {
            get
            {
                // Each read passes the stored string through Translator.Instance, while the setter
                // compares against the stored string rather than this result.
                return Translator.Instance[value];
            }
            set
            {
                if (this.value != value)
                {
                    this.value = value;
                    OnPropertyChanged("Value");
                }
            }
        }
    }
}
