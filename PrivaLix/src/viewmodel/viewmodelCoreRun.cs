/*
 * Exposes stored app settings from CoreRun as bindable properties for Xamarin.Forms pages and
 * writes changes back through one shared path. Plain properties read CoreRun directly and pass
 * writes to Set_Value. Set_Value compares the old and new text, saves, raises PropertyChanged with
 * the storage key, and for a few keys asks CoreAPP_API to sync the device. The language, interval
 * and hour properties convert between what the screen shows (display names, translated labels,
 * TimeSpan) and the short text kept in storage. A language change then runs Lang_Change on a
 * worker thread to reapply translations and rebuild pages, and server values enter through
 * Set_Value_From_Sync.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using PrivaLix.config;
using PrivaLix.interfaces;
using PrivaLix.helper;
using PrivaLix.debug;
using PrivaLix.manager;
using Xamarin.Forms;

namespace PrivaLix.viewmodel
{
    /// <summary>
    /// Bindable view of the settings held by CoreRun. Getters read the stored value on every call,
    /// and setters go through Set_Value, so a binding sees a change only when the stored value
    /// really differs.
    /// </summary>
    public class viewmodelCoreRun : INotifyPropertyChanged
    {
        /// <summary>
        /// Every raise in this class passes a storage key, either from Set_Value or the literal
        /// "Language_Selected", so a listener has to match on those key names.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when at least one handler is attached; with no subscriber
        /// the call does nothing.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Runs on a worker thread from the language setters. The steps are ordered: the language
        /// is applied and awaited first, then the page manager is told, caches are cleared, and
        /// only after that are pages rebuilt, so rebuilt pages read the new language.
        /// </summary>
        public void Lang_Change(string Language_Selected)
        {
            CoreLog.debug("viewmodel_SRun Lang_Change start CoreRun");
            // Blocks this thread until the language change completes, so nothing below runs
            // against the old language.
            CoreRun.Language_Change(Language_Selected).Wait();
            // If Language_Change faults, Wait throws an AggregateException and none of the steps
            // below run, so the page manager is not told and no pages are cleared.
            CoreLog.debug("viewmodel_SRun Lang_Change start Lang_Changed_Before");
            // The page manager is resolved through DependencyService each time it is used, here
            // and again at the end, rather than kept in a field.
            DependencyService.Get<IPage_Manager>().Lang_Changed_Before();
            // Caches are cleared before the notification resync and the page clearing start, so
            // both of those later steps run against emptied caches.
            CoreRun.Clear_All_Cache();
            // Notification resync is skipped while screenshots are being taken, and otherwise runs
            // without waiting, so page rebuilding does not wait on it.
            if (!CoreScreenshot.Screenshot_Is_Running)
            {
                CoreLog.debug("viewmodel_SRun Lang_Change start Resync_All_Notification");
                // The resync task is started and not awaited, so it runs alongside the page
                // clearing below. An exception from it stays inside the discarded task and does
                // not reach this method.
                Task.Run(async () => { CoreNotification_Manager.Resync_All_Notification(); });
            }
            CoreLog.debug("viewmodel_SRun Lang_Change start Clear_Pages");
            // Navigation may not exist yet, for example before the first page is shown, so it is
            // checked before its pages are cleared.
            if (CoreViewmodel.CoreNavigation_Instance != null)
            {
                CoreViewmodel.CoreNavigation_Instance.Clear_Pages();
            }
            CoreLog.debug("viewmodel_SRun Lang_Change start Check_Flyout_Default_Page");
            // Passing true makes the flyout check its default page again after the pages were
            // cleared.
            DependencyService.Get<IPage_Manager>().Check_Flyout_Default_Page(true);
        }
        /// <summary>
        /// Exposes the display name of the selected language, not its code. A stored code that is
        /// missing from Language_Possible is reset to "en" before lookup, so the indexer cannot
        /// throw for it.
        /// </summary>
        public string App_Cache_Data_Language_Selected_Selected
        {
            get
            {
                // After a possible reset the code is read again, so the lookup uses "en" whenever
                // the stored code was unknown. For example, a stored "xx" that is not a key of
                // Language_Possible is overwritten with "en", and the name stored under "en" is
                // returned.
                if (! CoreConfig.Language_Possible.ContainsKey(CoreRun.Get<string>("Language_Selected")))
                {
                   // The reset goes straight to CoreRun.Save instead of Set_Value, so a read that
                   // repairs the value raises no PropertyChanged and starts no Lang_Change.
                   CoreRun.Save<string>("Language_Selected", "en");
                }
                return CoreConfig.Language_Possible[CoreRun.Get<string>("Language_Selected")];
            }
            set
            {
                CoreLog.debug("viewmodel_SRun change App_Cache_Data_Language_Selected_Selected " + CoreRun.Get<string>("Language_Selected") + " to " + value.ToString());
                try
                {
                    // Maps the display name back to its code. If no entry matches, the code stays
                    // empty, and an empty code is stored as well; the getter then falls back to
                    // "en" on its next read.
                    string Language_Selected = "";
                    // Scans every entry without stopping at a match, so if two codes share one
                    // display name, the code enumerated last is the one kept.
                    foreach (KeyValuePair<string, string> Key_Value_Loop in CoreConfig.Language_Possible)
                    {
                        if (Key_Value_Loop.Value == value.ToString())
                        {
                            Language_Selected = Key_Value_Loop.Key;
                        }

                    }
                    // Compares codes, not display names, so choosing the language that is already
                    // stored changes nothing and starts no rebuild.
                    if (CoreRun.Get<string>("Language_Selected") != Language_Selected)
                    {
                        // The code is saved with CoreRun.Save directly, not through Set_Value, so
                        // it skips the text comparison there and no device sync can follow from
                        // it.
                        CoreRun.Save<string>("Language_Selected", Language_Selected);
                        // The notification names "Language_Selected", not this property, so a
                        // binding on this property itself is not refreshed by it.
                        OnPropertyChanged("Language_Selected");
                        Task.Delay(500);
                        // Runs Lang_Change off the caller's thread, because Lang_Change blocks on
                        // Wait and would otherwise hold the binding's thread.
                        Task.Run(async () => { Lang_Change(Language_Selected); });
                    }
                }
                catch (Exception Exception_Var)
                {
                    // Failures in the lookup, the save or starting the task are passed to
                    // CoreExceptionHandler. Exceptions inside Lang_Change are not caught here,
                    // because it runs on the started task.
                    CoreExceptionHandler.SentryCoreB7Exception(Exception_Var);
                }
            }
        }


        /// <summary>
        /// Same behaviour as App_Cache_Data_Language_Selected_Selected under a second name, so two
        /// bindings can use either property.
        /// </summary>
        public string App_Cache_Data_Language_Selected
        {
            get
            {
                if (! CoreConfig.Language_Possible.ContainsKey(CoreRun.Get<string>("Language_Selected")))
                {
                   CoreRun.Save<string>("Language_Selected", "en");
                }
                return CoreConfig.Language_Possible[CoreRun.Get<string>("Language_Selected")];
            }
            set
            {
                CoreLog.debug("viewmodel_SRun change App_Cache_Data_Language_Selected " + CoreRun.Get<string>("Language_Selected") + " to " + value.ToString());
                try
                {
                    string Language_Selected = "";
                    foreach (KeyValuePair<string, string> Key_Value_Loop in CoreConfig.Language_Possible)
                    {
                        if (Key_Value_Loop.Value == value.ToString())
                        {
                            Language_Selected = Key_Value_Loop.Key;
                        }

                    }
                    if (CoreRun.Get<string>("Language_Selected") != Language_Selected)
                    {
                        CoreRun.Save<string>("Language_Selected", Language_Selected);
                        // Both language properties raise the same "Language_Selected" name, so a
                        // listener for that key learns of a change made through either one.
                        OnPropertyChanged("Language_Selected");
                        Task.Delay(500);
                        // Setting both language properties to the same new language one after the
                        // other starts Lang_Change only once, because the second setter finds the
                        // code already stored and leaves the if block.
                        Task.Run(async () => { Lang_Change(Language_Selected); });
                    }
                }
                catch (Exception Exception_Var)
                {
                    CoreExceptionHandler.SentryCoreB7Exception(Exception_Var);
                }
            }
        }

        public bool App_Cache_Data_Ads_Personalized
        {
            get
            {
                // Reads storage on every access with no local copy, so a value saved elsewhere in
                // CoreRun shows on the next read, although this class raises no event for it.
                return CoreRun.Get<bool>("Ads_Personalized"); 
            }
            set
            {
                // A bool is compared by its text, "True" or "False", so writing the stored value
                // again saves nothing and raises no event.
                Set_Value("Ads_Personalized", value);
            }
        }
        public bool App_Cache_Data_First_Setup_Finish
        {
            get
            {
                return CoreRun.Get<bool>("First_Setup_Finish"); 
            }
            set
            {
                Set_Value("First_Setup_Finish", value);
            }
        }
        public int App_Cache_Data_Try_ID_Selected
        {
            get
            {
                return CoreRun.Get<int>("Try_ID_Selected"); 
            }
            set
            {
                // An int reaches Set_Value boxed, so the reflective read of the old value uses
                // Int32 as its type argument. For example, setting 3 over a stored 3 compares "3"
                // with "3" and stops.
                Set_Value("Try_ID_Selected", value);
            }
        }
        public int App_Cache_Data_Person_ID_Selected
        {
            get
            {
                return CoreRun.Get<int>("Person_ID_Selected"); 
            }
            set
            {
                Set_Value("Person_ID_Selected", value);
            }
        }
		public string App_Cache_Data_Child_Benefit_End_Number
		{
			get
			{
				return CoreRun.Get<string>("Child_Benefit_End_Number"); 
			}
			set
			{
				// This key is one of the three that make Set_Value call
				// CoreAPP_API.Sync_Mobile_Device after a real change.
				Set_Value("Child_Benefit_End_Number", value);
			}
		}
		public string App_Cache_Data_Month_Bonus_1
		{
			get
			{
				return CoreRun.Get<string>("Month_Bonus_1"); 
			}
			set
			{
				// A null string never reaches the save: Set_Value calls GetType on it, which
				// throws, and the catch logs the exception, leaving the stored text as it was.
				Set_Value("Month_Bonus_1", value);
			}
		}		
        public string App_Cache_Data_User_State
        {
            get
            {
                return CoreRun.Get<string>("User_State"); 
            }
            set
            {
                // Also a device-sync key. The sync call happens only after the save has run and
                // the value really differed.
                Set_Value("User_State", value);
            }
        }
        public int App_Cache_Data_TipPercentStart
        {
            get
            {
                return CoreRun.Get<int>("TipPercentStart"); 
            }
            set
            {
                // The four tip percentage properties store plain ints with no range check in this
                // class, so any int, negative or above 100, is saved as given.
                Set_Value("TipPercentStart", value);
            }
        }
        public int App_Cache_Data_TipPercentBad
        {
            get
            {
                return CoreRun.Get<int>("TipPercentBad"); 
            }
            set
            {
                Set_Value("TipPercentBad", value);
            }
        }
        public int App_Cache_Data_TipPercentOK
        {
            get
            {
                return CoreRun.Get<int>("TipPercentOK"); 
            }
            set
            {
                Set_Value("TipPercentOK", value);
            }
        }
        public int App_Cache_Data_TipPercentGood
        {
            get
            {
                return CoreRun.Get<int>("TipPercentGood"); 
            }
            set
            {
                Set_Value("TipPercentGood", value);
            }
        }


        public string App_Cache_Data_Mobile_Device_Pin
        {
            get
            {
                return CoreRun.Get<string>("Mobile_Device_Pin"); 
            }
            set
            {
                Set_Value("Mobile_Device_Pin", value);
            }
        }
        public DateTime App_Cache_Data_Mobile_Device_Pin_Valid_DateTime
        {
            get
            {
                return CoreRun.Get<DateTime>("Mobile_Device_Pin_Valid_DateTime"); 
            }
            set
            {
                // The old and new values are compared as DateTime text in the current culture's
                // general format, which stops at seconds. Two values that differ only by
                // milliseconds therefore count as equal, and the new one is not saved.
                Set_Value("Mobile_Device_Pin_Valid_DateTime", value);
            }
        }        
        public string App_Cache_Data_Mobile_Device_Valid
        {
            get
            {
                return CoreRun.Get<string>("Mobile_Device_Valid"); 
            }
            set
            {
                Set_Value("Mobile_Device_Valid", value);
            }
        }
        public bool App_Cache_Data_Person_Show_Target_Weight
        {
            get
            {
                return CoreRun.Get<bool>("Person_Show_Target_Weight"); 
            }
            set
            {
                Set_Value("Person_Show_Target_Weight", value);
            }
        }
        public bool App_Cache_Data_Mark_Year_Calendar_Element_Today
        {
            get
            {
                return CoreRun.Get<bool>("Mark_Year_Calendar_Element_Today"); 
            }
            set
            {
                // Each of the five calendar marking flags has its own key and changes
                // independently; none of them is one of the device-sync keys.
                Set_Value("Mark_Year_Calendar_Element_Today", value);
            }
        }
        public bool App_Cache_Data_Mark_Year_Calendar_Element_Public_Holiday
        {
            get
            {
                return CoreRun.Get<bool>("Mark_Year_Calendar_Element_Public_Holiday"); 
            }
            set
            {
                Set_Value("Mark_Year_Calendar_Element_Public_Holiday", value);
            }
        }
        public bool App_Cache_Data_Mark_Year_Calendar_Element_Bridge_Day
        {
            get
            {
                return CoreRun.Get<bool>("Mark_Year_Calendar_Element_Bridge_Day"); 
            }
            set
            {
                Set_Value("Mark_Year_Calendar_Element_Bridge_Day", value);
            }
        }
        public bool App_Cache_Data_Mark_Year_Calendar_Element_School_Holiday
        {
            get
            {
                return CoreRun.Get<bool>("Mark_Year_Calendar_Element_School_Holiday"); 
            }
            set
            {
                Set_Value("Mark_Year_Calendar_Element_School_Holiday", value);
            }
        }
        public bool App_Cache_Data_Mark_Year_Calendar_Element_Birthday
        {
            get
            {
                return CoreRun.Get<bool>("Mark_Year_Calendar_Element_Birthday"); 
            }
            set
            {
                Set_Value("Mark_Year_Calendar_Element_Birthday", value);
            }
        }
        public int App_Cache_Data_Selected_Year
        {
            get
            {
                return CoreRun.Get<int>("Selected_Year"); 
            }
            set
            {
                // Stored as a plain int with no bounds check in this class, so 0 or a negative
                // number is saved as given.
                Set_Value("Selected_Year", value);
            }
        }

        public bool App_Cache_Data_Notification_Show_General
        {
            get
            {
                return CoreRun.Get<bool>("Notification_Show_General"); 
            }
            set
            {
                // Switching notification flags only saves and notifies. Nothing in this class
                // resyncs notifications for it, unlike a language change, which starts
                // Resync_All_Notification.
                Set_Value("Notification_Show_General", value);
            }
        }

        public bool App_Cache_Data_Notification_Child_Benefit
        {
            get
            {
                return CoreRun.Get<bool>("Notification_Child_Benefit"); 
            }
            set
            {
                Set_Value("Notification_Child_Benefit", value);
            }
        }
        /// <summary>
        /// The hour is stored as "HH:mm" text. The getter adds ":00" and parses it with German
        /// culture, so "07:30" becomes 07:30:00. The setter adds the span to today's date and
        /// formats it again, so any days and seconds in the span are dropped.
        /// </summary>
        public TimeSpan App_Cache_Data_Notification_Hour_Child_Benefit
        {
            get
            {
                return TimeSpan.Parse((CoreRun.Get<string>("Notification_Hour_Child_Benefit") + ":00"), new System.Globalization.CultureInfo("de-DE"));
            }
            set
            {
                Set_Value("Notification_Hour_Child_Benefit", DateTime.Today.Add(value).ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture));
            }
        }
        public bool App_Cache_Data_Notification_Child_Birthday
        {
            get
            {
                return CoreRun.Get<bool>("Notification_Child_Birthday"); 
            }
            set
            {
                Set_Value("Notification_Child_Birthday", value);
            }
        }
        /// <summary>
        /// The stored value is a short interval code, and a translated label is returned. An
        /// unknown or unset code is reset to "2W" first, so the translation key always belongs to
        /// the list.
        /// </summary>
        public string App_Cache_Data_Notification_Interval_Before_Child_Birthday
        {
            get
            {
                if (! CoreConfig.Notification_Interval_Before_List.Contains(CoreRun.Get<string>("Notification_Interval_Before_Child_Birthday")))
                {
                   // Like the language reset, this write uses CoreRun.Save directly, so reading
                   // the property can change storage without raising PropertyChanged.
                   CoreRun.Save<string>("Notification_Interval_Before_Child_Birthday", "2W");
                }
                // The translation key is built from the prefix and the code, so "2W" looks up
                // "Notification_Interval_Before_2W".
                return Translator.Instance["Notification_Interval_Before_" + CoreRun.Get<string> ("Notification_Interval_Before_Child_Birthday") ];
            }
            set
            {
                // The setter receives the translated label shown on screen, not the code;
                // Set_Interval_Before_Selection maps it back before saving.
                Set_Interval_Before_Selection("Notification_Interval_Before_Child_Birthday", value);
            }
        }
        public TimeSpan App_Cache_Data_Notification_Hour_Child_Birthday
        {
            get
            {
                // This is the same "HH:mm" round trip as the child benefit hour. Stored text that
                // TimeSpan.Parse cannot read makes it throw FormatException out of the getter,
                // since there is no catch here.
                return TimeSpan.Parse((CoreRun.Get<string>("Notification_Hour_Child_Birthday") + ":00"), new System.Globalization.CultureInfo("de-DE"));
            }
            set
            {
                // Worked example: a span of 1.02:15:45 added to today lands on tomorrow at
                // 02:15:45, which formats as "02:15".
                Set_Value("Notification_Hour_Child_Birthday", DateTime.Today.Add(value).ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture));
            }
        }
        public bool App_Cache_Data_Notification_Public_Holiday
        {
            get
            {
                return CoreRun.Get<bool>("Notification_Public_Holiday"); 
            }
            set
            {
                Set_Value("Notification_Public_Holiday", value);
            }
        }
        public string App_Cache_Data_Notification_Interval_Before_Public_Holiday
        {
            get
            {
                if (! CoreConfig.Notification_Interval_Before_List.Contains(CoreRun.Get<string>("Notification_Interval_Before_Public_Holiday")))
                {
                   CoreRun.Save<string>("Notification_Interval_Before_Public_Holiday", "2W");
                }
                return Translator.Instance["Notification_Interval_Before_" + CoreRun.Get<string> ("Notification_Interval_Before_Public_Holiday") ];
            }
            set
            {
                Set_Interval_Before_Selection("Notification_Interval_Before_Public_Holiday", value);
            }
        }
        public TimeSpan App_Cache_Data_Notification_Hour_Public_Holiday
        {
            get
            {
                return TimeSpan.Parse((CoreRun.Get<string>("Notification_Hour_Public_Holiday") + ":00"), new System.Globalization.CultureInfo("de-DE"));
            }
            set
            {
                // A negative span lands on the previous day: -01:00 gives yesterday at 23:00 and
                // is stored as "23:00".
                Set_Value("Notification_Hour_Public_Holiday", DateTime.Today.Add(value).ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture));
            }
        }
        public bool App_Cache_Data_Notification_School_Holiday
        {
            get
            {
                return CoreRun.Get<bool>("Notification_School_Holiday"); 
            }
            set
            {
                Set_Value("Notification_School_Holiday", value);
            }
        }
        public string App_Cache_Data_Notification_Interval_Before_School_Holiday
        {
            get
            {
                // Each lead-time property keeps its own key, so an unknown value in one of them is
                // reset without touching the others.
                if (! CoreConfig.Notification_Interval_Before_List.Contains(CoreRun.Get<string>("Notification_Interval_Before_School_Holiday")))
                {
                   CoreRun.Save<string>("Notification_Interval_Before_School_Holiday", "2W");
                }
                return Translator.Instance["Notification_Interval_Before_" + CoreRun.Get<string> ("Notification_Interval_Before_School_Holiday") ];
            }
            set
            {
                Set_Interval_Before_Selection("Notification_Interval_Before_School_Holiday", value);
            }
        }
        public TimeSpan App_Cache_Data_Notification_Hour_School_Holiday
        {
            get
            {
                // The setter writes with the invariant culture while the getter parses with de-DE.
                // Both use ":" between hours and minutes for this pattern, so the text reads back
                // as written.
                return TimeSpan.Parse((CoreRun.Get<string>("Notification_Hour_School_Holiday") + ":00"), new System.Globalization.CultureInfo("de-DE"));
            }
            set
            {
                // Because Set_Value compares text, moving the time by only a few seconds produces
                // the same "HH:mm" string and saves nothing.
                Set_Value("Notification_Hour_School_Holiday", DateTime.Today.Add(value).ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture));
            }
        }
        public bool App_Cache_Data_Notification_Vacation
        {
            get
            {
                return CoreRun.Get<bool>("Notification_Vacation"); 
            }
            set
            {
                Set_Value("Notification_Vacation", value);
            }
        }
        public string App_Cache_Data_Notification_Interval_Before_Vacation
        {
            get
            {
                if (! CoreConfig.Notification_Interval_Before_List.Contains(CoreRun.Get<string>("Notification_Interval_Before_Vacation")))
                {
                   CoreRun.Save<string>("Notification_Interval_Before_Vacation", "2W");
                }
                return Translator.Instance["Notification_Interval_Before_" + CoreRun.Get<string> ("Notification_Interval_Before_Vacation") ];
            }
            set
            {
                Set_Interval_Before_Selection("Notification_Interval_Before_Vacation", value);
            }
        }
        public TimeSpan App_Cache_Data_Notification_Hour_Vacation
        {
            get
            {
                return TimeSpan.Parse((CoreRun.Get<string>("Notification_Hour_Vacation") + ":00"), new System.Globalization.CultureInfo("de-DE"));
            }
            set
            {
                Set_Value("Notification_Hour_Vacation", DateTime.Today.Add(value).ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture));
            }
        }
        public bool App_Cache_Data_Notification_Birthday
        {
            get
            {
                return CoreRun.Get<bool>("Notification_Birthday"); 
            }
            set
            {
                Set_Value("Notification_Birthday", value);
            }
        }
        public string App_Cache_Data_Notification_Interval_Before_Birthday
        {
            get
            {
                if (! CoreConfig.Notification_Interval_Before_List.Contains(CoreRun.Get<string>("Notification_Interval_Before_Birthday")))
                {
                   CoreRun.Save<string>("Notification_Interval_Before_Birthday", "2W");
                }
                return Translator.Instance["Notification_Interval_Before_" + CoreRun.Get<string> ("Notification_Interval_Before_Birthday") ];
            }
            set
            {
                Set_Interval_Before_Selection("Notification_Interval_Before_Birthday", value);
            }
        }
        public TimeSpan App_Cache_Data_Notification_Hour_Birthday
        {
            get
            {
                return TimeSpan.Parse((CoreRun.Get<string>("Notification_Hour_Birthday") + ":00"), new System.Globalization.CultureInfo("de-DE"));
            }
            set
            {
                Set_Value("Notification_Hour_Birthday", DateTime.Today.Add(value).ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture));
            }
        }
        public bool App_Cache_Data_Notification_Anniversary
        {
            get
            {
                return CoreRun.Get<bool>("Notification_Anniversary"); 
            }
            set
            {
                Set_Value("Notification_Anniversary", value);
            }
        }
        public string App_Cache_Data_Notification_Interval_Before_Anniversary
        {
            get
            {
                if (! CoreConfig.Notification_Interval_Before_List.Contains(CoreRun.Get<string>("Notification_Interval_Before_Anniversary")))
                {
                   CoreRun.Save<string>("Notification_Interval_Before_Anniversary", "2W");
                }
                return Translator.Instance["Notification_Interval_Before_" + CoreRun.Get<string> ("Notification_Interval_Before_Anniversary") ];
            }
            set
            {
                // If the label no longer matches any translation, for example because the language
                // changed between reading and writing it, an empty code is saved and the next read
                // resets it to "2W".
                Set_Interval_Before_Selection("Notification_Interval_Before_Anniversary", value);
            }
        }
        public TimeSpan App_Cache_Data_Notification_Hour_Anniversary
        {
            get
            {
                return TimeSpan.Parse((CoreRun.Get<string>("Notification_Hour_Anniversary") + ":00"), new System.Globalization.CultureInfo("de-DE"));
            }
            set
            {
                Set_Value("Notification_Hour_Anniversary", DateTime.Today.Add(value).ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture));
            }
        }
        public bool App_Cache_Data_Notification_Meme
        {
            get
            {
                return CoreRun.Get<bool>("Notification_Meme"); 
            }
            set
            {
                Set_Value("Notification_Meme", value);
            }
        }
        /// <summary>
        /// Uses the repeating interval list and falls back to "1W", unlike the lead-time
        /// properties, which use Notification_Interval_Before_List.
        /// </summary>
        public string App_Cache_Data_Notification_Interval_Meme
        {
            get
            {
                if (! CoreConfig.Notification_Interval_List.Contains(CoreRun.Get<string>("Notification_Interval_Meme")))
                {
                   CoreRun.Save<string>("Notification_Interval_Meme", "1W");
                }
                // Repeating intervals use the shorter "Notification_Interval_" prefix, so "1W"
                // looks up "Notification_Interval_1W".
                return Translator.Instance["Notification_Interval_" + CoreRun.Get<string> ("Notification_Interval_Meme") ];
            }
            set
            {
                 Set_Interval_Selection("Notification_Interval_Meme", value);
            }
        }
        public TimeSpan App_Cache_Data_Notification_Hour_Meme
        {
            get
            {
                return TimeSpan.Parse((CoreRun.Get<string>("Notification_Hour_Meme") + ":00"), new System.Globalization.CultureInfo("de-DE"));
            }
            set
            {
                Set_Value("Notification_Hour_Meme", DateTime.Today.Add(value).ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture));
            }
        }
        public bool App_Cache_Data_Notification_Weigh
        {
            get
            {
                return CoreRun.Get<bool>("Notification_Weigh"); 
            }
            set
            {
                Set_Value("Notification_Weigh", value);
            }
        }
        /// <summary>
        /// Default interval is "1D".
        /// </summary>
        public string App_Cache_Data_Notification_Interval_Weigh
        {
            get
            {
                if (! CoreConfig.Notification_Interval_List.Contains(CoreRun.Get<string>("Notification_Interval_Weigh")))
                {
                   CoreRun.Save<string>("Notification_Interval_Weigh", "1D");
                }
                return Translator.Instance["Notification_Interval_" + CoreRun.Get<string> ("Notification_Interval_Weigh") ];
            }
            set
            {
                Set_Interval_Selection("Notification_Interval_Weigh", value);
            }
        }
        public TimeSpan App_Cache_Data_Notification_Hour_Weigh
        {
            get
            {
                return TimeSpan.Parse((CoreRun.Get<string>("Notification_Hour_Weigh") + ":00"), new System.Globalization.CultureInfo("de-DE"));
            }
            set
            {
                Set_Value("Notification_Hour_Weigh", DateTime.Today.Add(value).ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture));
            }
        }
        public bool App_Cache_Data_Notification_Motivation
        {
            get
            {
                return CoreRun.Get<bool>("Notification_Motivation"); 
            }
            set
            {
                Set_Value("Notification_Motivation", value);
            }
        }
        public string App_Cache_Data_Notification_Interval_Motivation
        {
            get
            {
                if (! CoreConfig.Notification_Interval_List.Contains(CoreRun.Get<string>("Notification_Interval_Motivation")))
                {
                   // Motivation also falls back to "1D", the same default as weighing.
                   CoreRun.Save<string>("Notification_Interval_Motivation", "1D");
                }
                return Translator.Instance["Notification_Interval_" + CoreRun.Get<string> ("Notification_Interval_Motivation") ];
            }
            set
            {
                Set_Interval_Selection("Notification_Interval_Motivation", value);
            }
        }
        public TimeSpan App_Cache_Data_Notification_Hour_Motivation
        {
            get
            {
                return TimeSpan.Parse((CoreRun.Get<string>("Notification_Hour_Motivation") + ":00"), new System.Globalization.CultureInfo("de-DE"));
            }
            set
            {
                Set_Value("Notification_Hour_Motivation", DateTime.Today.Add(value).ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture));
            }
        }
        public string App_Cache_Data_Mobile_Device_Language
        {
            get
            {
                return CoreRun.Get<string>("Mobile_Device_Language"); 
            }
            set
            {
                // This key is separate from "Language_Selected". Writing it goes through Set_Value
                // and does not run Lang_Change.
                Set_Value("Mobile_Device_Language", value);
            }
        }
        public string App_Cache_Data_Notification_Ringtone
        {
            get
            {
                return CoreRun.Get<string>("Notification_Ringtone"); 
            }
            set
            {
                Set_Value("Notification_Ringtone", value);
            }
        }

        public bool App_Cache_Data_Notification_Silence
        {
            get
            {
                return CoreRun.Get<bool>("Notification_Silence"); 
            }
            set
            {
                Set_Value("Notification_Silence", value);
            }
        }

        public bool App_Cache_Data_Notification_Vibrate
        {
            get
            {
                // The silence, vibrate and LED flags are stored independently; nothing in this
                // class makes one of them clear another.
                return CoreRun.Get<bool>("Notification_Vibrate"); 
            }
            set
            {
                Set_Value("Notification_Vibrate", value);
            }
        }

        public bool App_Cache_Data_Notification_LED
        {
            get
            {
                return CoreRun.Get<bool>("Notification_LED"); 
            }
            set
            {
                Set_Value("Notification_LED", value);
            }
        }

        public bool App_Cache_Data_Mobile_Device_Allowed_Commercial
        {
            get
            {
                return CoreRun.Get<bool>("Mobile_Device_Allowed_Commercial"); 
            }
            set
            {
                // This is the third device-sync key. A real change is saved first, then the event
                // is raised, and only then is CoreAPP_API.Sync_Mobile_Device called.
                Set_Value("Mobile_Device_Allowed_Commercial", value);
            }
        }

        /// <summary>
        /// Creates the key with false the first time it is read or written, so the read and the
        /// change comparison in Set_Value have a stored value to use.
        /// </summary>
        public bool App_Cache_Data_Diagnostic_Data_Send
        {
            get
            {
                if (!CorePreferences.ContainsKey("Diagnostic_Data_Send"))
                {
                    CoreRun.Save<bool>("Diagnostic_Data_Send", false);
                }
                return CoreRun.Get<bool>("Diagnostic_Data_Send"); 
            }
            set
            {
                if (!CorePreferences.ContainsKey("Diagnostic_Data_Send"))
                {
                    CoreRun.Save<bool>("Diagnostic_Data_Send", false);
                }
                // Worked case: the first set to true creates the key as false, then Set_Value
                // compares "False" with "True", saves true and raises "Diagnostic_Data_Send".
                Set_Value("Diagnostic_Data_Send", value);
                // Also passes the consent value to performance file handling, on every set, even
                // when the stored value did not change.
                CorePerformance.Performance_File(value);
            }
        }



        /// <summary>
        /// Entry point for values coming from the server. The value is converted to the target
        /// type, and false is passed so this change is not reported back as a user change.
        /// </summary>
        public async void Set_Value_From_Sync(string Property_Name, object Property_Value, Type T)
        {
            // Convert.ChangeType needs a convertible value: "5" with typeof(int) becomes 5 and
            // "true" with typeof(bool) becomes true. Text that cannot be converted throws here,
            // before Set_Value and its catch are reached.
            Set_Value(Property_Name, Convert.ChangeType(Property_Value, T), false);
        }

        /// <summary>
        /// Only saves and notifies when the text form of the old value differs from the new one, so
        /// writing the same value again does nothing. The old value is read through the generic
        /// GetReflection method using the new value's runtime type. A null value throws and ends in
        /// the catch.
        /// </summary>
        private async void Set_Value(string Property_Name, object Property_Value, bool User_Sync_Change = true)
        {
            // Save_And_Update becomes true only after a save, and it gates both the notification
            // and the sync, so neither of them runs for an unchanged value.
            bool Sync_Mobile_Device = false;
            var Save_And_Update = false;
            try
            {
                // Only these three keys trigger a device sync with the server after a change.
                if ( Property_Name == "Mobile_Device_Allowed_Commercial" || Property_Name == "Child_Benefit_End_Number" || Property_Name == "User_State")
                {
                    Sync_Mobile_Device = true;
                }
                // Finds the public generic GetReflection on CoreRun by name and calls it
                // statically with the new value's runtime type; for a bool this is
                // GetReflection<bool> with the key. If the stored old value comes back null,
                // ToString on the next line throws, the catch takes over and nothing is saved.
                var Old_Value = typeof(CoreRun).GetMethod("GetReflection").MakeGenericMethod(Property_Value.GetType()).Invoke(null, new object[] { Property_Name }); 
				CoreLog.debug("viewmodel_SRun change " + Property_Name + " " + Old_Value.ToString() + " to " + Property_Value.ToString());
				// Values whose ToString forms match count as equal. For strings the comparison is
				// ordinal and case-sensitive, so "abc" against "ABC" is a change and is saved.
				if (Old_Value.ToString() != Property_Value.ToString())
                {
                    // User_Sync_Change is passed through, so sync-originated writes can be told
                    // apart from user writes.
                    CoreRun.SaveType(Property_Name, Property_Value, Property_Value.GetType(), User_Sync_Change);
                    Save_And_Update = true;
                }
                if (Save_And_Update)
                {
                    // The event carries the storage key, not the App_Cache_Data_ property name.
                    OnPropertyChanged(Property_Name);
                }

                // The sync runs only after the event and only for a real change, so saving an
                // unchanged User_State again does not start a device sync.
                if (Save_And_Update && Sync_Mobile_Device)
                {
                    CoreAPP_API.Sync_Mobile_Device();
                }
            }
            catch (Exception Exception_Var)
            {
                // Any failure in the lookup, save, notification or sync is logged through
                // CoreExceptionHandler and not rethrown, so a setter never sees a failure from
                // here.
                CoreExceptionHandler.SentryCoreB7Exception(Exception_Var);
            }
        }

        /// <summary>
        /// Turns a translated label back into its short code. When no label matches, an empty code
        /// is saved, and the getter later replaces it with its default.
        /// </summary>
        private void Set_Interval_Selection(String Property_Name, String Property_Value)
        {
            string Property_Value_Short = "";
            foreach (String Notification_Interval_Loop in CoreConfig.Notification_Interval_List)
            {
                // Each code's translation is compared with the label by exact, case-sensitive
                // string equality. With codes "1D" and "1W", a label equal to the "1W" translation
                // yields "1W"; if two codes translate to the same label, the later one in the list
                // wins.
                if (Translator.Instance["Notification_Interval_" + Notification_Interval_Loop] == Property_Value)
                {
                    Property_Value_Short = Notification_Interval_Loop;
                }
            }
            // Set_Value is called with its default user-change flag, so an interval picked here
            // counts as a user change and not as a sync write.
            Set_Value(Property_Name, Property_Value_Short);
        }

        /// <summary>
        /// Same reverse lookup over the lead-time list, with the "Notification_Interval_Before_"
        /// translation prefix.
        /// </summary>
        private void Set_Interval_Before_Selection(String Property_Name, String Property_Value)
        {
            string Property_Value_Short = "";
            foreach (String Notification_Interval_Before_Loop in CoreConfig.Notification_Interval_Before_List)
            {
                if (Translator.Instance["Notification_Interval_Before_" + Notification_Interval_Before_Loop] == Property_Value)
                {
                    Property_Value_Short = Notification_Interval_Before_Loop;
                }
            }
            // An empty result still reaches Set_Value: against a stored "2W" it differs, so "" is
            // saved and an event is raised, and the next read of the property restores the
            // default.
            Set_Value(Property_Name, Property_Value_Short);
        }

    }
}
