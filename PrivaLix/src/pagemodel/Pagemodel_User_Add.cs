/*
 * Backs the registration screen. The constructor decides from configuration whether the app icon
 * and the newsletter box are shown. Bound entries and switches collect the login, password, mail
 * and two consents, and User_Add_Command passes them to CoreUserMaster.User_Add. On success it
 * rebuilds the menu through the IPage_Manager service on the main thread and drops this screen.
 * Other commands swap to the login screen or open the conditions URL in the platform launcher.
 */
using PrivaLix.config;
using PrivaLix.debug;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PrivaLix.pagemodel {
    class Pagemodel_User_Add : INotifyPropertyChanged {
        /// <summary>
        /// Per instance, so every new instance runs the icon and newsletter setup once at
        /// construction.
        /// </summary>
        bool Initialized = false;

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e) {
            CoreLog.debug("Pagemodel_User_Add OnPropertyChanged " + e.PropertyName);
            var handler = this.PropertyChanged;
            if (handler != null) handler.Invoke(this, e);
        }
        protected void SetPropertyField<T>(string propertyName, ref T field, T newValue) {
            if (!EqualityComparer<T>.Default.Equals(field, newValue)) {
                field = newValue;
                OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Defaults: the icon is visible until the constructor finds no configured path, the
        /// newsletter box stays hidden unless the configuration enables it, and both consents start
        /// off.
        /// </summary>
        bool app_Icon_Visible = true;
        ImageSource app_Icon_ImageSource;
        bool newsletter_Box_Visible = false;
        string user_Login_Entry = "";
        string user_Password_New_Entry = "";
        string user_Mail_Entry = "";
        bool user_AGB_Switch = false;
        bool user_Newsletter_Switch = false;

        public Pagemodel_User_Add() {
            if (!Initialized) {
                Initialized = true;
                // An empty CoreConfig.App_Icon hides the icon instead of loading it; any other
                // value is handed to ImageSource.FromFile as a file path.
                if (CoreConfig.App_Icon != "") {
                    // Setting through the property logs and raises PropertyChanged, but during
                    // construction nothing can have subscribed yet, so only the log entry results.
                    App_Icon_ImageSource = ImageSource.FromFile(CoreConfig.App_Icon);
                } else {
                    App_Icon_Visible = false;
                }
                // This only switches the box on; when the setting is false, it keeps its field
                // default of false.
                if (CoreUserConfig.User_Newsletter_Show) {
                    Newsletter_Box_Visible = true;
                }
            }
        }

        public ImageSource App_Icon_ImageSource {
            get { return this.app_Icon_ImageSource; }
            set { this.SetPropertyField(nameof(App_Icon_ImageSource), ref this.app_Icon_ImageSource, value); }
        }

        public bool App_Icon_Visible {
            get { return this.app_Icon_Visible; }
            set { this.SetPropertyField(nameof(App_Icon_Visible), ref this.app_Icon_Visible, value); }
        }

        /// <summary>
        /// Pushes the login menu before removing this one, so the swap never leaves neither screen
        /// registered.
        /// </summary>
        public ICommand User_Want_To_Login_Command => new Command(() => {
            CoreMenu.Navigate_To("menu_user_login");
            CoreMenu.Remove("menu_user_add");
        });

        public bool Newsletter_Box_Visible {
            get { return this.newsletter_Box_Visible; }
            set { this.SetPropertyField(nameof(Newsletter_Box_Visible), ref this.newsletter_Box_Visible, value); }
        }

        public string User_Login_Entry {
            get { return this.user_Login_Entry; }
            set { this.SetPropertyField(nameof(User_Login_Entry), ref this.user_Login_Entry, value); }
        }

        public string User_Password_New_Entry {
            get { return this.user_Password_New_Entry; }
            set { this.SetPropertyField(nameof(User_Password_New_Entry), ref this.user_Password_New_Entry, value); }
        }

        public string User_Mail_Entry {
            get { return this.user_Mail_Entry; }
            set { this.SetPropertyField(nameof(User_Mail_Entry), ref this.user_Mail_Entry, value); }
        }

        public bool User_AGB_Switch {
            get { return this.user_AGB_Switch; }
            set { this.SetPropertyField(nameof(User_AGB_Switch), ref this.user_AGB_Switch, value); }
        }

        public bool User_Newsletter_Switch {
            get { return this.user_Newsletter_Switch; }
            set { this.SetPropertyField(nameof(User_Newsletter_Switch), ref this.user_Newsletter_Switch, value); }
        }
        /// <summary>
        /// The consents become strings, for example AGB on and newsletter off gives "1" and "0".
        /// The lambda contains no await, so User_Add runs on the calling thread, and the try
        /// catches its errors. The posted main-thread callback runs later, outside this try.
        /// </summary>
        public ICommand User_Add_Command => new Command(async () => {
            try {
                var AGV_Switch = "0";
                if (this.User_AGB_Switch) {
                    AGV_Switch = "1";
                }
                var Newsletter_Switch = "0";
                if (this.User_Newsletter_Switch) {
                    Newsletter_Switch = "1";
                }
                var User_Add_Status = CoreUserMaster.User_Add(this.User_Login_Entry, this.User_Password_New_Entry, this.User_Mail_Entry, AGV_Switch, Newsletter_Switch);
                MainThread.BeginInvokeOnMainThread(()=> {
                    // On a false result nothing happens here, so the screen stays with its entries
                    // intact.
                    if (User_Add_Status) {
                        // The menu is rebuilt first, and only then is the registration menu
                        // removed.
                        DependencyService.Get<interfaces.IPage_Manager>().Create_Menu();
                        CoreMenu.Remove("menu_user_add");
                    }
                });
            } catch (Exception ex) { CoreExceptionHandler.SentryCoreB7Exception(ex); }
        });
        public ICommand User_Agrement_Open => new Command(() => {
            Launcher.OpenAsync(CoreUserConfig.User_Condition_Url);
        });
    }
}
