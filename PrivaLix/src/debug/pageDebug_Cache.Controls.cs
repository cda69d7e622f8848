// The parts of pageDebug_Cache that pageDebug_Cache.Layout.cs uses and no file declares: its
// controls and the cache list's row template.
using Xamarin.Forms;

namespace PrivaLix.debug
{
    public partial class pageDebug_Cache : ContentPage
    {
        // The controls InitializeComponent (pageDebug_Cache.Layout.cs) builds and the page fills.
        Entry MDID, Topic, Lang, First_Start;
        Label Assamblies;
        Entry App_Rating, App_Rating_Ago, User_Reg, User_Reg_Ago, Facebook, Facebook_Ago;
        Entry App_Recommendations, App_Recommendations_Ago, Interstitial, Interstitial_Ago, Remote_Config, Remote_Config_Ago;
        Button App_Rating_Reset, User_Reg_Reset, Facebook_Reset, App_Recommendations_Reset, Interstitial_Reset, Remote_Config_Reset;
        Entry Key_For_Search, Value_For_Search;
        Button Search_Button;
        StackLayout cache_list;

        /// <summary>
        /// The cache list's row template: the page's CreateCacheItemTemplate, one row per call.
        /// </summary>
        private class CacheItemTemplate
        {
            public pageDebug_Cache root;

            public object LoadDataTemplate()
            {
                return root.CreateCacheItemTemplate().CreateContent();
            }
        }
    }
}
