using PrivaLix.helper;
using System;
using System.ComponentModel;

namespace PrivaLix.ads
{
    /// <summary>
    /// Bindable model of a short text link. The text is kept in a static field, so it is shared by
    /// every instance.
    /// </summary>
    public class PM_Textlink : INotifyPropertyChanged
    {

        //Define event
        public event PropertyChangedEventHandler PropertyChanged;

        //Execute event
        private void OnPropertyChanged(string propertyName)
        {

            debug.CoreLog.debug("PM_Textlink OnPropertyChanged " + propertyName, false);

            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }

        }




        //--- Click_Url-----
        public string Click_Url = "";


        //--- Hash-----
        public string Hash { get; set; }


        //--- Text-----
        private static string text = "";
        public string Text
        {
            get { return text; }
            set
            {
                // Only a real change notifies, and it also notifies Text_Visible, because views
                // bind to that name as well.
                if (text != value)
                {
                    text = value;
                    OnPropertyChanged("Text"); //On change, trigger event that view is updated
                    OnPropertyChanged("Text_Visible"); //On change, trigger event that view is updated

                }
            }
        }//Text


        //--- Last_DateTime-----
        public DateTime Last_DateTime { get; set; }

    }
}
