/*
 * Builds the first-start page, binds it to a shared page model and forwards the entry's completion
 * event to that model's command, timing construction.
 */
using PrivaLix.debug;
using PrivaLix.helper;
using EVTEREX.evnetixmodel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EVTEREX.evnetix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageFirst_Start : ContentPage
    {
        public pageFirst_Start()
        {
            CorePerformance.Track(nameof(pageFirst_Start), true);
            try
            {
                InitializeComponent();


                this.BindingContext = Pagemodel_Holder.Pagemodel_First_Start_Instance;
            }
            catch (Exception ex)
            {
                // Exceptions are reported and swallowed, so the page can still be shown without
                // its binding, and the closing timing call still runs.
                CoreExceptionHandler.SentryException(ex, true); /* Global Exception Report */
            }
            CorePerformance.Track(nameof(pageFirst_Start), false);
        }



        public static Entry Child_Benefit_End_Number_Entry;

        private void Child_Benefit_End_Number_Completed(object sender, EventArgs e)
        {
            // The command receives no parameter.
            Pagemodel_Holder.Pagemodel_First_Start_Instance.Child_Benefit_End_Number_Set_Command.Execute(null);
        }
    }
}
