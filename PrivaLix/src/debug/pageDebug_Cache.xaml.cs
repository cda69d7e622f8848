/*
 * Builds a debug page that, when constructed, fills labels with the device ID, language, assembly
 * list, notification channels and six stored timestamps, then lists the cached key/value pairs.
 * Each timestamp label shows "Never" when its key is absent from CorePreferences, otherwise the
 * stored DateTime and, in a matching _Ago label, a day or hour difference from CoreClock. The
 * reset buttons overwrite a timestamp with DateTime.MinValue, and the search button re-runs
 * Cache_Search, which filters the list by the key and value search fields. Both the constructor
 * and the click handler pass any exception to CoreExceptionHandler instead of letting it escape.
 */
using PrivaLix.pagemodel;
using PrivaLix.viewmodel;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.debug
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageDebug_Cache : ContentPage
    {
        /// <summary>
        /// All label setup sits in one try block, so a throw part way through leaves the later
        /// labels at their XAML defaults and skips the BindingContext assignment at the end.
        /// </summary>
        public pageDebug_Cache()
        {
            // InitializeComponent must run first because it creates the named elements (MDID,
            // Topic, Assamblies and the rest) that the following lines write to.
            InitializeComponent();
            try
            {
                MDID.Text = CoreRun.Get<int>("Mobile_Device_ID").ToString();
                string Assamblies_Text = "";
                // Each pair is appended as "Key: Value" plus a newline, so two pairs A=1 and B=2
                // give "A: 1\nB: 2\n", ending with a newline.
                foreach (System.Collections.Generic.KeyValuePair<string, string> assembly in CoreMaster.GetB7Assembly())
                {
                    Assamblies_Text += assembly.Key + ": " + assembly.Value + "\n";
                }
                string Topics_Text = "";

                Topics_Text = CoreNotification_Center.Notification_Channel_Read();

                Topic.Text = Topics_Text;
                Lang.Text = CoreRun.System_Culture.TwoLetterISOLanguageName;
                Assamblies.Text = Assamblies_Text;
                // The same pattern repeats for six keys: the presence check chooses between the
                // stored DateTime and the literal "Never", and in the "Never" case the matching
                // _Ago label is left unchanged.
                if (CorePreferences.ContainsKey("First_Start_DateTime"))
                {
                    First_Start.Text = CoreRun.Get<System.DateTime>("First_Start_DateTime").ToString();
                }
                else
                {
                    First_Start.Text = "Never";
                }
                if (CorePreferences.ContainsKey("App_Rating_Layer_Last_DateTime"))
                {
                    App_Rating.Text = (CoreRun.Get<System.DateTime>("App_Rating_Layer_Last_DateTime")).ToString() + "d";
                    // The first four timestamps are compared in days through getDaysDiffs, and the
                    // last two in hours through getHoursDiffs, each against
                    // CoreClock.Clock_Format_UTC.
                    App_Rating_Ago.Text = (CoreClock.getDaysDiffs(CoreRun.Get<System.DateTime>("App_Rating_Layer_Last_DateTime"), CoreClock.Clock_Format_UTC)).ToString();
                }
                else
                {
                    App_Rating.Text = "Never";
                }
                if (CorePreferences.ContainsKey("User_Reg_Layer_Last_DateTime"))
                {
                    User_Reg.Text = (CoreRun.Get<System.DateTime>("User_Reg_Layer_Last_DateTime")).ToString() + "d";
                    User_Reg_Ago.Text = (CoreClock.getDaysDiffs(CoreRun.Get<System.DateTime>("User_Reg_Layer_Last_DateTime"), CoreClock.Clock_Format_UTC)).ToString();
                }
                else
                {
                    User_Reg.Text = "Never";
                }
                if (CorePreferences.ContainsKey("Facebook_Layer_Last_DateTime"))
                {
                    Facebook.Text = (CoreRun.Get<System.DateTime>("Facebook_Layer_Last_DateTime")).ToString() + "d";
                    Facebook_Ago.Text = (CoreClock.getDaysDiffs(CoreRun.Get<System.DateTime>("Facebook_Layer_Last_DateTime"), CoreClock.Clock_Format_UTC)).ToString();
                }
                else
                {
                    Facebook.Text = "Never";
                }
                if (CorePreferences.ContainsKey("App_Recommendations_Layer_Last_DateTime"))
                {
                    App_Recommendations.Text = (CoreRun.Get<System.DateTime>("App_Recommendations_Layer_Last_DateTime")).ToString() + "d";
                    App_Recommendations_Ago.Text = (CoreClock.getDaysDiffs(CoreRun.Get<System.DateTime>("App_Recommendations_Layer_Last_DateTime"), CoreClock.Clock_Format_UTC)).ToString();
                }
                else
                {
                    App_Recommendations.Text = "Never";
                }
                if (CorePreferences.ContainsKey("Interstitial_Last_DateTime"))
                {
                    Interstitial.Text = (CoreRun.Get<System.DateTime>("Interstitial_Last_DateTime")).ToString() + "h";
                    Interstitial_Ago.Text = (CoreClock.getHoursDiffs(CoreRun.Get<System.DateTime>("Interstitial_Last_DateTime"), CoreClock.Clock_Format_UTC)).ToString();
                }
                else
                {
                    Interstitial.Text = "Never";
                }
                if (CorePreferences.ContainsKey("Remote_Config_Last_Sync_DateTime"))
                {
                    Remote_Config.Text = (CoreRun.Get<System.DateTime>("Remote_Config_Last_Sync_DateTime")).ToString() + "h";
                    Remote_Config_Ago.Text = (CoreClock.getHoursDiffs(CoreRun.Get<System.DateTime>("Remote_Config_Last_Sync_DateTime"), CoreClock.Clock_Format_UTC)).ToString();
                }
                else
                {
                    Remote_Config.Text = "Never";
                }
                // At construction the search fields hold whatever the XAML gives them, and when
                // they are blank the full sorted list is shown.
                Cache_Search();
                BindingContext = Pagemodel_CoreHolder.Pagemodel_Debug_Instance;
            }
            catch (System.Exception exception)
            {
                CoreExceptionHandler.SentryCoreB7Exception(exception);
            }
        }
        /// <summary>
        /// One handler serves every button and picks the action by comparing sender to each named
        /// button by reference; the checks are independent ifs, so a sender that matches none does
        /// nothing.
        /// </summary>
        private void Button_Clicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                if (sender == Search_Button)
                {
                    Cache_Search();
                }
                if (sender == App_Rating_Reset)
                {
                    // Resets store DateTime.MinValue rather than removing the key, and this
                    // handler does not refresh the labels, so new values appear only when the page
                    // is constructed again.
                    CoreRun.Save<System.DateTime>("App_Rating_Layer_Last_DateTime", System.DateTime.MinValue);
                }
                if (sender == User_Reg_Reset)
                {
                    CoreRun.Save<System.DateTime>("User_Reg_Layer_Last_DateTime", System.DateTime.MinValue);
                }
                if (sender == Facebook_Reset)
                {
                    CoreRun.Save<System.DateTime>("Facebook_Layer_Last_DateTime", System.DateTime.MinValue);
                }
                if (sender == App_Recommendations_Reset)
                {
                    CoreRun.Save<System.DateTime>("App_Recommendations_Layer_Last_DateTime", System.DateTime.MinValue);
                }
                if (sender == Interstitial_Reset)
                {
                    CoreRun.Save<System.DateTime>("Interstitial_Last_DateTime", System.DateTime.MinValue);
                }
                if (sender == Remote_Config_Reset)
                {
                    CoreRun.Save<System.DateTime>("Remote_Config_Last_Sync_DateTime", System.DateTime.MinValue);
                }
            }
            catch (System.Exception exception)
            {
                CoreExceptionHandler.SentryCoreB7Exception(exception);
            }
        }
        /// <summary>
        /// Creates one viewmodelCache per entry from CoreRun.GetAll, ordered by key, recording the
        /// value's ToString text and its runtime type name, then narrows the list by the two search
        /// fields and binds the result.
        /// </summary>
        private void Cache_Search()
        {
            System.Collections.Generic.List<viewmodelCache> cache_List = new System.Collections.Generic.List<viewmodelCache>();
            foreach (System.Collections.Generic.KeyValuePair<string, object> cache in CoreRun.GetAll().OrderBy(key => key.Key))
            {
                cache_List.Add(new viewmodelCache()
                {
                    Cache_Key = cache.Key,
                    Cache_Value = cache.Value.ToString(),
                    Cache_Type = cache.Value.GetType().Name
                });
            }
            // Filters are case-insensitive substring matches applied one after another, so when
            // both fields are filled an entry must match both; a field that is null, empty or only
            // whitespace skips its filter. For example, key text "last" keeps
            // "Interstitial_Last_DateTime" and any other key containing "last" in any case.
            if (!string.IsNullOrWhiteSpace(Key_For_Search.Text))
            {
                cache_List = cache_List.Where(x => x.Cache_Key.ToLower().Contains(Key_For_Search.Text.ToLower())).ToList();
            }
            // The value filter matches the ToString text, so a DateTime value is searched in its
            // formatted form.
            if (!string.IsNullOrWhiteSpace(Value_For_Search.Text))
            {
                cache_List = cache_List.Where(x => x.Cache_Value.ToLower().Contains(Value_For_Search.Text.ToLower())).ToList();
            }
            // cache_list, with a lower-case l, is the layout element from the XAML; cache_List is
            // the local filtered list set as its item source, replacing any earlier items.
            BindableLayout.SetItemsSource(cache_list, cache_List);
        }
    }
}
