/*
 * Shows recommended apps and opens the tapped one's store page, skipping any entry whose App Store
 * or Play Store name equals this app's configured one. Entries come from the shared
 * CoreRun.App_Recommendation_List. When that is null, the page posts to the API, stores the
 * returned list there and redraws.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PrivaLix.config;
using PrivaLix.debug;
using PrivaLix.helper;
using PrivaLix.viewmodel;
using Newtonsoft.Json.Linq;
using Sentry;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.page
{
	[XamlCompilation(XamlCompilationOptions.Compile)]

	public partial class pageApp_Recommendations : ContentPage
	{
		/// <summary>
		/// Static, so every page instance shares it, but Redraw_List replaces it on each call.
		/// </summary>
		private static ObservableCollection<viewmodelApp_Recommendation_List> app_Recommendation_For_Listview = new ObservableCollection<viewmodelApp_Recommendation_List>();

		internal static ObservableCollection<viewmodelApp_Recommendation_List> App_Recommendation_For_Listview { get => app_Recommendation_For_Listview; set => app_Recommendation_For_Listview = value; }

		public pageApp_Recommendations()
		{


			try
			{



				InitializeComponent();

				CoreLog.debug("pageApp_Recommendations start");
				CoreRun.Call_Stats("New_App_Recommendation_Page");

				Redraw_List();


			}
			catch (Exception ex)
			{
				CoreExceptionHandler.SentryCoreB7Exception(ex);
			}

		}

		void Redraw_List()
		{
			App_Recommendation_For_Listview = new ObservableCollection<viewmodelApp_Recommendation_List>();

			if (CoreRun.App_Recommendation_List != null)
			{
				foreach (viewmodelApp_Recommendation_List value in CoreRun.App_Recommendation_List)
				{
					// An entry is kept only if both names differ, so matching just one store name
					// still drops it.
					if(CoreConfig.APP_Store_Name != value.APP_Store_Name && CoreConfig.Play_Store_Name != value.Play_Store_Name)
                    {
						App_Recommendation_For_Listview.Add(value);
					}
				}
			}
			else
			{
				// When the API reply holds the list, Check_Refresh_Needed redraws again; the list
				// is then non-null, so this branch is not reached a second time. Without that key
				// the list stays empty.
				Check_Refresh_Needed();
			}

			saved_properties_list.ItemsSource = App_Recommendation_For_Listview;

		}

		void Check_Refresh_Needed()
		{
			try
			{

				var DataCond = new Dictionary<string, string>

				{
					{"page", "app_recommendation"},
				};

				Dictionary<string, object> DBReturn = CoreAPP_API.PostJSONObjectToURL(CoreConfig.API_URL, DataCond);

				if (DBReturn.ContainsKey("Recommendation_List"))
				{
					CoreLog.debug("pageApp_Recommendations Sync_User_Data sync contains Child_List_From_DB_Return");
					// A value that is not a JArray makes the cast throw; the catch below reports
					// it and leaves the list unchanged.
					CoreRun.App_Recommendation_List = ((JArray)DBReturn["Recommendation_List"]).ToObject<List<viewmodelApp_Recommendation_List>>();
					Redraw_List();

				}
			}
			catch (Exception ex)
			{
				CoreExceptionHandler.SentryCoreB7Exception(ex);
			}
		}
		async void OnAppSelected(object sender, SelectedItemChangedEventArgs args)
		{

			CoreRun.Call_Stats("New_App_Recommendation_Page_Click");

			// Ignores null or unexpected selections, such as the one raised when the selection is
			// cleared below.
			if (!(args.SelectedItem is viewmodelApp_Recommendation_List item))
			{
				return;
			}

			string URL = string.Empty;

			if (Device.RuntimePlatform == "iOS")
			{
				URL = "itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=" + item.APP_Store_Name + "&amp;onlyLatestVersion=true&amp;pageNumber=0&amp;sortOrdering=1&amp;type=Purple+Software";
			}
			else if (Device.RuntimePlatform == "Android")
			{
				URL = "https://play.google.com/store/apps/details?id=" + item.Play_Store_Name;
			}

			if (string.IsNullOrWhiteSpace(URL))
			{
				return;
			}

			await Launcher.OpenAsync(URL);

			// Clearing the selection lets the same app be tapped again.
			saved_properties_list.SelectedItem = null;

		}

		
	}







}
