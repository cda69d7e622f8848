/*
 * Shows a debug page whose bindings read from the debug page model held by Pagemodel_CoreHolder,
 * passing any failure to CoreExceptionHandler.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using PrivaLix.pagemodel;

namespace PrivaLix.debug
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageDebug : ContentPage
    {

        public pageDebug()
        {
            InitializeComponent();

            // If reading the page model throws, the page is still built, but its binding context
            // stays unassigned.
            try
            {
                // -------------------------------------------------
                // pagemodel
                // -------------------------------------------------

                this.BindingContext = Pagemodel_CoreHolder.Pagemodel_Debug_Instance;

            }
            catch (Exception e)
            {
                //Global Exception handling!
                CoreExceptionHandler.SentryCoreB7Exception(e);
            }
        }

    }
}
