/*
 * Tracks the database's start-up and health as a set of bindable flags, and closes the start-up
 * layer when initialization finishes. Each public flag wraps a private auto-property and logs the
 * old and new value on every set. Most flags raise PropertyChanged under their own name only when
 * the value changes, but DB_Repaired raises it on every set. Setting Initialize_Finish to true
 * also asks the shared layer navigation to close Layer_Initial, if one has been assigned. The
 * three layer properties are plain settable references.
 */
using System;
using System.ComponentModel;
using System.Net.Http;
using Newtonsoft.Json;
using Xamarin.Forms;
using PCLStorage;
using PrivaLix.helper;
using PrivaLix.db;
using PrivaLix.layer;
using PrivaLix.config;
using PrivaLix.debug;
using Xamarin.Essentials;

namespace PrivaLix.viewmodel
{
    public class viewmodelCoreDB : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached. The argument must match the
        /// public property name exactly, or bindings will not refresh.
        /// </summary>
        void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// References to layers for a database that is initializing, needs a refresh or needs
        /// repair. Of these, only Layer_Initial is used here, to close it when initialization
        /// finishes.
        /// </summary>
        public layerDB_Is_Initaling_Right_Now Layer_Initial { get; set; }
        public layerDB_Must_Be_Refreshed Layer_Refresh { get; set; }
        public layerDB_Must_Be_Repaired Layer_Repaired { get; set; }


        private Boolean initialize_Start { get; set; }
        public Boolean Initialize_Start
        {
            get
            {
                return initialize_Start;
            }
            set
            {
                // The log line is written before the comparison, so repeated sets of an unchanged
                // value still appear in the log.
                CoreLog.debug("viewmodelCoreDB change Initialize_Start " + initialize_Start.ToString() + " to " + value.ToString());

                // Skipping unchanged values keeps bindings from re-running for a set that changes
                // nothing.
                if (this.initialize_Start != value)
                {
                    this.initialize_Start = value;
                    this.OnPropertyChanged("Initialize_Start");
                }
            }
        }

        private Boolean initialize_Finish { get; set; }
        public Boolean Initialize_Finish
        {
            get
            {
                return initialize_Finish;
            }
            set
            {
                CoreLog.debug("viewmodelCoreDB change Initialize_Finish " + initialize_Finish.ToString() + " to " + value.ToString());

                if (this.initialize_Finish != value)
                {
                    this.initialize_Finish = value;
                    this.OnPropertyChanged("Initialize_Finish");
                    // The close runs after the notification, so listeners see Initialize_Finish as
                    // true before the layer goes away. A false value or a missing layer does
                    // nothing here.
                    if (initialize_Finish == true && Layer_Initial != null)
                    {
                        CoreViewmodel.CoreLayerNavigation_Instance.Close(Layer_Initial);
                    }
                }
            }
        }


        private Boolean dB_Fresh_Created { get; set; }
        public Boolean DB_Fresh_Created
        {
            get
            {
                return dB_Fresh_Created;
            }
            set
            {
                CoreLog.debug("viewmodelCoreDB change DB_Fresh_Created " + dB_Fresh_Created.ToString() + " to " + value.ToString());

                if (this.dB_Fresh_Created != value)
                {
                    this.dB_Fresh_Created = value;
                    this.OnPropertyChanged("DB_Fresh_Created");
                }
            }
        }

        private Boolean dB_Renewed { get; set; }
        public Boolean DB_Renewed
        {
            get
            {
                return dB_Renewed;
            }
            set
            {
                CoreLog.debug("viewmodelCoreDB change DB_Renewed " + dB_Renewed.ToString() + " to " + value.ToString());

                if (this.dB_Renewed != value)
                {
                    this.dB_Renewed = value;
                    this.OnPropertyChanged("DB_Renewed");
                }
            }
        }

        private Boolean dB_Repaired { get; set; }
        public Boolean DB_Repaired
        {
            get
            {
                return dB_Repaired;
            }
            set
            {
                CoreLog.debug("viewmodelCoreDB change DB_Repaired " + dB_Repaired.ToString() + " to " + value.ToString());

                // This setter has no equality check, so every set, even of the same value, raises
                // DB_Repaired's change notification.
                dB_Repaired = value;
                this.OnPropertyChanged("DB_Repaired");
            }
        }

        private Boolean dB_Is_Filled { get; set; }
        public Boolean DB_Is_Filled
        {
            get
            {
                return dB_Is_Filled;
            }
            set
            {
                CoreLog.debug("viewmodelCoreDB change DB_Is_Filled " + dB_Is_Filled.ToString() + " to " + value.ToString());

                if (this.dB_Is_Filled != value)
                {
                    this.dB_Is_Filled = value;
                    this.OnPropertyChanged("DB_Is_Filled");
                }
            }
        }

        private Boolean dB_Is_Perfect { get; set; }
        public Boolean DB_Is_Perfect
        {
            get
            {
                return dB_Is_Perfect;
            }
            set
            {
                CoreLog.debug("viewmodelCoreDB change DB_Is_Perfect " + dB_Is_Perfect.ToString() + " to " + value.ToString());

                if (this.dB_Is_Perfect != value)
                {
                    this.dB_Is_Perfect = value;
                    this.OnPropertyChanged("DB_Is_Perfect");
                }
            }
        }

    }
}
