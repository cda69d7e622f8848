/*
 * Pairs a key and a value read through Translator.Instance with a selected flag that picks between
 * two configurable color pairs. The flag changes only through Toggle_Selected, Select and
 * Unselect, which raise PropertyChanged for Color1, Color2 and Is_Selected so bound views recolor.
 * Key and Value notify only when their stored string changes.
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
    public class viewmodelKV_Color :INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        private String key = "";
        public String Key
        {
            get
            {
                return key;
            }
            set
            {
                if (this.key != value)
                {
                    this.key = value;
                    OnPropertyChanged("Key");
                }
            }
        }


        private String value = "";
        public String Value
        {
            get
            {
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


        private Color color1 = Color.White;
        /// <summary>
        /// These public fields set the colors for each state. Assigning them raises no
        /// notification, so views show new colors only after the next selection change.
        /// </summary>
        public Color Color1_Unselected = Color.White;
        public Color Color2_Unselected = Color.Black;
        public Color Color1_Selected = Color.Black;
        public Color Color2_Selected = Color.White;
        /// <summary>
        /// Computed on every read from Is_Selected. For example, when selected it gives
        /// Color1_Selected (black by default), and when unselected it gives Color1_Unselected
        /// (white).
        /// </summary>
        public Color Color1 {get{
            if (Is_Selected)
            {
                return Color1_Selected;
            }
            return Color1_Unselected;
        } }

        public Color Color2 {get{
            if (Is_Selected)
            {
                return Color2_Selected;
            }
            return Color2_Unselected;
        } }
        private bool is_Selected = false;
        public bool Is_Selected
        {
            get
            {
                return is_Selected;
            }
            // The private setter raises nothing itself; code outside the class goes through the
            // methods below, which send the notifications.
            private set
            {
                is_Selected = value;
            }


        }
        /// <summary>
        /// Flips the flag and raises all three notifications unconditionally.
        /// </summary>
        public void Toggle_Selected()
        {
            
            if (Is_Selected)
            {
                Is_Selected = false;
            }
            else
            {
                Is_Selected = true;
            }
            OnPropertyChanged("Color1");
            OnPropertyChanged("Color2");
            OnPropertyChanged("Is_Selected");

        }
        /// <summary>
        /// Notifies only when the flag actually goes from selected to unselected, so repeated calls
        /// stay silent; Select works the same way in reverse.
        /// </summary>
        public void Unselect()
        {
            if (Is_Selected)
            {
                Is_Selected = false;
                OnPropertyChanged("Color1");
                OnPropertyChanged("Color2");
                OnPropertyChanged("Is_Selected");
            }
        }
        public void Select()
        {
            if (!Is_Selected)
            {
                Is_Selected = true;
                OnPropertyChanged("Color1");
                OnPropertyChanged("Color2");
                OnPropertyChanged("Is_Selected");
            }
        }
    }
}
