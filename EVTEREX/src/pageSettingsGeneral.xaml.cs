/*
 * Sets up the general settings page by loading its XAML layout, showing a back button, making
 * Language_Change open a language-change layer, and binding to the shared run instance; any
 * failure is reported rather than thrown.
 */
using System;
using
PrivaLix;
using
PrivaLix.debug;
using
PrivaLix.helper;
using
PrivaLix.layer;
using
Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace
EVTEREX.evnetix
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageSettingsGeneral : ContentPage
    {
        public pageSettingsGeneral()
        {
            PrivaLix.debug.CoreLog.debug("pageSettingsGeneral start", false);

            try
            {
                InitializeComponent();
                NavigationPage.SetHasBackButton(this, true);

                // The string parameter is ignored, and each invocation opens a new
                // layerLanguage_Change through the shared navigation instance.
                Command<string> languageChangeCommand = new Command<string>(async (string _) =>
                {
                    CoreViewmodel.CoreLayerNavigation_Instance.Open(new layerLanguage_Change());
                });
                Language_Change.Command = languageChangeCommand;

                BindingContext = CoreViewmodel.CoreRun_Instance;
            }
            catch (System.Exception ex)
            {
                // Because the exception is caught here, construction still returns a page,
                // possibly without its command or binding set.
                CoreExceptionHandler.SentryException(ex, true);
            }
        }
    }
}
