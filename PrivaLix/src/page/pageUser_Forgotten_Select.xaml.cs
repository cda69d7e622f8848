/*
 * Builds the forgotten-credentials selection page, binds it to a model taken from a holder, and
 * brackets construction with timing markers.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageUser_Forgotten_Select : ContentPage
    {
        public pageUser_Forgotten_Select()
        {
            // A true flag opens the timing span, which the false call below closes.
            debug.CorePerformance.Track("UserB7 pageUser_Forgotten_Select", true);
            // Normale Verarbeitung fortsetzen
            try
            {
                InitializeComponent();
                BindingContext = pagemodel.Pagemodel_CoreHolder.Pagemodel_User_Forgotten_Select_Instance;
            }
            catch (Exception e)
            {
                // The error is reported and swallowed, so the page is still returned, possibly
                // without a binding context.
                debug.CoreExceptionHandler.SentryCoreB7Exception(e);
            }
            // This runs after a caught exception too.
            debug.CorePerformance.Track("UserB7 pageUser_Forgotten_Select", false);
        }
    }
}
