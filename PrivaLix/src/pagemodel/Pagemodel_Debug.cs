/*
 * Backs a debug screen that stays locked until a typed password matches a fixed string, and then
 * offers commands that open further debug menus by key. The bound entry text lands in
 * Debug_Password_Entry, and Open_Debug_Menu compares it. On a match, Unlock_Debug_Area flips three
 * flags that the view binds to. Every setter goes through SetPropertyField, which assigns, logs
 * and raises PropertyChanged only when the value really differs.
 */
using PrivaLix.debug;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;

namespace PrivaLix.pagemodel {
    class Pagemodel_Debug : INotifyPropertyChanged {
        bool Initialized;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Logs each change through CoreLog.debug, then copies the handler to a local before the
        /// null check so the check and the call see the same delegate.
        /// </summary>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e) {
            CoreLog.debug("Pagemodel_Debug OnPropertyChanged " + e.PropertyName);
            var handler = this.PropertyChanged;
            if (handler != null) handler.Invoke(this, e);
        }
        /// <summary>
        /// Uses EqualityComparer&lt;T&gt;.Default, so setting true over true, or the same string
        /// again, assigns nothing and raises no event.
        /// </summary>
        protected void SetPropertyField<T>(string propertyName, ref T field, T newValue) {
            if (!EqualityComparer<T>.Default.Equals(field, newValue)) {
                field = newValue;
                OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
            }
        }

        public void Dispose() {
        }

        /// <summary>
        /// Starting state is locked: the password input is shown and the debug content hidden.
        /// </summary>
        bool debug_Has_Unlocked = false;
        bool password_Input_Visible = true;
        bool debug_Content_Visible = false;

        public bool Debug_Has_Unlocked {
            get { return this.debug_Has_Unlocked; }
            set { this.SetPropertyField(nameof(Debug_Has_Unlocked), ref this.debug_Has_Unlocked, value); }
        }

        public bool Password_Input_Visible {
            get { return this.password_Input_Visible; }
            set { this.SetPropertyField(nameof(Password_Input_Visible), ref this.password_Input_Visible, value); }
        }

        public bool Debug_Content_Visible {
            get { return this.debug_Content_Visible; }
            set { this.SetPropertyField(nameof(Debug_Content_Visible), ref this.debug_Content_Visible, value); }
        }

        /// <summary>
        /// Each assignment raises its own PropertyChanged, so bound views hide the input and show
        /// the content. A second call raises nothing because the values no longer change.
        /// </summary>
        public void Unlock_Debug_Area() {
            this.Debug_Has_Unlocked = true;
            this.Password_Input_Visible = false;
            this.Debug_Content_Visible = true;
        }

        string debug_Password_Entry = "";

        public string Debug_Password_Entry {
            get { return this.debug_Password_Entry; }
            set { this.SetPropertyField(nameof(Debug_Password_Entry), ref this.debug_Password_Entry, value); }
        }


        /// <summary>
        /// Each read of a command property builds a new Command. The check is an exact,
        /// case-sensitive string comparison; any other entry does nothing and gives no feedback.
        /// </summary>
        public ICommand Open_Debug_Menu => new Command(() => {
            if(Debug_Password_Entry == "DEBUG_PASSWORD_PLACEHOLDER") {
                Unlock_Debug_Area();
            }
        });
        /// <summary>
        /// The navigation commands only hand a menu key to CoreMenu.Navigate_To, and none of them
        /// reads Debug_Has_Unlocked.
        /// </summary>
        public ICommand Open_Debug_Cache_List => new Command(() => {
            CoreMenu.Navigate_To("menu_debug_cache");
        });
        public ICommand Open_Debug_Notification_List => new Command(() => {
            CoreMenu.Navigate_To("menu_debug_notification");
        });
        public ICommand Open_Debug_Function_List => new Command(() => {
            CoreMenu.Navigate_To("menu_debug_function");
        });
        public ICommand Open_Debug_Internal_Ads => new Command(() => {
            CoreMenu.Navigate_To("menu_debug_internal_ads");
        });
        public ICommand Open_Debug_Log => new Command(() => {
            CoreMenu.Navigate_To("menu_debug_log");
        });
        public ICommand Open_User_Resync => new Command(() => {
            CoreMenu.Navigate_To("menu_resync_user");
        });
        public ICommand Open_Debug_Fake_Login => new Command(() => {
            CoreMenu.Navigate_To("menu_debug_fake_login");
        });
    }
}
