/*
 * A Xamarin.Forms view built from compiled XAML; its constructor binds it to a shared page model
 * and wraps its setup in paired performance-tracking calls.
 */
using PrivaLix.debug;
using EVTEREX.evnetixmodel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EVTEREX.evnetix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class viewCalender_Month_Detail : ContentView
    {
        public viewCalender_Month_Detail()
    	{
            CorePerformance.Track("viewCalender_Month_Detail" , true);
    		InitializeComponent();
    		// Every instance of this view binds to the same held model object.
    		BindingContext = Pagemodel_Holder.Pagemodel_Calender_Month_Detail_Instance;
            CorePerformance.Track("viewCalender_Month_Detail", false);
        }
    }
}
