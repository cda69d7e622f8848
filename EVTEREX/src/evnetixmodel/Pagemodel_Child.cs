/*
 * Backs a page for managing children: it exposes bindable fields and commands for one form that
 * adds, edits or deletes child records, and shows either that form or the list. The list comes
 * from the shared Pagemodel_Holder.Pagemodel_Global_Instance. Each read of Child_List_OC enriches
 * a fresh copy of that list, and a change event from the global model is passed on to this model's
 * own listeners. Child_Add_Show and Child_Edit_Show fill the form fields and set
 * Child_List_Row_Data, which Child_Edit and Child_Delete then act on. Saves and deletes write
 * table_child_list rows through CoreDB and then call IList_Data_Manager.Content_Updated with
 * "child_list". Dispose detaches the handler that the constructor attaches.
 */
using PrivaLix;
using PrivaLix.debug;
using PrivaLix.helper;
using PrivaLix.interfaces;
using EVTEREX.ic_db;
using EVTEREX.ic_viewmodel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace EVTEREX.evnetixmodel
{
    /// <summary>
    /// Every public property setter goes through SetPropertyField, so a bound view gets
    /// PropertyChanged only when a value really changes. Getters that are computed, such as
    /// Child_List_OC and Child_Birthday_Entry_Max, raise no event of their own.
    /// </summary>
    public class Pagemodel_Child : INotifyPropertyChanged
    {
        /// <summary>
        /// An instance field that is false whenever a constructor starts, so the guarded setup in
        /// the constructor runs for each new instance.
        /// </summary>
        bool Initialized;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Logs each property name, then raises the event on a local copy of the delegate. If the
        /// last handler is removed after the null check, the call still goes to the copy and does
        /// not hit a null delegate.
        /// </summary>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PrivaLix.debug.CoreLog.debug("Pagemodel_Main OnPropertyChanged " + e.PropertyName, false);
            PropertyChangedEventHandler changed = this.PropertyChanged;
            if (changed != null)
            {
                changed(this, e);
            }
        }

        /// <summary>
        /// The default EqualityComparer is used, so setting Child_Form_Visible to false when it is
        /// already false raises no event. For a reference type such as Case, the comparison uses
        /// that type's Equals, which is a reference check unless Equals is overridden.
        /// </summary>
        protected void SetPropertyField<T>(string propertyName, ref T field, T newValue)
        {
            if (!EqualityComparer<T>.Default.Equals(field, newValue))
            {
                field = newValue;
                OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The global instance holds this model through the handler delegate. Without this
        /// unsubscribe, the model stays reachable and keeps running Child_List_OC_Check on every
        /// global list change.
        /// </summary>
        public void Dispose()
        {
            Pagemodel_Holder.Pagemodel_Global_Instance.PropertyChanged -= Global_PropertyChanged;
        }

        public Pagemodel_Child()
        {
            if (!Initialized)
            {
                Initialized = true;
                // Do Init stuff only once per instance  
                CoreLog.debug("Pagemodel_Child init");
                // The subscription comes before the first visibility check, so later changes to
                // the global Child_List_OC reach this model through Global_PropertyChanged.
                Pagemodel_Holder.Pagemodel_Global_Instance.PropertyChanged += Global_PropertyChanged;
                // Sets the first state: the add form opens at once when the global list is empty,
                // and otherwise the list and the add button are shown.
                Child_List_OC_Check();
                // The change box is shown exactly when the stored Child_Benefit_End_Number is
                // "50".
                Child_Benefit_End_Number_Change_Box_Visible = CoreRun.Get<string>("Child_Benefit_End_Number") == "50";
            }
        }

        /// <summary>
        /// An async void event handler: an exception that escapes here could not be caught by
        /// whoever raised the event. So everything is inside the try and goes to
        /// CoreExceptionHandler.SentryException. Only the "Child_List_OC" name is acted on; any
        /// other property name falls through the switch and does nothing.
        /// </summary>
        async void Global_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                CoreLog.debug("Pagemodel_Child Global_PropertyChanged " + e.PropertyName);
                switch (e.PropertyName)
                {
                    case ("Child_List_OC"):
                        // Re-raising the name makes bound views read the Child_List_OC getter
                        // again, which rebuilds the enriched list from the new global contents.
                        OnPropertyChanged(new PropertyChangedEventArgs("Child_List_OC"));
                        Child_List_OC_Check();
                        break;
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
        }

        /// <summary>
        /// Picks the screen state from the global list count. With zero children, Child_Add_Show
        /// resets the form and opens it in add mode. With one or more, the form is hidden and the
        /// list and the add button are shown.
        /// </summary>
        public void Child_List_OC_Check()
        {
            // Add and Form
            if (Pagemodel_Holder.Pagemodel_Global_Instance.Child_List_OC.Count == 0)
            {
                Child_Add_Show();
            }
            else
            {
                Child_Add_New_Button_Visible = true;
                Child_Form_Visible = false;
                Child_List_Box_Visible = true;
            }
        }

        bool child_Benefit_End_Number_Change_Box_Visible;
        /// <summary>
        /// Set once in the constructor from the stored "Child_Benefit_End_Number" value. No other
        /// code here changes it.
        /// </summary>
        public bool Child_Benefit_End_Number_Change_Box_Visible
        {
            get { return child_Benefit_End_Number_Change_Box_Visible; }
            set { SetPropertyField("Child_Benefit_End_Number_Change_Box_Visible", ref child_Benefit_End_Number_Change_Box_Visible, value); }
        }
        /// <summary>
        /// Each read of the getter builds a new Command that navigates to the
        /// "pageChild_Benefit_Number" page.
        /// </summary>
        public ICommand Child_Benefit_End_Number_Change_Box_Command
        {
            get
            {
                return new Command(() =>
                {
                    CoreMenu.Navigate_To("pageChild_Benefit_Number");
                });
            }
        }

        bool child_Add_New_Button_Visible;
        public bool Child_Add_New_Button_Visible
        {
            get { return child_Add_New_Button_Visible; }
            set { SetPropertyField("Child_Add_New_Button_Visible", ref child_Add_New_Button_Visible, value); }
        }

        bool child_Form_Visible;
        public bool Child_Form_Visible
        {
            get { return child_Form_Visible; }
            set { SetPropertyField("Child_Form_Visible", ref child_Form_Visible, value); }
        }

        /// <summary>
        /// The start value comes from the "Add_New_Child" key. Child_Add_Show and Child_Edit_Show
        /// replace it with the "Page_Child_New_Child" or "Page_Child_Edit_Child" text.
        /// </summary>
        string child_Form_Title_Text = Translator.Instance["Add_New_Child"];
        public string Child_Form_Title_Text
        {
            get { return child_Form_Title_Text; }
            set { SetPropertyField("Child_Form_Title_Text", ref child_Form_Title_Text, value); }
        }

        string child_Name_Entry = "";
        public string Child_Name_Entry
        {
            get { return child_Name_Entry; }
            set { SetPropertyField("Child_Name_Entry", ref child_Name_Entry, value); }
        }
        bool child_Name_Entry_Enable = true;
        public bool Child_Name_Entry_Enable
        {
            get { return child_Name_Entry_Enable; }
            set { SetPropertyField("Child_Name_Entry_Enable", ref child_Name_Entry_Enable, value); }
        }

        /// <summary>
        /// Starts at the local current time, the same value Child_Add_Show later puts in through
        /// the property.
        /// </summary>
        DateTime child_Birthday_Entry = CoreClock.DateTimeNow(CoreClock.Clock_Format_Local);
        /// <summary>
        /// Worked out on every read, so the picker's upper bound follows the clock instead of
        /// staying at the construction time.
        /// </summary>
        public DateTime Child_Birthday_Entry_Max
        {
            get { return CoreClock.DateTimeNow(CoreClock.Clock_Format_Local); }
        }
        /// <summary>
        /// The setter updates case visibility before it stores the value, and it does so even when
        /// the value has not changed. A birth date 20 years back gives an age of at least 18, so
        /// the case layout is shown. A birth date of today gives age 0, so the layout is hidden.
        /// The threshold of 18 is the same one Child_Add and Child_Edit use to require a case.
        /// </summary>
        public DateTime Child_Birthday_Entry
        {
            get { return child_Birthday_Entry; }
            set
            {
                // Check if Case fild must be visible
                if (CoreClock.getAge(value, CoreClock.Clock_Format_Local) >= 18)
                {
                    Child_Case_Layout_Visible = true;
                }
                else
                {
                    Child_Case_Layout_Visible = false;
                }
                // Set new value
                SetPropertyField("Child_Birthday_Entry", ref child_Birthday_Entry, value);
            }
        }
        bool child_Birthday_Entry_Enable = true;
        public bool Child_Birthday_Entry_Enable
        {
            get { return child_Birthday_Entry_Enable; }
            set { SetPropertyField("Child_Birthday_Entry_Enable", ref child_Birthday_Entry_Enable, value); }
        }

        bool child_Case_Layout_Visible;
        public bool Child_Case_Layout_Visible
        {
            get { return child_Case_Layout_Visible; }
            set { SetPropertyField("Child_Case_Layout_Visible", ref child_Case_Layout_Visible, value); }
        }
        /// <summary>
        /// Returns ConfigProject.Child_Case_List itself, not a copy. Child_Add_Show takes element 0
        /// as the default, so an empty list makes that indexing throw, and the exception is caught
        /// inside Child_Add_Show.
        /// </summary>
        public List<Case> Child_Case_List
        {
            get { return ConfigProject.Child_Case_List; }
        }
        Case child_Case_Selected;
        /// <summary>
        /// This becomes null when Child_Edit_Show finds no case whose ID matches the stored
        /// Child_Case.
        /// </summary>
        public Case Child_Case_Selected
        {
            get { return child_Case_Selected; }
            set { SetPropertyField("Child_Case_Selected", ref child_Case_Selected, value); }
        }

        bool child_Only_Count_Switch;
        public bool Child_Only_Count_Switch
        {
            get { return child_Only_Count_Switch; }
            set { SetPropertyField("Child_Only_Count_Switch", ref child_Only_Count_Switch, value); }
        }
        /// <summary>
        /// Flips the switch on each run. Going through the property raises a change event each
        /// time, because the value always differs.
        /// </summary>
        public ICommand Child_Only_Count_Toggle_Command
        {
            get
            {
                return new Command(() =>
                {
                    if (Child_Only_Count_Switch)
                    {
                        Child_Only_Count_Switch = false;
                    }
                    else
                    {
                        Child_Only_Count_Switch = true;
                    }
                });
            }
        }

        bool child_Supplement_Exist_Switch;
        public bool Child_Supplement_Exist_Switch
        {
            get { return child_Supplement_Exist_Switch; }
            set { SetPropertyField("Child_Supplement_Exist_Switch", ref child_Supplement_Exist_Switch, value); }
        }
        /// <summary>
        /// Flips the supplement switch. When it is off, Child_Add and Child_Edit store an amount of
        /// 0 and MinValue dates, whatever the entries hold.
        /// </summary>
        public ICommand Child_Supplement_Exist_Toggle_Command
        {
            get
            {
                return new Command(() =>
                {
                    if (Child_Supplement_Exist_Switch)
                    {
                        Child_Supplement_Exist_Switch = false;
                    }
                    else
                    {
                        Child_Supplement_Exist_Switch = true;
                    }
                });
            }
        }

        /// <summary>
        /// Held as raw text and turned into a decimal only on save, with CoreValue.ParseDecimal.
        /// Text that cannot be parsed leaves the amount at 0.
        /// </summary>
        string child_Supplement_Amount_Entry = "";
        public string Child_Supplement_Amount_Entry
        {
            get { return child_Supplement_Amount_Entry; }
            set { SetPropertyField("Child_Supplement_Amount_Entry", ref child_Supplement_Amount_Entry, value); }
        }
        /// <summary>
        /// Text in the "MM.yyyy" form. Child_Edit_Show writes it in that form and the save methods
        /// parse it back the same way.
        /// </summary>
        string child_Supplement_Valid_Till_Entry = "";
        public string Child_Supplement_Valid_Till_Entry
        {
            get { return child_Supplement_Valid_Till_Entry; }
            set { SetPropertyField("Child_Supplement_Valid_Till_Entry", ref child_Supplement_Valid_Till_Entry, value); }
        }
        /// <summary>
        /// Starts at DateTime.Now. Child_Add_Show and Child_Edit_Show reset it to DateTime.Now
        /// whenever no supplement is shown.
        /// </summary>
        DateTime child_Supplement_Valid_Remember_Entry = DateTime.Now;
        public DateTime Child_Supplement_Valid_Remember_Entry
        {
            get { return child_Supplement_Valid_Remember_Entry; }
            set { SetPropertyField("Child_Supplement_Valid_Remember_Entry", ref child_Supplement_Valid_Remember_Entry, value); }
        }

        public ICommand Child_Add_Show_Command
        {
            get
            {
                return new Command(() =>
                {
                    Child_Add_Show();
                });
            }
        }
        public ICommand Child_Add_Do_Command
        {
            get
            {
                return new Command(() =>
                {
                    Child_Add();
                });
            }
        }
        public ICommand Child_Edit_Do_Command
        {
            get
            {
                return new Command(() =>
                {
                    Child_Edit();
                });
            }
        }
        /// <summary>
        /// Leaves edit mode without saving. Clearing Child_List_Row_Data detaches the form from the
        /// row, then the list state that Child_List_OC_Check uses for a non-empty list is restored.
        /// </summary>
        public ICommand Child_Edit_Cancel_Command
        {
            get
            {
                return new Command(() =>
                {
                    // The form fields keep their values; only the row link is dropped. The next
                    // Child_Add_Show or Child_Edit_Show overwrites those fields anyway.
                    Child_List_Row_Data = null;
                    Child_Add_New_Button_Visible = true;
                    Child_Form_Visible = false;
                    Child_List_Box_Visible = true;
                });
            }
        }
        public ICommand Child_Delete_Do_Command
        {
            get
            {
                return new Command(() =>
                {
                    Child_Delete();
                });
            }
        }

        /// <summary>
        /// Child_Add_Show and Child_Edit_Show set this and Child_Form_Is_Edit_Visible to opposite
        /// values, so the form shows either the add action or the edit action.
        /// </summary>
        bool child_Form_Is_Add_Visible;
        public bool Child_Form_Is_Add_Visible
        {
            get { return child_Form_Is_Add_Visible; }
            set { SetPropertyField("Child_Form_Is_Add_Visible", ref child_Form_Is_Add_Visible, value); }
        }

        bool child_Form_Is_Edit_Visible;
        public bool Child_Form_Is_Edit_Visible
        {
            get { return child_Form_Is_Edit_Visible; }
            set { SetPropertyField("Child_Form_Is_Edit_Visible", ref child_Form_Is_Edit_Visible, value); }
        }

        /// <summary>
        /// Starts true and is set again by Child_List_OC_Check and the edit-cancel command. The
        /// add, edit and delete paths do not change it.
        /// </summary>
        bool child_List_Box_Visible = true;
        public bool Child_List_Box_Visible
        {
            get { return child_List_Box_Visible; }
            set { SetPropertyField("Child_List_Box_Visible", ref child_List_Box_Visible, value); }
        }

        /// <summary>
        /// Nothing is cached. Each read copies the global collection into a new
        /// ObservableCollection and passes it to Child_List_Enrich with the current year, month and
        /// time. It then returns the dictionary's "Child_List" entry, cast back to the collection
        /// type. A missing key throws KeyNotFoundException, and a value of another type throws
        /// InvalidCastException.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<viewmodelChild_List_Row> Child_List_OC
        {
            get
            {
                Dictionary<string, object> data = ic_class.classCalculateChildBenefit.Child_List_Enrich(new System.Collections.ObjectModel.ObservableCollection<viewmodelChild_List_Row>(Pagemodel_Holder.Pagemodel_Global_Instance.Child_List_OC), DateTime.Now.Year, DateTime.Now.Month, DateTime.Now);
                return (System.Collections.ObjectModel.ObservableCollection<viewmodelChild_List_Row>)data["Child_List"];
            }
        }

        /// <summary>
        /// A plain field that raises no change event. It is null in add mode and points to the row
        /// being edited after Child_Edit_Show. Child_Add_Show, edit-cancel and a confirmed delete
        /// set it back to null.
        /// </summary>
        public viewmodelChild_List_Row Child_List_Row_Data;
        /// <summary>
        /// Runs only when a row is selected. The yes/no dialog is run through Task.Run and its bool
        /// result is awaited. On yes, the record stays in the table and is updated in place to
        /// status "Delete", with a sync time of DateTime.MinValue. That is the same sync value
        /// Child_Add and Child_Edit write after a change.
        /// </summary>
        public async void Child_Delete()
        {
            CoreLog.debug("Pagemodel_Child Child_Delete start");
            try
            {
                string error = "";
                // If no errors => delete
                if(Child_List_Row_Data != null && error == "")
                {
                    // The dialog call runs on a thread-pool thread. The method then continues
                    // after the await with the user's answer.
                    bool answer = await System.Threading.Tasks.Task.Run(() => CoreAlert.Dialog(Translator.Instance["Are_You_Sure"], Translator.Instance["Child_Sure_Text"], Translator.Instance["Yes"], Translator.Instance["No"]));
                    if (answer)
                    {
                        Child_List_Row_Data.Table_Child_Data.Child_Status_For_Server = "Delete";
                        Child_List_Row_Data.Table_Child_Data.Child_Last_Server_Sync_DateTime = DateTime.MinValue;
                        // The update writes the Table_Child_Data object that belongs to the
                        // selected row, so the row's in-memory data carries the "Delete" status
                        // too.
                        CoreDB.Update(Child_List_Row_Data.Table_Child_Data);
                        Child_List_Row_Data = null;
                        CoreRun.Call_Stats("New_Child_Delete");
                        // Tells the IList_Data_Manager registered with DependencyService that the
                        // "child_list" content changed, passing true as the second argument.
                        DependencyService.Get<IList_Data_Manager>().Content_Updated(new List<string> { "child_list" }, true);
                        Child_Add_New_Button_Visible = true;
                        Child_Form_Visible = false;
                    }
                    // The method returns after any confirmation, whether the answer was yes or no.
                    // Only on yes do the button and form visibility change; the list box
                    // visibility is left as it was.
                    return;
                }
                // Errors => show
                else if(error != "")
                {
                    CoreAlert.Dialog(error.Substring(1));
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
        }

        /// <summary>
        /// Puts the form into a blank add state and resets every field. Setting
        /// Child_Birthday_Entry to now runs the setter's age check, which hides the case layout
        /// because the age is 0. The explicit false a few lines later repeats that.
        /// </summary>
        public void Child_Add_Show()
        {
            CoreLog.debug("Pagemodel_Child Child_Add_Show start");
            try
            {
                Child_List_Row_Data = null;
                Child_Form_Title_Text = Translator.Instance["Page_Child_New_Child"];
                Child_Name_Entry = "";
                Child_Name_Entry_Enable = true;
                Child_Birthday_Entry = DateTime.Now;
                Child_Birthday_Entry_Enable = true;
                // The first configured case is the default. For a new child under 18, the save
                // methods do not check the case, so this default is what Child_Add stores.
                Child_Case_Selected = ConfigProject.Child_Case_List[0];
                Child_Only_Count_Switch = false;
                Child_Case_Layout_Visible = false;
                Child_Supplement_Exist_Switch = false;
                Child_Supplement_Amount_Entry = "";
                Child_Supplement_Valid_Till_Entry = "";
                Child_Supplement_Valid_Remember_Entry = DateTime.Now;
                Child_Form_Is_Add_Visible = true;
                Child_Form_Is_Edit_Visible = false;
                Child_Add_New_Button_Visible = false;
                Child_Form_Visible = true;
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
        }
        /// <summary>
        /// Copies the given row into the form fields and keeps the row in Child_List_Row_Data.
        /// Child_Edit and Child_Delete read that field later.
        /// </summary>
        public void Child_Edit_Show(viewmodelChild_List_Row Child_List_Data_In)
        {
            CoreLog.debug("Pagemodel_Child Child_Edit_Show start");
            try
            {
                Child_List_Row_Data = Child_List_Data_In;
                Child_Form_Title_Text = Translator.Instance["Page_Child_Edit_Child"];
                Child_Name_Entry = Child_List_Row_Data.Child_Name;
                Child_Name_Entry_Enable = true;
                Child_Birthday_Entry_Enable = false;
                // The birthday field is disabled both before and after the value is set, so the
                // date can be seen but not changed while editing.
                Child_Birthday_Entry = Child_List_Row_Data.Child_Birth_Date;
                Child_Birthday_Entry_Enable = false;
                // List.Find returns null when no case has the stored ID, and that null is left as
                // the selection.
                Child_Case_Selected = ConfigProject.Child_Case_List.Find(x => x.ID == Child_List_Row_Data.Child_Case);
                // The stored integer flag is turned back into the switch state with
                // CoreValue.ConvertIntToBool. Child_Add and Child_Edit store it with
                // ConvertBoolToInt.
                Child_Only_Count_Switch = CoreValue.ConvertIntToBool(Child_List_Row_Data.Child_Only_Count);
                // A supplement counts as present only when the stored amount is above 0. An amount
                // of 0 or less shows the switch off and clears the entries.
                if (Child_List_Row_Data.Child_Supplement_Amount > 0)
                {
                    Child_Supplement_Exist_Switch = true;
                    Child_Supplement_Amount_Entry = Child_List_Row_Data.Child_Supplement_Amount.ToString();
                    // Builds the text as a two-digit month, a dot and the year. For month 7 the
                    // text starts with "07.". That matches the "MM.yyyy" layout the save methods
                    // parse, so the saved month comes back unchanged.
                    Child_Supplement_Valid_Till_Entry = Child_List_Row_Data.Child_Supplement_Valid_Till_DateTime.Month.ToString("00") + "." + Child_List_Row_Data.Child_Supplement_Valid_Till_DateTime.Year.ToString();
                    Child_Supplement_Valid_Remember_Entry = Child_List_Row_Data.Child_Supplement_Valid_Remember_DateTime;
                }
                else
                {
                    Child_Supplement_Exist_Switch = false;
                    Child_Supplement_Amount_Entry = "";
                    Child_Supplement_Valid_Till_Entry = "";
                    Child_Supplement_Valid_Remember_Entry = DateTime.Now;
                }
                Child_Form_Is_Add_Visible = false;
                Child_Form_Is_Edit_Visible = true;
                Child_Add_New_Button_Visible = false;
                Child_Form_Visible = true;
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
        }
        /// <summary>
        /// Each validation message is added with a leading "\n". String.IsNullOrWhiteSpace(error)
        /// is the pass test, and the dialog drops the first character. With a missing name and a
        /// missing case, "\nA\nB" is shown as "A\nB".
        /// </summary>
        public void Child_Add()
        {
            try
            {
                CoreLog.debug("Pagemodel_Child Child_Add start");
                string error = "";
                // Check
                if (Child_Name_Entry == "")
                {
                    error += "\n" + Translator.Instance["Error_Child_Missing_Name"];
                }
                // DateTime.MinValue stands for a birth date that has not been entered.
                if (Child_Birthday_Entry == DateTime.MinValue)
                {
                    error += "\n" + Translator.Instance["Error_Child_Missing_Birth"];
                }
                // A case is required only when the age is at least 18. A selection with ID 0 is
                // treated as no case.
                if (CoreClock.getAge(Child_Birthday_Entry, CoreClock.Clock_Format_Local) >= 18)
                {
                    if (Child_Case_Selected == null)
                    {
                        error += "\n" + Translator.Instance["Error_Child_Missing_Case"];
                    }
                    else if (Child_Case_Selected.ID == 0)
                    {
                        error += "\n" + Translator.Instance["Error_Child_Missing_Case"];
                    }
                }
                CoreLog.debug("pageChild Child_Add start2");
                // Check duplicate
                if(String.IsNullOrWhiteSpace(error))
                {
                    // The duplicate check runs only if validation passed. It matches the escaped
                    // name, the same way the name is stored, plus the exact birth date and status
                    // "Active". Rows marked "Delete" do not block adding the same child again.
                    string query = "SELECT Child_ID from child_list where Child_Name=? and Child_Birth_Date=? and Child_Status_For_Server=?";
                    var child_List = CoreDB.Query<table_child_list>(query, CoreDB.Escape(Child_Name_Entry), Child_Birthday_Entry, "Active");
                    CoreLog.debug("CoreDB child_list query " + child_List.Count + " Child_Name " + Child_Name_Entry + " Child_Birthday " + Child_Birthday_Entry);
                    if (child_List.Count > 0)
                    {
                        error += "\n" + Translator.Instance["Error_Child_Exist"];
                    }
                }
                CoreLog.debug("pageChild Child_Add start3");
                // All is ok, send to db
                if (String.IsNullOrWhiteSpace(error))
                {
                    // A failure from CoreValue.ParseDecimal is swallowed, so text that cannot be
                    // parsed is saved as an amount of 0.
                    decimal Child_Supplement_Amount = 0;
                    if (Child_Supplement_Amount_Entry != null && Child_Supplement_Amount_Entry != "")
                    {
                        try
                        {
                            Child_Supplement_Amount = CoreValue.ParseDecimal(Child_Supplement_Amount_Entry);
                        }
                        catch(Exception)
                        {
                        }
                    }
                    DateTime Child_Supplement_Valid_Till_DateTime = DateTime.MinValue;
                    DateTime Child_Supplement_Valid_Remember_DateTime = DateTime.MinValue;
                    string Child_Supplement_Valid_Till_In = Child_Supplement_Valid_Till_Entry;

                    // When the switch is off, the amount is forced to 0 and both supplement dates
                    // stay at MinValue, even if the entries hold text.
                    if (!Child_Supplement_Exist_Switch)
                    {
                        Child_Supplement_Amount = 0;
                    }
                    else
                    {
                        try
                        {
                            // Adding " 00:00:00" and parsing with the invariant culture gives
                            // midnight on the first day of that month. Adding a month and then
                            // subtracting a day gives the last day of the entered month. For
                            // "02.yyyy" that is the 28th or 29th of February. Badly formed text
                            // throws FormatException, which is swallowed and leaves MinValue while
                            // the amount is still saved.
                            DateTime datetime_parsed = DateTime.ParseExact((Child_Supplement_Valid_Till_In + " 00:00:00"), "MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                            datetime_parsed = datetime_parsed.AddMonths(1);
                            datetime_parsed = datetime_parsed.AddDays(-1);
                            Child_Supplement_Valid_Till_DateTime = datetime_parsed;
                        }
                        catch (FormatException)
                        {
                        }
                        Child_Supplement_Valid_Remember_DateTime = Child_Supplement_Valid_Remember_Entry;
                    }

                    // A new record gets a hash from CoreMaster.SyncHash, the escaped name, an
                    // insert time in UTC, a sync time of MinValue and status "Active". The case ID
                    // is read from the current selection.
                    table_child_list child_Data = new table_child_list()
                    {
                        Child_Hash_For_Server = CoreMaster.SyncHash(),
                        Child_Name = CoreDB.Escape(Child_Name_Entry),
                        Child_Birth_Date = Child_Birthday_Entry,
                        Child_Case = Child_Case_Selected.ID,
                        Child_Only_Count = CoreValue.ConvertBoolToInt(Child_Only_Count_Switch),
                        Child_Supplement_Amount = Child_Supplement_Amount,
                        Child_Supplement_Valid_Till_DateTime = Child_Supplement_Valid_Till_DateTime,
                        Child_Supplement_Valid_Remember_DateTime = Child_Supplement_Valid_Remember_DateTime,
                        Child_Insert_DateTime = CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC),
                        Child_Last_Server_Sync_DateTime = DateTime.MinValue,
                        Child_Status_For_Server = "Active"
                    };
                    CoreDB.Insert(child_Data);
                    // The listener is notified only after the insert. The return then skips the
                    // error dialog below.
                    DependencyService.Get<IList_Data_Manager>().Content_Updated(new List<string> { "child_list" }, true);
                    Child_Add_New_Button_Visible = true;
                    Child_Form_Visible = false;
                    CoreRun.Call_Stats("New_Child_Added");
                    return;
                }
                // Error => show dialog
                CoreAlert.Dialog(error.Substring(1, error.Length - 1));
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
        }

        /// <summary>
        /// Uses Child_List_Row_Data, which Child_Edit_Show set, to load the current "Active" record
        /// by ID. If none is found, the same error-string scheme as Child_Add records the problem.
        /// The field checks and the case rule then repeat those of Child_Add.
        /// </summary>
        public void Child_Edit()
        {
            try
            {
                CoreLog.debug("Pagemodel_Child Child_Edit start " + Child_Name_Entry);
                string error = "";
                // Check if child exist in DB
                string query = "SELECT * FROM child_list where Child_ID=? and Child_Status_For_Server=?";
                var child_List = CoreDB.Query<table_child_list>(query, Child_List_Row_Data.Child_ID, "Active");
                CoreLog.debug("Pagemodel_Child children query " + child_List.Count + " Child_Name " + Child_Name_Entry + " Child_Birthday " + Child_Birthday_Entry);
                if (child_List.Count == 0)
                {
                    error += "\n" + Translator.Instance["Error_Child_Not_Exist"];
                }
                // Check
                if (Child_Name_Entry == "")
                {
                    error += "\n" + Translator.Instance["Error_Child_Missing_Name"];
                }
                if(Child_Birthday_Entry == DateTime.MinValue)
                {
                    error += "\n" + Translator.Instance["Error_Child_Missing_Birth"];
                }
                if(CoreClock.getAge(Child_Birthday_Entry, CoreClock.Clock_Format_Local) >= 18)
                {
                    if(Child_Case_Selected == null)
                    {
                        error += "\n" + Translator.Instance["Error_Child_Missing_Case"];
                    }
                    else if(Child_Case_Selected.ID == 0)
                    {
                        error += "\n" + Translator.Instance["Error_Child_Missing_Case"];
                    }
                }
                // Check duplicate
                if (String.IsNullOrWhiteSpace(error))
                {
                    // Leaving out this record's own ID means that saving with an unchanged name
                    // and birthday does not count as a duplicate.
                    string checkDuplicateQuery = "SELECT * from child_list where Child_Name=? and Child_Birth_Date=? and Child_ID!=? and Child_Status_For_Server=?";
                    var child_List_Check = CoreDB.Query<table_child_list>(checkDuplicateQuery, CoreDB.Escape(Child_Name_Entry), Child_Birthday_Entry, Child_List_Row_Data.Child_ID, "Active");
                    CoreLog.debug("CoreAPP_API children query " + child_List_Check.Count + " Child_Name " + Child_Name_Entry + " Child_Birthday " + Child_Birthday_Entry);
                    if (child_List_Check.Count > 0)
                    {
                        error += "\n" + Translator.Instance["Error_Child_Exist"];
                    }
                }
                // All is ok, update db
                if(String.IsNullOrWhiteSpace(error))
                {
                    // Amount parsing and the supplement date rules are the same as in Child_Add,
                    // including the silent fallback to 0 and to MinValue.
                    decimal Child_Supplement_Amount = 0;
                    if (Child_Supplement_Amount_Entry != null && Child_Supplement_Amount_Entry != "")
                    {
                        try
                        {
                            Child_Supplement_Amount = CoreValue.ParseDecimal(Child_Supplement_Amount_Entry);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    DateTime Child_Supplement_Valid_Till_DateTime = DateTime.MinValue;
                    DateTime Child_Supplement_Valid_Remember_DateTime = DateTime.MinValue;
                    string Child_Supplement_Valid_Till_In = Child_Supplement_Valid_Till_Entry;

                    if (!Child_Supplement_Exist_Switch)
                    {
                        Child_Supplement_Amount = 0;
                    }
                    else
                    {
                        try
                        {
                            DateTime datetime_parsed = DateTime.ParseExact((Child_Supplement_Valid_Till_In + " 00:00:00"), "MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                            datetime_parsed = datetime_parsed.AddMonths(1);
                            datetime_parsed = datetime_parsed.AddDays(-1);
                            Child_Supplement_Valid_Till_DateTime = datetime_parsed;
                        }
                        catch(FormatException)
                        {
                        }
                        Child_Supplement_Valid_Remember_DateTime = Child_Supplement_Valid_Remember_Entry;
                    }

                    // child_List[0] exists here, because an empty result already added an error
                    // and skipped this block. The fetched entity is changed in place. Its hash,
                    // insert time and status stay as they were, while the last update time is set
                    // to UTC now and the sync time to MinValue.
                    child_List[0].Child_Name = CoreDB.Escape(Child_Name_Entry);
                    child_List[0].Child_Birth_Date = Child_Birthday_Entry;
                    child_List[0].Child_Case = Child_Case_Selected.ID;
                    child_List[0].Child_Only_Count = CoreValue.ConvertBoolToInt(Child_Only_Count_Switch);
                    child_List[0].Child_Supplement_Amount = Child_Supplement_Amount;
                    child_List[0].Child_Supplement_Valid_Till_DateTime = Child_Supplement_Valid_Till_DateTime;
                    child_List[0].Child_Supplement_Valid_Remember_DateTime = Child_Supplement_Valid_Remember_DateTime;
                    child_List[0].Child_Last_Update_DateTime = CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC);
                    child_List[0].Child_Last_Server_Sync_DateTime = DateTime.MinValue;
                    CoreDB.Update(child_List[0]);
                    // The change notice is sent only after CoreDB.Update succeeds. Then the form
                    // closes and the return skips the error dialog.
                    DependencyService.Get<IList_Data_Manager>().Content_Updated(new List<string> { "child_list" }, true);
                    Child_Add_New_Button_Visible = true;
                    Child_Form_Visible = false;
                    CoreRun.Call_Stats("New_Child_Edit");
                    return;
                }
                // Error => show dialog
                CoreAlert.Dialog(error.Substring(1, error.Length - 1));
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
        }
    }
}
