/*
 * Builds the year calendar view, binds it to a page model taken from Pagemodel_Holder, and
 * brackets construction with paired performance tracking calls.
 */
using PrivaLix.debug;
using PrivaLix.helper;
using EVTEREX.evnetixmodel;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EVTEREX.evnetix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class viewCalender_Year : ContentView
    {
        public viewCalender_Year()
        {
            CorePerformance.Track("viewCalender_Year", true);
            try
            {
                InitializeComponent();
                BindingContext = Pagemodel_Holder.Pagemodel_Calender_Year_Instance;
            }
            catch (Exception e)
            {
                // The error is reported and swallowed, so a failed XAML load leaves the view
                // unbound.
                CoreExceptionHandler.SentryException(e, true);
            }
            // The closing mark sits outside the try, so it runs after a caught failure too.
            CorePerformance.Track("viewCalender_Year", false);
        }
    }
}
