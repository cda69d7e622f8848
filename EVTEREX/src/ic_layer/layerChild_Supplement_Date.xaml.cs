/*
 * Shows a layer page for picking the month and year of a child's supplement valid-till date, and
 * stores the choice as text. The constructor builds twelve month names from App.CultureInfoDE and
 * a year list. It preselects a value from Pagemodel_Child_Instance.Child_List_Row_Data when a row
 * is set, or the current UTC month when none is. OnTapped writes the picked date back and closes
 * the layer.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Forms9Patch;

using PrivaLix;
using PrivaLix.helper;    
using PrivaLix.debug;
using static PrivaLix.CoreViewmodel;

using EVTEREX.evnetixmodel;
using EVTEREX.ic_viewmodel;
using static EVTEREX.evnetixmodel.Pagemodel_Holder;

namespace EVTEREX.ic_layer
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class layerChild_Supplement_Date : LayerPage
	{
		public layerChild_Supplement_Date ()
		{
			CoreLog.debug("layerChild_Supplement_Date open", false);
			try
			{
				
				InitializeComponent ();

				List<string> monthList = new List<string>{CoreClock.getMonthName(1,App.CultureInfoDE), 
					CoreClock.getMonthName(2,App.CultureInfoDE), 
					CoreClock.getMonthName(3,App.CultureInfoDE), 
					CoreClock.getMonthName(4,App.CultureInfoDE), 
					CoreClock.getMonthName(5,App.CultureInfoDE), 
					CoreClock.getMonthName(6,App.CultureInfoDE), 
					CoreClock.getMonthName(7,App.CultureInfoDE), 
					CoreClock.getMonthName(8,App.CultureInfoDE), 
					CoreClock.getMonthName(9,App.CultureInfoDE), 
					CoreClock.getMonthName(10,App.CultureInfoDE), 
					CoreClock.getMonthName(11,App.CultureInfoDE), 
					CoreClock.getMonthName(12,App.CultureInfoDE) 
				};
					
				List<string> yearList = new List<string>();
				// Years run in descending order from three years ahead down to 2017; in 2024 this
				// gives 2027 to 2017, eleven entries.
				for (int i = DateTime.Now.Year + 3; i >= 2017;  i--)
					yearList.Add (i.ToString());
				
				string SelectedMonth2 = CoreClock.getMonthName(1,App.CultureInfoDE);
				string SelectedYear2 = DateTime.Now.Year.ToString ();;

				if (Pagemodel_Child_Instance.Child_List_Row_Data != null) {
					// A stored year of 1970 or earlier counts as unset, so the defaults of January
					// and the current year stay selected.
					if (Pagemodel_Child_Instance.Child_List_Row_Data.Child_Supplement_Valid_Till_DateTime.Year > 1970) {
						SelectedMonth2 = CoreClock.getMonthName (Pagemodel_Child_Instance.Child_List_Row_Data.Child_Supplement_Valid_Till_DateTime.Month, App.CultureInfoDE);
						SelectedYear2 = Pagemodel_Child_Instance.Child_List_Row_Data.Child_Supplement_Valid_Till_DateTime.Year.ToString ();
					} 	
				}
				else {
					SelectedMonth2 = CoreClock.getMonthName (DateTime.UtcNow, CoreClock.Clock_Format_UTC,App.CultureInfoDE);
					SelectedYear2 = DateTime.Now.Year.ToString (); ;
				}	
					
				CoreLog.debug("layerChild_Supplement_Date SelectedMonth2 "+SelectedMonth2 +" SelectedYear2 "+SelectedYear2, false);


				this.BindingContext = new viewmodelChild_Supplement_Date () { 
					MonthList = monthList,
					SelectedMonth = SelectedMonth2,
					YearList = yearList,
					SelectedYear = SelectedYear2
				};	 
			}
			catch (Exception e)  {		
				CoreExceptionHandler.SentryException(e, true);	
			} 			
		}
		void OnTapped(Object sender, EventArgs e)
		{					
			try
			{
				// SelectedIndex is zero-based, so one is added and padded to two digits; index 2
				// with year 2025 gives "03.2025". Any other sender closes the layer without
				// saving.
				if (sender == Child_Set_Date) 
					Pagemodel_Child_Instance.Child_Supplement_Valid_Till_Entry= (Supplement_Valid_Date_Month.SelectedIndex+1).ToString("00")+"."+Supplement_Valid_Date_Year.SelectedItem?.ToString();
				CoreLayerNavigation_Instance.Close (this);
			}
			catch (Exception exception) {
				CoreExceptionHandler.SentryException(exception, true);
			}
		}

	}
}
