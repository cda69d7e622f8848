/*
 * Decides at startup which promotional layer page or interstitial ad to show. The decision uses
 * days or hours elapsed since first start or since the last showing, all kept in app preferences.
 * Init hands the work to a background task, and Init_Real runs the interstitial check first, then
 * a two-hour gate on Last_Layer_DateTime, then the enabled layer checks in a fixed order. The
 * first one that shows something blocks all later ones through Show_Layer_Return. Layer pages open
 * on the main thread through the shared layer navigation. Interstitials go to the ad service
 * AdsSwitch selects, waiting for a loading-allowed event when needed and falling back to the other
 * service if the chosen one fails to load.
 */
using System;
using System.Threading.Tasks;
using PrivaLix.ads;
using PrivaLix.config;
using PrivaLix.debug;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PrivaLix.manager
{
	public class CoreLayer_Manager
	{
		/// <summary>
		/// Set to true by the first check that shows something, or by the two-hour gate, and read
		/// by every later step of Init_Real; nothing in this class sets it back to false, so on the
		/// same instance it stays true for later Init calls.
		/// </summary>
		bool Show_Layer_Return = false;
		/// <summary>
		/// Each Layer_*_Show flag starts false, so its check runs only after the owner of this
		/// instance turns it on.
		/// </summary>
		public bool Layer_Rating_Show = false;
		public bool Layer_User_Reg_Show = false;
		public bool Layer_Facebook_Show = false;
		public bool Layer_App_Recommendations_Show = false;
		public bool Layer_No_Ads_Show = false;
		public bool Layer_Interstitial_Show = false;


		/// <summary>
		/// Day thresholds passed to CoreClock.checkDaysDiffs: the *_First_Days value is measured
		/// from First_Start_DateTime while the layer's own Last_DateTime key is absent, the
		/// *_Reshow_After_Days value from that key once it exists.
		/// </summary>
		public int Layer_Rating_Show_First_Days = 3;
		public int Layer_Rating_Reshow_After_Days = 30;

		public int Layer_User_Reg_Show_First_Days = 5;
		public int Layer_User_Reg_Reshow_After_Days = 60;

		public int Layer_Facebook_Show_First_Days = 10;
		public int Layer_Facebook_Reshow_After_Days = 60;

		public int Layer_App_Recommendations_Show_First_Days = 30;
		public int Layer_App_Recommendations_Reshow_After_Days = 90;

		public int Layer_No_Ads_Show_First_Days = 60;
		public int Layer_No_Ads_Reshow_After_Days = 120;

		/// <summary>
		/// Hour thresholds for the interstitial, used the same way but with
		/// CoreClock.checkHoursDiffs against First_Start_DateTime and Interstitial_Last_DateTime.
		/// </summary>
		public int Layer_Interstitial_Show_First_Hours = 2;
		public int Layer_Interstitial_Reshow_After_Hours = 4;
		

		public void Init()
		{
			// While CoreScreenshot.Screenshot_Is_Running is true nothing is checked or shown; the
			// task is not awaited, so Init returns at once and the preference reads and page
			// creation in Init_Real run on a thread-pool thread.
			if (CoreScreenshot.Screenshot_Is_Running == false)
			{
				Task.Run(async () =>
				{
					await Init_Real();
				});
			}
		}

		async Task Init_Real()
		{
			// Ads default to allowed the first time; the key is only written when absent, so a
			// stored false is kept.
			if (CorePreferences.ContainsKey("Ads_Allowed_Show") == false)
			{
				CoreRun.Save<bool>("Ads_Allowed_Show", true);
			}
			// The interstitial is checked before the two-hour gate below, so that gate does not
			// hold it back; if it shows, Show_Layer_Return turns true and every layer check after
			// it is skipped.
			if (Layer_Interstitial_Show == true && CoreRun.Get<bool>("Ads_Allowed_Show") == true && Show_Layer_Return == false)
			{
				CoreLog.debug("CoreLayer_Manager Check_Layer_Interstitial start");
				Show_Layer_Return = Check_Layer_Interstitial();
				CoreLog.debug("CoreLayer_Manager Check_Layer_Interstitial end");
			}
			// The default is set five hours in the past so the gate below, which blocks at under
			// two hours, lets the first run through; e.g. at 15:00 the default becomes 10:00, 5
			// hours is not under 2, and the layers are checked.
			if (CorePreferences.ContainsKey("Last_Layer_DateTime") == false)
			{
				CoreRun.Save<DateTime>("Last_Layer_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC).AddHours(-5));
			}
			// Fewer than two hours since Last_Layer_DateTime marks the run as already shown, which
			// skips all the layer checks below.
			if (CoreClock.getHoursDiffs(CoreRun.Get<DateTime>("Last_Layer_DateTime"), CoreClock.Clock_Format_UTC) < 2)
			{
				Show_Layer_Return = true;
			}
			// Layer checks run in priority order No_Ads, Rating, User_Reg, Facebook,
			// App_Recommendations; each runs only if its flag is on and nothing was shown yet, and
			// its result becomes the new Show_Layer_Return.
			if (Layer_No_Ads_Show == true && Show_Layer_Return == false)
			{
				CoreLog.debug("CoreLayer_Manager Check_Layer_No_Ads start");
				Show_Layer_Return = Check_Layer_No_Ads();
				CoreLog.debug("CoreLayer_Manager Check_Layer_No_Ads end");
			}
			if (Layer_Rating_Show == true && Show_Layer_Return == false)
			{
				CoreLog.debug("CoreLayer_Manager Check_Layer_Rating start");
				Show_Layer_Return = Check_Layer_Rating();
				CoreLog.debug("CoreLayer_Manager Check_Layer_Rating end");
			}
			if (Layer_User_Reg_Show == true && Show_Layer_Return == false)
			{
				CoreLog.debug("CoreLayer_Manager Check_Layer_User_Reg start");
				Show_Layer_Return = Check_Layer_User_Reg();
				CoreLog.debug("CoreLayer_Manager Check_Layer_User_Reg end");
			}
			if (Layer_Facebook_Show == true && Show_Layer_Return == false)
			{
				CoreLog.debug("CoreLayer_Manager Check_Layer_Facebook start");
				Show_Layer_Return = Check_Layer_Facebook();
				CoreLog.debug("CoreLayer_Manager Check_Layer_Facebook end");
			}
			if (Layer_App_Recommendations_Show == true && Show_Layer_Return == false)
			{
				CoreLog.debug("CoreLayer_Manager Check_Layer_App_Recommendations start");
				Show_Layer_Return = Check_Layer_App_Recommendations();
				CoreLog.debug("CoreLayer_Manager Check_Layer_App_Recommendations end");
			}

		}

		/// <summary>
		/// Returns true and opens the rating layer when it is not hidden forever and enough days
		/// have passed; any value stored under App_Rating_Layer_Hide_Forever hides it, since only
		/// the key's presence is checked.
		/// </summary>
		public bool Check_Layer_Rating()
		{
			bool return_bool = false;
			CoreLog.debug("CoreLayer_Manager Check_Layer_Rating 1");
			if (CorePreferences.ContainsKey("App_Rating_Layer_Hide_Forever") == false)
			{
				if (CorePreferences.ContainsKey("App_Rating_Layer_Last_DateTime") == true)
				{
					if (CoreClock.checkDaysDiffs(CoreRun.Get<DateTime>("App_Rating_Layer_Last_DateTime"), CoreClock.Clock_Format_UTC, Layer_Rating_Reshow_After_Days))
					{
						return_bool = true;
					}
				}
				else
				{
					// With no earlier showing recorded the count starts at First_Start_DateTime;
					// with the defaults that is 3 days here, and 30 days from
					// App_Rating_Layer_Last_DateTime once that key exists.
					if (CoreClock.checkDaysDiffs(CoreRun.Get<DateTime>("First_Start_DateTime"), CoreClock.Clock_Format_UTC, Layer_Rating_Show_First_Days))
					{
						return_bool = true;
					}
				}
			}
			// Opening the page and sending the stats call happen inside the check, so a true
			// result means the layer was already requested.
			if (return_bool == true)
			{
				Show_Layer("App_Rating");
				CoreRun.Call_Stats("New_Layer_App_Rating");
			}
			return return_bool;
		}

		/// <summary>
		/// Same rule as the rating check with the User_Reg keys and 5/60 days, but only when the
		/// stored User_ID is 0; otherwise it returns false without reading any other key.
		/// </summary>
		public bool Check_Layer_User_Reg()
		{
			bool return_bool = false;

			if (CoreRun.Get<int>("User_ID") == 0)
			{
				if (CorePreferences.ContainsKey("User_Reg_Layer_Hide_Forever") == false)
				{
					if (CorePreferences.ContainsKey("User_Reg_Layer_Last_DateTime") == true)
					{
						if (CoreClock.checkDaysDiffs(CoreRun.Get<DateTime>("User_Reg_Layer_Last_DateTime"), CoreClock.Clock_Format_UTC, Layer_User_Reg_Reshow_After_Days))
						{
							return_bool = true;
						}
					}
					else
					{
						if (CoreClock.checkDaysDiffs(CoreRun.Get<DateTime>("First_Start_DateTime"), CoreClock.Clock_Format_UTC, Layer_User_Reg_Show_First_Days))
						{
							return_bool = true;
						}
					}
				}
				if (return_bool == true)
				{
					Show_Layer("User_Reg");
					CoreRun.Call_Stats("New_Layer_User_Reg");
				}
			}
			return return_bool;
		}

		/// <summary>
		/// Same rule as the rating check with the Facebook keys and 10/60 days.
		/// </summary>
		public bool Check_Layer_Facebook()
		{
			bool return_bool = false;

			if (CorePreferences.ContainsKey("Facebook_Layer_Hide_Forever") == false)
			{
				if (CorePreferences.ContainsKey("Facebook_Layer_Last_DateTime") == true)
				{
					if (CoreClock.checkDaysDiffs(CoreRun.Get<DateTime>("Facebook_Layer_Last_DateTime"), CoreClock.Clock_Format_UTC, Layer_Facebook_Reshow_After_Days))
					{
						return_bool = true;
					}
				}
				else
				{
					if (CoreClock.checkDaysDiffs(CoreRun.Get<DateTime>("First_Start_DateTime"), CoreClock.Clock_Format_UTC, Layer_Facebook_Show_First_Days))
					{
						return_bool = true;
					}
				}
			}
			if (return_bool == true)
			{
				Show_Layer("Facebook");
				CoreRun.Call_Stats("New_Layer_Facebook");
			}
			return return_bool;
		}

		/// <summary>
		/// Same rule as the rating check with the App_Recommendations keys and 30/90 days.
		/// </summary>
		public bool Check_Layer_App_Recommendations()
		{
			bool return_bool = false;

			if (CorePreferences.ContainsKey("App_Recommendations_Layer_Hide_Forever") == false)
			{
				if (CorePreferences.ContainsKey("App_Recommendations_Layer_Last_DateTime") == true)
				{
					if (CoreClock.checkDaysDiffs(CoreRun.Get<DateTime>("App_Recommendations_Layer_Last_DateTime"), CoreClock.Clock_Format_UTC, Layer_App_Recommendations_Reshow_After_Days))
					{
						return_bool = true;
					}
				}
				else
				{
					if (CoreClock.checkDaysDiffs(CoreRun.Get<DateTime>("First_Start_DateTime"), CoreClock.Clock_Format_UTC, Layer_App_Recommendations_Show_First_Days))
					{
						return_bool = true;
					}
				}
			}
			if (return_bool == true)
			{
				Show_Layer("App_Recommendations");
				CoreRun.Call_Stats("New_Layer_App_Recommendations");
			}
			return return_bool;
		}

		/// <summary>
		/// Same rule as the rating check with the No_Ads keys and 60/120 days; it runs first among
		/// the layer checks in Init_Real.
		/// </summary>
		public bool Check_Layer_No_Ads()
		{
			bool return_bool = false;

			if (CorePreferences.ContainsKey("No_Ads_Layer_Hide_Forever") == false)
			{
				if (CorePreferences.ContainsKey("No_Ads_Layer_Last_DateTime") == true)
				{
					if (CoreClock.checkDaysDiffs(CoreRun.Get<DateTime>("No_Ads_Layer_Last_DateTime"), CoreClock.Clock_Format_UTC, Layer_No_Ads_Reshow_After_Days))
					{
						return_bool = true;
					}
				}
				else
				{
					if (CoreClock.checkDaysDiffs(CoreRun.Get<DateTime>("First_Start_DateTime"), CoreClock.Clock_Format_UTC, Layer_No_Ads_Show_First_Days))
					{
						return_bool = true;
					}
				}
			}
			if (return_bool == true)
			{
				Show_Layer("No_Ads");
				CoreRun.Call_Stats("New_Layer_No_Ads");
			}
			return return_bool;
		}

		/// <summary>
		/// Hour-based variant for the interstitial: without a First_Start_DateTime key it always
		/// returns false, otherwise it measures from Interstitial_Last_DateTime against 4 hours, or
		/// from First_Start_DateTime against 2 hours if that key is absent.
		/// </summary>
		public bool Check_Layer_Interstitial()
		{
			bool return_bool = false;
			if (CorePreferences.ContainsKey("First_Start_DateTime") == true)
			{
				if (CorePreferences.ContainsKey("Interstitial_Last_DateTime") == true)
				{
					CoreLog.debug("CoreLayer_Manager Interstitial_Last_DateTime hour ago " + CoreClock.getHoursDiffs(CoreRun.Get<DateTime>("Interstitial_Last_DateTime"), CoreClock.Clock_Format_UTC).ToString() + " " + CoreRun.Get<DateTime>("Interstitial_Last_DateTime").ToString());

					if (CoreClock.checkHoursDiffs(CoreRun.Get<DateTime>("Interstitial_Last_DateTime"), CoreClock.Clock_Format_UTC, Layer_Interstitial_Reshow_After_Hours))
					{
						return_bool = true;
					}
				}
				else
				{
					CoreLog.debug("CoreLayer_Manager First_Start_DateTime hour ago " + CoreClock.getHoursDiffs(CoreRun.Get<DateTime>("First_Start_DateTime"), CoreClock.Clock_Format_UTC).ToString() + " " + CoreRun.Get<DateTime>("First_Start_DateTime").ToString());

					if (CoreClock.checkHoursDiffs(CoreRun.Get<DateTime>("First_Start_DateTime"), CoreClock.Clock_Format_UTC, Layer_Interstitial_Show_First_Hours))
					{
						return_bool = true;
					}
				}
			}
			if (return_bool == true)
			{
				CoreLog.debug("CoreLayer_Manager Check_Layer_Interstitial show");

				// The time is saved before the ad is requested, so the next 4-hour window starts
				// at this attempt whether or not an ad is actually shown.
				CoreRun.Save<DateTime>("Interstitial_Last_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC));

				Interstitial_Check();
			}
			return return_bool;
		}

		/// <summary>
		/// Opens all six layer pages one after another with no time, flag or hide-forever checks,
		/// and sends no stats calls.
		/// </summary>
		public static void Show_All_Layer_Now()
		{
			Show_Layer("App_Rating");
			Show_Layer("User_Reg");
			Show_Layer("Facebook");
			Show_Layer("App_Recommendations");
			Show_Layer("Need_To_User_Reg");
			Show_Layer("No_Ads");
		}

		public static void Show_Need_To_User_Reg()
		{
			Show_Layer("Need_To_User_Reg");
		}

		/// <summary>
		/// Maps a layer name to a new page instance; an unknown name leaves page null and only the
		/// first debug line is written.
		/// </summary>
		static void Show_Layer(string Layer_Name)
		{
			CoreLog.debug("CoreLayer_Manager Show_Layer " + Layer_Name);

			PrivaLix.helper.LayerPage page = null;
			if (Layer_Name == "App_Rating")
			{
				page = new PrivaLix.layer.layerApp_Rating();
			}
			else if (Layer_Name == "User_Reg")
			{
				page = new PrivaLix.layer.layerUser_Reg();
			}
			else if (Layer_Name == "Facebook")
			{
				page = new PrivaLix.layer.layerFacebook();
			}
			else if (Layer_Name == "App_Recommendations")
			{
				page = new PrivaLix.layer.layerApp_Recommendations();
			}
			else if (Layer_Name == "Need_To_User_Reg")
			{
				page = new PrivaLix.layer.layerNeed_To_User_Reg();
			}
			else if (Layer_Name == "No_Ads")
			{
				page = new PrivaLix.layer.layerNo_Ads();
			}
			if (page != null)
			{
				CoreLog.debug("CoreLayer_Manager Show_Layer show page with type " + page.GetType());
				// Checks can run on the thread-pool task from Init, so opening through the
				// navigation is posted to the main thread; Show_Layer returns before the page is
				// actually opened.
				MainThread.BeginInvokeOnMainThread(async () =>
				{
					CoreViewmodel.CoreLayerNavigation_Instance.Open(page);
				});
				CoreLog.debug("CoreLayer_Manager Show_Layer showed");
			}
		}

		public static async Task<bool> Launch_Facebook()
		{
			CoreLog.debug("open page facebook start fb://page/" + CoreConfig.Facebook_ID);
			if (await Launcher.CanOpenAsync("fb://page/" + CoreConfig.Facebook_ID))
			{
				CoreLog.debug("open page facebook page work fb://page/" + CoreConfig.Facebook_ID);
				await Launcher.OpenAsync("fb://page/" + CoreConfig.Facebook_ID);
				return true;
			}
			if (await Launcher.CanOpenAsync(CoreConfig.Facebook_Page_Url))
			{
				CoreLog.debug("open page facebook page url work " + CoreConfig.Facebook_Page_Url);
				await Launcher.OpenAsync(CoreConfig.Facebook_Page_Url);
				return true;
			}
			// Reached when neither target can be opened; the result is still true, so every call
			// that completes reports true.
			return true;
		}

		/// <summary>
		/// iOS gets the App Store name, every other platform the Play Store name; get_app_store_url
		/// below picks URLs from CoreMaster the same way.
		/// </summary>
		public static string get_app_store_name()
		{
			var return_value = CoreConfig.Play_Store_Name;
			if (DeviceInfo.Platform == DevicePlatform.iOS)
			{
				return_value = CoreConfig.APP_Store_Name;
			}
			return return_value;
		}

		public static string get_app_store_url()
		{
			var return_value = CoreMaster.Play_Store_Url();
			if (DeviceInfo.Platform == DevicePlatform.iOS)
			{
				return_value = CoreMaster.APP_Store_Url();
			}
			return return_value;
		}

		/// <summary>
		/// Service chosen by the latest Interstitial_Check, shared by all the static ad methods;
		/// e.g. if Admob was chosen and fails, InternalAds is shown, and if InternalAds then fails,
		/// its handler sees Admob still stored and does nothing.
		/// </summary>
		static string Last_Load_With_Prio = "";

		/// <summary>
		/// Shows an interstitial right away, without the hour rule and without updating
		/// Interstitial_Last_DateTime.
		/// </summary>
		public static void Show_Interstitial_Layer_Now()
		{
			Interstitial_Check();
		}

		static void Interstitial_Check()
		{
			CoreLog.debug("CoreLayer_Manager Interstitial_Check");

			// If the selected service is neither Admob nor InternalAds, nothing is shown.
			Last_Load_With_Prio = AdsSwitch.Load_With_Prio_Select(AdsSwitch.Type_Interstitial);

			if (Last_Load_With_Prio == AdsSwitch.Service_Admob)
			{
				Interstitial_Admob_Show();
			}
			if (Last_Load_With_Prio == AdsSwitch.Service_InternalAds)
			{
				Interstitial_InternalAds_Show();
			}
		}

		/// <summary>
		/// Displays an Admob interstitial when loading is allowed; otherwise subscribes
		/// On_Admob_Check_PropertyChanged to On_Admob_Loading_Allowed so the display is retried
		/// when that event fires.
		/// </summary>
		static void Interstitial_Admob_Show()
		{
			if (CrossCoreAds.Admob_Loading_Allowed == true)
			{
				// Removing the wait handler first clears a pending retry once display goes ahead;
				// removal works with a new delegate because delegates to the same static method
				// compare equal.
				CrossCoreAds.Admob.On_Admob_Loading_Allowed -= new EventHandler(On_Admob_Check_PropertyChanged);

				CoreLog.debug("CoreLayer_Manager Interstitial_Admob_Show Admob_Loading_Allowed is true");
				// Subscribed on every display; any earlier subscription is removed first, so one
				// failure triggers at most one fallback.
				CrossCoreAds.Admob.OnInterstitialAdFailedToLoad -= new EventHandler<AdsEventArgs>(On_Admob_InterstitialAdFailedToLoad_PropertyChanged);
				CrossCoreAds.Admob.OnInterstitialAdFailedToLoad += new EventHandler<AdsEventArgs>(On_Admob_InterstitialAdFailedToLoad_PropertyChanged);

				MainThread.BeginInvokeOnMainThread(() =>
				{
					// DisplayInterstitial is called on the main thread, since this method may run
					// on the thread-pool task from Init.
					CrossCoreAds.Admob.DisplayInterstitial();
				});
			}
			else
			{
				CrossCoreAds.Admob.On_Admob_Loading_Allowed -= new EventHandler(On_Admob_Check_PropertyChanged);
				// Removing before adding keeps at most one subscription, however often this branch
				// runs while loading stays disallowed.
				CrossCoreAds.Admob.On_Admob_Loading_Allowed += new EventHandler(On_Admob_Check_PropertyChanged);
				CoreLog.debug("CoreLayer_Manager Interstitial_Admob_Show Admob_Loading_Allowed is false");
			}
		}

		/// <summary>
		/// Re-enters Interstitial_Admob_Show; if loading is still not allowed, the handler simply
		/// stays subscribed.
		/// </summary>
		static void On_Admob_Check_PropertyChanged(object sender, EventArgs e)
		{
			CoreLog.debug("CoreLayer_Manager On_Admob_Check_PropertyChanged");
			Interstitial_Admob_Show();
		}

		/// <summary>
		/// The handler remains subscribed after the display, so any later Admob load failure lands
		/// here too; it falls back to InternalAds only while Admob is the stored choice and
		/// InternalAds is in Interstitial_Service_Allowed.
		/// </summary>
		static void On_Admob_InterstitialAdFailedToLoad_PropertyChanged(object sender, AdsEventArgs e)
		{
			CoreLog.debug("CoreLayer_Manager On_Admob_InterstitialAdFailedToLoad_PropertyChanged");
			if (Last_Load_With_Prio == AdsSwitch.Service_Admob)
			{
				if (AdsSwitch.Interstitial_Service_Allowed.Contains(AdsSwitch.Service_InternalAds))
				{
					Interstitial_InternalAds_Show();
				}
			}
		}

		/// <summary>
		/// Mirror of Interstitial_Admob_Show for InternalAds, with its own loading-allowed wait and
		/// failure handler.
		/// </summary>
		static void Interstitial_InternalAds_Show()
		{

			if (CrossCoreAds.InternalAds_Loading_Allowed == true)
			{
				CrossCoreAds.InternalAds.On_InternalAds_Loading_Allowed -= new EventHandler(On_InternalAds_Check_PropertyChanged);

				CoreLog.debug("CoreLayer_Manager Interstitial_InternalAds_Show On_InternalAds_Loading_Allowed is true");
				CrossCoreAds.InternalAds.OnInterstitialAdFailedToLoad -= new EventHandler<AdsEventArgs>(On_InternalAds_InterstitialAdFailedToLoad_PropertyChanged);
				CrossCoreAds.InternalAds.OnInterstitialAdFailedToLoad += new EventHandler<AdsEventArgs>(On_InternalAds_InterstitialAdFailedToLoad_PropertyChanged);

				MainThread.BeginInvokeOnMainThread(() =>
				{
					CrossCoreAds.InternalAds.DisplayInterstitial(0);
				});
			}
			else
			{
				CrossCoreAds.InternalAds.On_InternalAds_Loading_Allowed -= new EventHandler(On_InternalAds_Check_PropertyChanged);
				CrossCoreAds.InternalAds.On_InternalAds_Loading_Allowed += new EventHandler(On_InternalAds_Check_PropertyChanged);
				CoreLog.debug("CoreLayer_Manager Interstitial_InternalAds_Show On_InternalAds_Loading_Allowed is false");
			}
		}

		static void On_InternalAds_Check_PropertyChanged(object sender, EventArgs e)
		{
			CoreLog.debug("CoreLayer_Manager On_InternalAds_Check_PropertyChanged");
			Interstitial_InternalAds_Show();
		}

		/// <summary>
		/// Falls back to Admob only when InternalAds was the chosen service and Admob is allowed
		/// for interstitials.
		/// </summary>
		static void On_InternalAds_InterstitialAdFailedToLoad_PropertyChanged(object sender, AdsEventArgs e)
		{
			CoreLog.debug("CoreLayer_Manager On_InternalAds_InterstitialAdFailedToLoad_PropertyChanged");
			if (Last_Load_With_Prio == AdsSwitch.Service_InternalAds)
			{
				if (AdsSwitch.Interstitial_Service_Allowed.Contains(AdsSwitch.Service_Admob))
				{
					Interstitial_Admob_Show();
				}
			}
		}
	}
}
