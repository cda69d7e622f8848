/*
 * A Xamarin.Forms view that shows one text link ad. LoadAd first looks for a cached JSON ad under
 * the "IADSTextlink" key. If that ad passes the CoreClock age check, WorkAd copies it into
 * Textlink_Model and Show renders it. Otherwise LoadNewAd subscribes to
 * AdsLoader.On_Textlink_Finish and asks AdsLoader for an ad, and the handler then runs WorkAd and
 * Show. Placement_ID must be set before LoadAd, or nothing is loaded. Each Show builds a new frame
 * and replaces Content.
 */
using PrivaLix.ads;
using PrivaLix.debug;
using PrivaLix.helper;
using Newtonsoft.Json;
using System;
using Xamarin.Forms;

namespace PrivaLix.ads
{
	public class Textview : ContentView
    {
        #region Events
		public event EventHandler On_InternalAds_Textview_Loading_Finish;
		private void MOn_InternalAds_Textview_Loading_Finish()
		{
			On_InternalAds_Textview_Loading_Finish?.Invoke(this, EventArgs.Empty);
		}
		#endregion
		public PM_Textlink Textlink_Model;
        private bool Load_Request_Running;
        #region Properties

        /// <summary>
        /// Each Textview keeps its own placement ID.
        /// </summary>
        private string placement_ID = "";
		public string Placement_ID
		{
			get { return placement_ID; }
			set 
			{
				if (placement_ID != value)
				{
					placement_ID = value;
				}
			}
		}

		/// <summary>
		/// Each Textview keeps its own listener.
		/// </summary>
		private AdsListener adListener = null;
		public AdsListener AdListener
		{
			get { return adListener; }
			set
			{
				if (adListener != value)
				{
					adListener = value;
				}
			}
		}
		/// <summary>
		/// Each Textview keeps its own. It is appended to every click URL built in WorkAd.
		/// </summary>
		private String subCode = "";
		public string SubCode
		{
			get { return subCode; }
			set
			{
				if (subCode != value)
				{
					subCode = value;
				}
			}
		}
		#endregion
		public Textview()
        {
            PrivaLix.debug.CoreLog.debug("Textview start");
        }

