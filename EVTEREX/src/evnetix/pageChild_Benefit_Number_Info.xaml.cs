/*
 * Builds a Xamarin.Forms page from compiled XAML, catching load errors in the constructor and
 * passing them to an exception handler instead of rethrowing.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EVTEREX.evnetix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageChild_Benefit_Number_Info : ContentPage
    {
        public pageChild_Benefit_Number_Info()
        {
            try
            {
                // If this throws, construction still finishes, but the page may lack some or all
                // of its XAML-defined content.
                InitializeComponent();
            }
            catch (Exception e)
            {
                PrivaLix.debug.CoreExceptionHandler.SentryException(e, true);
            }
        }
    }
}
