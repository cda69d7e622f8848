/*
 * Code-behind for a XAML content view whose click handler forces a calendar list refill through
 * classSystem, then switches the shared main page model to its "Detail" list. The button enters
 * its click state before the awaited work and leaves it afterwards, on the normal path and in the
 * catch block.
 */
using System;
using Xamarin.Forms;
using EVTEREX.ic_class;
using EVTEREX.ic_db;
using EVTEREX.evnetixmodel;
using static EVTEREX.evnetixmodel.Pagemodel_Holder;
using PrivaLix.helper;
using PrivaLix.debug;
using Xamarin.Essentials;
using System.Net.NetworkInformation;


using Permissions = Xamarin.Essentials.Permissions;



using static SQLite.SQLite3;
using Xamarin.Forms.Xaml;
using PrivaLix.debug;
using Xamarin.Forms;
using EVTEREX.evnetixmodel;
using EVTEREX.ic_class;
using PrivaLix.helper;

namespace EVTEREX.evnetix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class viewTermine_Needed : ContentView
	{
		public viewTermine_Needed ()
		{
            InitializeComponent();
        }

        /// <summary>
        /// Async void, so exceptions cannot reach the caller; the try/catch keeps failures inside
        /// the handler and reports them.
        /// </summary>
        async void ButtonWithBusyIndicator_Clicked(object sender, EventArgs e)
        {
            try
            {

                ButtonWithBusyIndicator btn = sender as ButtonWithBusyIndicator;

                btn.ButtonClickStart();

                CoreLog.debug("viewTermine_Needed ButtonWithBusyIndicator_Clicked");

                await classSystem.Calendar_List_Force_Fill_Async();


                // Runs only after the awaited refill has completed.
                Pagemodel_Main_Instance.Change_List("Detail");

                CoreLog.debug("viewTermine_Needed ButtonWithBusyIndicator_Clicked end " + btn.Id.ToString());



                btn.ButtonClickEnd();


            }
            catch (Exception ex)
            {

                CoreExceptionHandler.SentryException(ex);

                (sender as ButtonWithBusyIndicator)?.ButtonClickEnd();
            

            }


        }
    }
}
