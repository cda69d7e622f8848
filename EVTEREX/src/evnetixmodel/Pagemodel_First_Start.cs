/*
 * Backs a first-start page that asks for one value: the end digit of a number typed into a text
 * entry. The set command trims the entry and keeps only its last character. It checks that this
 * character parses as an integer, stores it in
 * CoreRun_Instance.App_Cache_Data_Child_Benefit_End_Number and then removes the last navigation
 * page. The not-now command stores the fixed value "50" instead and also leaves the page. Two
 * other commands open an info page or a login layer. Each command getter builds a new Command on
 * every read, and the entry raises PropertyChanged only when its text really changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Essentials;

using PrivaLix;
using PrivaLix.config;
using PrivaLix.debug;
using PrivaLix.helper;
using PrivaLix.layer;


namespace EVTEREX.evnetixmodel
{
    public class Pagemodel_First_Start : INotifyPropertyChanged
    {
        #region Changed Stuff
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChangedEventHandler handler = PropertyChanged;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Assigns the field and raises PropertyChanged only when the default equality comparer
        /// sees a different value, so writing back an already trimmed string such as "7" raises no
        /// event.
        /// </summary>
        protected void SetPropertyField<T>(string propertyName, ref T field, T newValue)
        {
            if (!EqualityComparer<T>.Default.Equals(field, newValue))
            {
                field = newValue;
                OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        /// <summary>
        /// Has nothing to release; Pagemodel_Holder.Reset_All calls it just before dropping the
        /// instance.
        /// </summary>
        public void Dispose()
        {

        }

        // Setter Start //////////////////////////////////////////////////////////////////////////////
        // Setter Page -----------------------------------------------------------------------------
        // Setter Page ~ Section -------------------------------------------------------------------

        private String child_Benefit_End_Number_Entry = "";

        // Setter Field ----------------------------------------------------------------------------
        // Setter Field ~ Entry --------------------------------------------------------------------
        public String Child_Benefit_End_Number_Entry
        {
            get { return child_Benefit_End_Number_Entry; }
            // The literal name must match the property name, or bindings on the page will not
            // refresh.
            set { this.SetPropertyField("Child_Benefit_End_Number_Entry", ref this.child_Benefit_End_Number_Entry, value); }
        }
        // Getter Start //////////////////////////////////////////////////////////////////////////////
        // Getter Field ----------------------------------------------------------------------------
        // Getter Field ~ Command ------------------------------------------------------------------
        public ICommand Child_Benefit_End_Number_Info_Command
        {
            get
            {
                // Every read of the property returns a new Command instance, so nothing is cached
                // between bindings.
                return new Command(() =>
                {
                    CoreMenu.Navigate_To("pageChild_Benefit_Number_Info");
                });
            }
        }

        public ICommand Child_Benefit_End_Number_Set_Command
        {
            get
            {
                return new Command(() =>
                {
                    try
                    {
                        CoreLog.debug("Pagemodel_First_Start Child_Benefit_End_Number_Set_Command start");
                        String Validation_String = "";

                        // Null, empty or whitespace-only input skips parsing and yields only the
                        // empty-number message.
                        if (string.IsNullOrWhiteSpace(Child_Benefit_End_Number_Entry))
                        {
                            // Each message starts with "\n" so that several messages end up one
                            // per line; the first newline is cut off before the dialog is shown.
                            Validation_String += ("\n" + Translator.Instance["Error_Child_Benefit_Number_Empty"] + ". ");
                        }
                        else
                        {
                            // Writes back through the setter, so a bound entry shows the trimmed
                            // text.
                            Child_Benefit_End_Number_Entry = Child_Benefit_End_Number_Entry.Trim();
                            if (Child_Benefit_End_Number_Entry.Length > 1)
                            {
                                // Keeps only the last character: Substring(Length - 1, 1). For
                                // example, "12345" becomes "5", and the entry then shows "5".
                                Child_Benefit_End_Number_Entry = Child_Benefit_End_Number_Entry.Substring(Child_Benefit_End_Number_Entry.Length - 1, Child_Benefit_End_Number_Entry.Length - (Child_Benefit_End_Number_Entry.Length - 1));
                            }

                            int Validation_Int = 0;
                            // TryParse runs on the single remaining character: "7" succeeds and
                            // "x" fails, which gives the not-numeric message.
                            bool Validation_Bool = Int32.TryParse(Child_Benefit_End_Number_Entry, out Validation_Int);
                            if (!string.IsNullOrWhiteSpace(Child_Benefit_End_Number_Entry))
                            {
                                if (Child_Benefit_End_Number_Entry.Length > 9 || !Validation_Bool)
                                {
                                    Validation_String += ("\n" + Translator.Instance["Error_Child_Benefit_Number_Not_Numeric"] + ". ");
                                }
                            }
                        }

                        // An empty message string means every check passed.
                        if (string.IsNullOrWhiteSpace(Validation_String))
                        {
                            CoreViewmodel.CoreRun_Instance.App_Cache_Data_Child_Benefit_End_Number = Child_Benefit_End_Number_Entry;

                            // Page removal happens only when flyout navigation exists, and it is
                            // queued onto the UI thread.
                            if (CoreViewmodel.CoreNavigation_Instance.FlyoutPage_Navigation != null)
                            {
                                MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    CoreViewmodel.CoreNavigation_Instance.Remove_Last();
                                });
                            }
                        }
                        else
                        {
                            CoreLog.debug("Pagemodel_First_Start Child_Benefit_End_Number_Set_Command error");
                            // Substring(1, ...) drops the leading "\n" of the first message, so
                            // the dialog does not start with a blank line.
                            CoreAlert.Dialog(Validation_String.Substring(1, Validation_String.Length - 1));
                        }
                    }
                    catch (Exception e)
                    {
                        // Exceptions are reported and swallowed, so a failing command leaves the
                        // page open and shows no dialog.
                        CoreExceptionHandler.SentryException(e);
                    }
                });
            }
        }

        public ICommand Child_Benefit_End_Number_Not_Now_Command
        {
            get
            {
                return new Command(() =>
                {
                    try
                    {
                        // "50" is the value that Pagemodel_Main.Change_List compares the
                        // "Child_Benefit_End_Number" run value against when it chooses between the
                        // list views.
                        CoreViewmodel.CoreRun_Instance.App_Cache_Data_Child_Benefit_End_Number = "50";

                        if (CoreViewmodel.CoreNavigation_Instance.FlyoutPage_Navigation != null)
                        {
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                CoreViewmodel.CoreNavigation_Instance.Remove_Last();
                            });
                        }
                    }
                    catch (Exception e)
                    {
                        CoreExceptionHandler.SentryException(e);
                    }
                });
            }
        }

        public ICommand User_Login_Command
        {
            get
            {
                return new Command(() =>
                {
                    // Opens the login form through layer navigation rather than page navigation.
                    CoreViewmodel.CoreLayerNavigation_Instance.Open(new layerUser_Login_Form());
                });
            }
        }
    }
}
