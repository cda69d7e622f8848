/*
 * Backs a chooser screen offering three recovery paths: forgotten login, forgotten password and
 * account activation. Each command navigates to its target menu and then removes the chooser from
 * CoreMenu, and any failure goes to CoreExceptionHandler.SentryCoreB7Exception. The class declares
 * no bindable properties of its own.
 */
using PrivaLix.debug;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PrivaLix.pagemodel {
    class Pagemodel_User_Forgotten_Select : INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e) {
            CoreLog.debug("Pagemodel_User_Forgotten_Select OnPropertyChanged " + e.PropertyName);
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
        /// The async lambdas contain no await, so they run synchronously on the caller. The try
        /// covers both the navigation and the removal, in that order, so the target menu is opened
        /// before the chooser goes.
        /// </summary>
        public ICommand User_Forgot_Login_Command => new Command(async () => {
            try {
                CoreMenu.Navigate_To("menu_user_forgotten_login");
                CoreMenu.Remove("menu_user_forgotten_select");
            } catch (Exception ex) { CoreExceptionHandler.SentryCoreB7Exception(ex); }
        });
        public ICommand User_Forgot_Password_Command => new Command(async () => {
            try {
                CoreMenu.Navigate_To("menu_user_forgotten_password");
                CoreMenu.Remove("menu_user_forgotten_select");
            } catch (Exception ex) { CoreExceptionHandler.SentryCoreB7Exception(ex); }
        });
        public ICommand User_Forgot_Activate_Command => new Command(async () => {
            try {
                CoreMenu.Navigate_To("menu_user_forgotten_activate");
                CoreMenu.Remove("menu_user_forgotten_select");
            } catch (Exception ex) { CoreExceptionHandler.SentryCoreB7Exception(ex); }
        });
    }
}