        /// <summary>
        /// Reloads only once a model exists and CoreClock.checkHoursDiffs, called with the UTC
        /// format and 2, returns true for its Last_DateTime. This is the same test LoadAd applies
        /// to the cached ad.
        /// </summary>
        private void CurrentPage_Appearing(object sender, EventArgs e)
        {
            PrivaLix.debug.CoreLog.debug("Textview CurrentPage_Appearing");
            if (Textlink_Model != null)
            {
                if (CoreClock.checkHoursDiffs(Textlink_Model.Last_DateTime,CoreClock.Clock_Format_UTC, 2))
                {
                    LoadNewAd();
                }
            }
        }
        /// <summary>
        /// Laden einer Werbeform
        /// </summary>
        public void LoadAd(int Ads_ID = 0)
        {
            PrivaLix.debug.CoreLog.debug("Textview LoadAd start");
            try
            {
                //wenn die ID mit gepusht wird, dann so das andere websites auch aktiv werden können
                if (Ads_ID > 0)
                {
                    // Emptying the cache makes the cache check below fail, so a positive ID always
                    // leads to a fresh LoadNewAd request that carries that ID.
                    CoreRun.Save<string>("IADSTextlink", "");
                }
				// With an empty or whitespace placement ID, the method leaves Textlink_Model and
				// Content exactly as they were.
				if (!String.IsNullOrWhiteSpace(Placement_ID))
				{
                    PrivaLix.debug.CoreLog.debug("Textview LoadAd run " + CoreRun.Get<string>("IADSTextlink", null, false));
                    //neues Model
                    Textlink_Model = new PM_Textlink();
                    if (!String.IsNullOrWhiteSpace(CoreRun.Get<string>("IADSTextlink", null, false)))
                    {
                        PrivaLix.debug.CoreLog.debug("Textview LoadAd has cache");
                        VM_Textlink Textlink_Model_result = CoreCoding.DeserializeFromJson<VM_Textlink>(CoreRun.Get<string>("IADSTextlink", null, false));
                        PrivaLix.debug.CoreLog.debugJSON("Textview LoadAd Cache", Textlink_Model_result);
                        if (CoreClock.checkHoursDiffs(Textlink_Model_result.Last_DateTime,CoreClock.Clock_Format_UTC, 2))
                        {
                            //last load ist älter als %time% dann laden
                            LoadNewAd(Ads_ID);
                        }
                        else
                        {
                            // Cache hit: the listener is told here, because no request goes
                            // through AdsLoader, which on the other path receives the listener
                            // itself.
                            WorkAd(Textlink_Model_result);
                            if (AdListener != null)
                            {
                                AdListener.OnAdLoaded();
                            }
                            Show();
                        }
                    }
                    else
                    {
                        //load new
                        LoadNewAd(Ads_ID);
                    }
                }
            }
            catch (Exception ex) { CoreExceptionHandler.SentryCoreB7Exception(ex); }
        }
        /// <summary>
        /// Starts a network load whose result arrives later through the On_Textlink_Finish event,
        /// not as a return value.
        /// </summary>
        private void LoadNewAd(int Ads_ID = 0)
        {
            PrivaLix.debug.CoreLog.debug("Textview LoadNewAd start");
            try
            {
                // An earlier handler of this instance is removed first, so one finish event
                // runs WorkAd and Show once on this instance.
                AdsLoader.On_Textlink_Finish -= AdsLoaded_PropertyChanged;
                AdsLoader.On_Textlink_Finish += AdsLoaded_PropertyChanged;
                // SubCode is passed here and appended again to the click URL in WorkAd, so it
                // travels both with the request and with the click.
                AdsLoader.Load_Textlink_Ads(Placement_ID, SubCode, AdListener, Ads_ID);
            }
            catch (Exception ex) { CoreExceptionHandler.SentryCoreB7Exception(ex); }
        }
        /// <summary>
        /// One-shot handler: it unsubscribes before doing any work, so later finish events do not
        /// reach this instance until LoadNewAd subscribes again. A null result leaves the view
        /// unchanged.
        /// </summary>
        private void AdsLoaded_PropertyChanged(object sender, VM_Textlink Ad_Return)
        {
            AdsLoader.On_Textlink_Finish -= AdsLoaded_PropertyChanged;
			if (Ad_Return != null)
			{
                //angekommene werte in das werbe controll einsammeln
                WorkAd(Ad_Return);
				// Textlink_Model wird angezeigt
				Show();
            }
        }
        /// <summary>
        /// This overload takes PropertyChangedEventArgs and only logs the property name; it never
        /// touches the model or the view.
        /// </summary>
        private async void AdsLoaded_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                PrivaLix.debug.CoreLog.debug("Textview AdsLoaded_PropertyChanged " + e.PropertyName);
            }
            catch (Exception ex) { CoreExceptionHandler.SentryException(ex); }
        }
        /// <summary>
        /// Needs Textlink_Model to be non-null, which LoadAd ensures; otherwise the exception is
        /// reported to the handler below. Example: Click_Url "x?id=5" with SubCode "abc" gives
        /// "x?id=5&amp;SubCode=abc". An empty SubCode still leaves "&amp;SubCode=" at the end.
        /// </summary>
        private void WorkAd(VM_Textlink VM_Textlink_Data)
        {
            PrivaLix.debug.CoreLog.debug("Textview WorkAd start");
            try
			{
				Textlink_Model.Hash = VM_Textlink_Data.Hash;
				Textlink_Model.Text = VM_Textlink_Data.Text;
				Textlink_Model.Click_Url = VM_Textlink_Data.Click_Url + "&SubCode=" + SubCode;
				Textlink_Model.Last_DateTime = VM_Textlink_Data.Last_DateTime;
			}
			catch (Exception ex) { CoreExceptionHandler.SentryCoreB7Exception(ex); }
        }
        /// <summary>
        /// Builds a frame holding a stack with a title label and the ad text. App resources
        /// "Ads_Frame_Element" and "Ads_Label_Element" are used as styles when present, with fixed
        /// colours and padding as the fallback.
        /// </summary>
        public void Show()
        {
            PrivaLix.debug.CoreLog.debug("Textview Show start");
            try
            {
                var templateFrame = new Frame()
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
                    HasShadow = false,
                };
                if (Application.Current.Resources.ContainsKey("Ads_Frame_Element"))
                {
                    var Style = (Style)Application.Current.Resources["Ads_Frame_Element"];
                    templateFrame.Style = Style;
                }
                else
                {
                    templateFrame.BackgroundColor = Color.White;
                    templateFrame.Padding = new Thickness(10);
                    templateFrame.CornerRadius = 0;
                    templateFrame.BorderColor = Color.Gray;
                }
                PrivaLix.debug.CoreLog.debug("Textview Show Text");
                var templateStack = new StackLayout()
                {
                    Padding = new Thickness(0, 0, 0, 0)
                };
                TapGestureRecognizer Ad_Click = new TapGestureRecognizer();
                // The handler reads Textlink_Model when the user taps, not when the view is built,
                // so a later reload changes the target URL. The launch task is discarded.
                Ad_Click.Tapped += (sender, e) => {
                    _ = Xamarin.Essentials.Launcher.OpenAsync(Textlink_Model.Click_Url);
                };
                templateStack.GestureRecognizers.Add(Ad_Click);
                var Ad_Title = new Label()
                {
                    Text = PrivaLix.helper.Translator.Instance["Advertice"],
                    TextColor = Color.Gray,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalTextAlignment = TextAlignment.End
                };
                // One line with width auto-fit, so the font sizes set below act as the starting
                // size for long texts.
                var Ad_Text = new Forms9Patch.Label()
                {
                    Text = Textlink_Model.Text,
                    VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Lines = 1,
                    AutoFit = Forms9Patch.AutoFit.Width,
                    FontAttributes = FontAttributes.Bold
                };
                if (Application.Current.Resources.ContainsKey("Ads_Label_Element"))
                {
                    var Style = (Style)Application.Current.Resources["Ads_Label_Element"];
                    Ad_Text.Style = Style;
                }
                else
                {
                    Ad_Text.TextColor = Color.Black;
                }
                // Tablets get larger fonts, 22/44 against 13/24 for other devices.
                if (Device.Idiom == TargetIdiom.Tablet)
                {
                    Ad_Title.FontSize = 22;
                    Ad_Text.FontSize = 44;
                }
                else
                {
                    Ad_Title.FontSize = 13;
                    Ad_Text.FontSize = 24;
                }
                templateStack.Children.Add(Ad_Title);
                templateStack.Children.Add(Ad_Text);
                templateFrame.Content = templateStack;
                Content = templateFrame;
            }
            catch (Exception ex) { CoreExceptionHandler.SentryCoreB7Exception(ex); }
        }
    }
}
