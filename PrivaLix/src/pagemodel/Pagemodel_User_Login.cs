/*
 * Backs the sign-in screen. The constructor shows or hides the app icon from configuration, and
 * two bound entries collect the credentials. User_Login_Command checks them through
 * CoreUserMaster.User_Login and, on success, removes this menu and closes the login form layer if
 * it is open. Other commands swap to registration or open the recovery chooser. Setters raise
 * PropertyChanged only when a value actually changes.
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
    /// <summary>
    /// Backs the sign-in screen. Like the register model, its one-time setup is guarded by a flag
    /// of each instance.
    /// </summary>
    class Pagemodel_User_Login : INotifyPropertyChanged {
        bool Initialized = false;

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e) {
            CoreLog.debug("Pagemodel_User_Login OnPropertyChanged " + e.PropertyName);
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
        /// The icon is visible by default and both entries start as empty strings.
        /// </summary>
        bool app_Icon_Visible = true;
        ImageSource app_Icon_ImageSource;
        string user_Login_Entry = "";
        string user_Password_Entry = "";

        /// <summary>
        /// Each instance sets the icon once at construction.
        /// </summary>
        public Pagemodel_User_Login() {
            if (!Initialized) {
                Initialized = true;
                // As in the register model, an empty configured path hides the icon instead of
                // loading a file.
                if (CoreConfig.App_Icon != "") {
                    App_Icon_ImageSource = ImageSource.FromFile(CoreConfig.App_Icon);
                } else {
                    App_Icon_Visible = false;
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
        /// Mirrors the register model's swap: the registration menu is opened before the login menu
        /// is removed.
        /// </summary>
        public ICommand User_Want_To_Register_Command => new Command(() => {
            CoreMenu.Navigate_To("menu_user_add");
            CoreMenu.Remove("menu_user_login");
        });
        public string User_Login_Entry {
            get { return this.user_Login_Entry; }
            set { this.SetPropertyField(nameof(User_Login_Entry), ref this.user_Login_Entry, value); }
        }
        public string User_Password_Entry {
            get { return this.user_Password_Entry; }
            set { this.SetPropertyField(nameof(User_Password_Entry), ref this.user_Password_Entry, value); }
        }

        /// <summary>
        /// User_Login runs synchronously on the calling thread. Only the removal of the screen and
        /// of the first start's login layer is posted to the main thread.
        /// </summary>
        public ICommand User_Login_Command => new Command(() => {
            try {
                // Errors thrown by User_Login are caught and reported here, while errors inside
                // the posted callback happen later on the main thread, outside this try.
                var User_Login_Status = CoreUserMaster.User_Login(this.User_Login_Entry, this.User_Password_Entry);
                MainThread.BeginInvokeOnMainThread(() => {
                    // A false result does nothing, so the entries keep their text for another
                    // attempt.
                    if (User_Login_Status) {
                        CoreMenu.Remove("menu_user_login");
                        // LayerStack is looked up by the layer type's full name, for example
                        // "PrivaLix.layer.layerUser_Login_Form" from typeof(...).ToString().
                        // TryGetValue means Close is called only when that layer is actually
                        // present, so signing in from the menu alone skips this step.
                        if (CoreViewmodel.CoreLayerNavigation_Instance.LayerStack.TryGetValue(typeof(PrivaLix.layer.layerUser_Login_Form).ToString(), out var Login_Form)) {
                            CoreViewmodel.CoreLayerNavigation_Instance.Close(Login_Form);
                        }
                    }
                });
            } catch (Exception ex) { CoreExceptionHandler.SentryCoreB7Exception(ex); }
        });
        /// <summary>
        /// Unlike the other swap commands, this one leaves the login menu in place while the
        /// chooser opens, and the chooser's own commands remove only the chooser.
        /// </summary>
        public ICommand User_Forgotten_Something_Command => new Command(() => {
            CoreMenu.Navigate_To("menu_user_forgotten_select");
        });
    }
}
