/*
 * Builds a notification settings page whose picker shows translated labels for each configured
 * reminder interval, then binds the page to a shared view model instance, reporting any setup
 * failure instead of throwing.
 */
using PrivaLix;
using PrivaLix.config;
using PrivaLix.debug;
using PrivaLix.helper;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EVTEREX.evnetix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageSettingsNotification : ContentPage
    {
        internal static List<string> Notification_Interval_Before_List { get => Notification_Interval_Before_List_Origin; set => Notification_Interval_Before_List_Origin = value; }
        /// <summary>
        /// Static, so every page instance shares one list.
        /// </summary>
        private static List<string> Notification_Interval_Before_List_Origin = new List<string>();


        public pageSettingsNotification()
        {
            try
            {
                CoreLog.debug("pageSettingsNotification initial");

                InitializeComponent();

                // Clearing first keeps the shared static list from collecting duplicates each time
                // a new page is created.
                Notification_Interval_Before_List.Clear();
                foreach (string item in CoreConfig.Notification_Interval_Before_List)
                {

                    // A config entry X is looked up under the key
                    // "Notification_Interval_Before_X".
                    Notification_Interval_Before_List.Add(Translator.Instance["Notification_Interval_Before_" + item]);
                }

                Notification_Interval_Before_Child_Birthday.Items = Notification_Interval_Before_List;

                BindingContext = CoreViewmodel.CoreRun_Instance;
            }
            catch (Exception ex)
            {
                // The exception is reported and not rethrown, so the page can still open partly
                // set up.
                CoreExceptionHandler.SentryException(ex);
            }
        }



    }
}
