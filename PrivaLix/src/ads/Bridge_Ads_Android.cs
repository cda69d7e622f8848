/*
 * Shows banner and interstitial ads in Xamarin.Forms views, using data that AdsLoader delivers and
 * a banner cache kept in CoreRun storage. Adview.LoadAd either rebuilds a banner from the cached
 * JSON under "IADSBanner" or asks AdsLoader for a new one through the static On_Banner_Finish
 * event. Either way, WorkAd copies the VM_Banner into a PM_Banner, fetching the picture and
 * storing it as Base64 under "banner.png", and Show builds the frame that matches the banner's
 * Type. InterstitialAd uses the same subscribe, load and one-shot handler sequence, and its Show
 * opens a page chosen by Type. PM_Banner keeps most of its values in static fields, so every
 * instance shares them.
 */
using System;
using System.ComponentModel;
using Android.App;
using Android.OS;
using PrivaLix.ads;
using PrivaLix.config;
using PrivaLix.debug;
using PrivaLix.service;
using Xamarin.Forms;

namespace PrivaLix.ads
{
    /// <summary>
    /// A content view that draws one banner. LoadAd must run before Show, because LoadAd creates
    /// Banner_Model and Show reads it. If Show runs on a null model, the exception ends in its
    /// catch and Content stays unchanged.
    /// </summary>
    public class Adview : ContentView
    {
        /// <summary>
        /// Each Adview keeps its own placement ID.
        /// </summary>
        private String placement_ID = "";
        /// <summary>
        /// If this is blank, LoadAd returns without requesting or showing anything.
        /// </summary>
        public String Placement_ID
        {
            get
            {
                return placement_ID;
            }
            set
            {
                if (placement_ID != value)
                {
                    placement_ID = value;
                }
            }
        }

        /// <summary>
        /// This field is static, so every Adview shares one height, and the last constructor call
        /// or assignment wins. Show uses it only to size the picture in a text banner.
        /// </summary>
        private static Int32 height_Requested = 0;
        public Int32 Height_Requested
        {
            get
            {
                return height_Requested;
            }
            set
            {
                if (height_Requested != value)
                {
                    height_Requested = value;
                
                }
            }
        }

        /// <summary>
        /// Handed to AdsLoader with each new load. LoadAd calls its OnAdLoaded directly only when
        /// the banner comes from the cache. It may stay null.
        /// </summary>
        private AdsListener adListener = null;
        public AdsListener AdListener
        {
            get
            {
                return adListener;
            }
            set
            {
                if (adListener != value)
                {
                    adListener = value;
                }
            }
        }

        /// <summary>
        /// WorkAd appends it to the click URL, and it is also passed to AdsLoader. An empty value
        /// still appends the parameter name, giving "&amp;SubCode=".
        /// </summary>
        private String subCode = "";
        public String SubCode
        {
            get
            {
                return subCode;
            }
            set
            {
                if (subCode != value)
                {
                    subCode = value;
                }
            }
        }


        /// <summary>
        /// Each LoadAd with a placement ID creates a new one, WorkAd fills it and Show renders it.
        /// Most PM_Banner values are static, so any value WorkAd skips keeps what an earlier banner
        /// set.
        /// </summary>
        public PM_Banner Banner_Model;

        /// <summary>
        /// Only stores the requested height in the shared static field. The view stays empty until
        /// LoadAd and Show run.
        /// </summary>
        public Adview(Int32 Height_Requested_In)
        {
            CoreLog.debug("Adview start", false);
            Height_Requested = Height_Requested_In;
        }

        /// <summary>
        /// Asks AdsLoader for a new banner when one already exists and CoreClock.checkHoursDiffs
        /// returns true for its Last_DateTime with a limit of 2 in the UTC clock format. With no
        /// banner it does nothing.
        /// </summary>
        private void CurrentPage_Appearing(object sender, EventArgs e)
        {
            CoreLog.debug("Adview CurrentPage_Appearing", false);
            if (Banner_Model != null)
            {
                if (CoreClock.checkHoursDiffs(Banner_Model.Last_DateTime, CoreClock.Clock_Format_UTC, 2))
                {
                    LoadNewAd();
                }
            }
        }

        public bool IsLoaded { get; set; }
        /// <summary>
        /// Chooses between the cache and a fresh request. With a usable cached banner, IsLoaded and
        /// OnAdLoaded are set here. On the network path this class sets neither and the listener is
        /// only handed to AdsLoader.
        /// </summary>
        public void LoadAd(Int32 Ads_ID = 0)
        {
            CoreLog.debug("Adview LoadAd start", false);
            try
            {
                // An Ads_ID above zero blanks both cache entries, so the cache test below fails
                // and a new ad is requested with a freshly downloaded picture.
                if(Ads_ID > 0)
                {
                    CoreRun.Save<String>("IADSBanner", "");
                    CoreRun.Save<String>("banner.png", "");
                }
                if (!String.IsNullOrWhiteSpace(Placement_ID))
                {
                    CoreLog.debug("Adview LoadAd run " + CoreRun.Get<String>("IADSBanner"), false);
                    // A new model is made before either path, so WorkAd always has one to fill.
                    this.Banner_Model = new PM_Banner();
                    if (!String.IsNullOrWhiteSpace(CoreRun.Get<String>("IADSBanner")))
                    {
                        CoreLog.debug("Adview LoadAd has cache", false);
                        // If the cached JSON yields null, reading Last_DateTime throws and the
                        // catch below logs it without loading anything.
                        VM_Banner Model_Cache = CoreCoding.DeserializeFromJson<VM_Banner>(CoreRun.Get<String>("IADSBanner"));
                        CoreLog.debugJSON("Adview LoadAd Cache", Model_Cache, false);
                        // When the check returns true the cached banner is treated as stale and a
                        // new one is requested. Otherwise the cached banner is shown at once,
                        // reusing any stored picture.
                        if (CoreClock.checkHoursDiffs(Model_Cache.Last_DateTime, CoreClock.Clock_Format_UTC, 2))
                        {
                            LoadNewAd(Ads_ID);
                        }
                        else
                        {
                            WorkAd(Model_Cache);
                            IsLoaded = true;
                            if (AdListener != null) { AdListener.OnAdLoaded(); }
                            Show();
                        }
                    }
                    else
                    {
                        LoadNewAd(Ads_ID);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only reported; the view keeps its previous content and IsLoaded its
                // previous value.
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
        }


        /// <summary>
        /// Requests a banner from AdsLoader. The result arrives later through the static
        /// On_Banner_Finish event and is handled by AdsLoaded_PropertyChanged.
        /// </summary>
        private void LoadNewAd(Int32 Ads_ID = 0)
        {
            CoreLog.debug("Adview LoadNewAd start", false);
            try
            {
                // An earlier handler of this instance is removed first, so one finish event
                // runs WorkAd and Show once on this instance.
                AdsLoader.On_Banner_Finish -= AdsLoaded_PropertyChanged;
                AdsLoader.On_Banner_Finish += AdsLoaded_PropertyChanged;
                // The listener travels to AdsLoader with the placement, sub-code and ID; this
                // class does not call it on this path.
                AdsLoader.Load_Banner_Ads(this.Placement_ID, SubCode, AdListener, Ads_ID);
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
        }

        /// <summary>
        /// Runs once per request, because it unsubscribes before doing anything else. The event is
        /// static, so every Adview subscribed at that moment gets the same result. A null result
        /// leaves the view as it was.
        /// </summary>
        private void AdsLoaded_PropertyChanged(object sender, VM_Banner Ad_Return)
        {
            AdsLoader.On_Banner_Finish -= AdsLoaded_PropertyChanged;
            if(Ad_Return != null)
            {
                // Blanking the stored picture makes WorkAd download this banner's image instead of
                // reusing an earlier one.
                CoreRun.Save<String>("banner.png", "");
                WorkAd(Ad_Return);
                Show();
            }
        }

        /// <summary>
        /// Copies a VM_Banner into Banner_Model. Colours given as blank strings are skipped, so the
        /// shared value from an earlier banner stays. An exception in any step is logged, and the
        /// fields after it stay as they were.
        /// </summary>
        private void WorkAd(VM_Banner VM_Banner_Data)
        {
            CoreLog.debug("Adview WorkAd start", false);
            try
            {
                this.Banner_Model.Hash = VM_Banner_Data.Hash;
                this.Banner_Model.Type = VM_Banner_Data.Type;
                this.Banner_Model.Image_Url_Raw = VM_Banner_Data.Image_Url;
                if (!String.IsNullOrWhiteSpace(VM_Banner_Data.Image_Url))
                {
                    // The image is downloaded only when no cached picture exists. A newly loaded
                    // banner, or LoadAd with Ads_ID above zero, clears the cached picture first.
                    if (String.IsNullOrWhiteSpace(CoreRun.Get<String>("banner.png")))
                    {
                        // Result blocks this thread until the download finishes. A URL without
                        // https makes DownloadImage throw before any request is sent. Either
                        // failure skips the rest of WorkAd through the catch.
                        SaveToDisk(DownloadImage(VM_Banner_Data.Image_Url).Result);
                    }
                    // The picture is always read back from storage, so the cached and fresh paths
                    // build the image from the same Base64 entry.
                    this.Banner_Model.Image_Url = GetFromDisk();
                }
                else
                {
                    // With no image URL the shared image is cleared, which also makes
                    // Image_Url_Visible false.
                    this.Banner_Model.Image_Url = null;
                }
                if (!String.IsNullOrWhiteSpace(VM_Banner_Data.Full_BackgroundColor))
                {
                    this.Banner_Model.Full_BackgroundColor = Color.FromHex(VM_Banner_Data.Full_BackgroundColor);
                }
                if (!String.IsNullOrWhiteSpace(VM_Banner_Data.Full_BorderColor))
                {
                    this.Banner_Model.Full_BorderColor = Color.FromHex(VM_Banner_Data.Full_BorderColor);
                }
                this.Banner_Model.Text = VM_Banner_Data.Text;
                if (!String.IsNullOrWhiteSpace(VM_Banner_Data.TextColor))
                {
                    this.Banner_Model.TextColor = Color.FromHex(VM_Banner_Data.TextColor);
                }
                if (!String.IsNullOrWhiteSpace(VM_Banner_Data.ButtonColor))
                {
                    this.Banner_Model.ButtonColor = Color.FromHex(VM_Banner_Data.ButtonColor);
                }
                this.Banner_Model.Button_Text = VM_Banner_Data.Button_Text;
                if (!String.IsNullOrWhiteSpace(VM_Banner_Data.Button_TextColor))
                {
                    this.Banner_Model.Button_TextColor = Color.FromHex(VM_Banner_Data.Button_TextColor);
                }
                this.Banner_Model.WebView_Html = VM_Banner_Data.WebView_Html;
                // Builds the tap target by joining strings. A Click_Url of "?id=5" with SubCode
                // "A1" gives "?id=5&SubCode=A1". A null Click_Url joins as empty and gives just
                // "&SubCode=A1".
                this.Banner_Model.Click_Url = VM_Banner_Data.Click_Url + "&SubCode=" + SubCode;
                // Kept so that CurrentPage_Appearing can judge the banner's age later.
                this.Banner_Model.Last_DateTime = VM_Banner_Data.Last_DateTime;
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
        }

        /// <summary>
        /// Replaces Content with a new Frame built from Banner_Model. Type must equal "Banner",
        /// "Text" or "WebView" exactly; any other value, null included, gives an empty frame. Each
        /// call builds new views and tap handlers, and the old ones are dropped with the old
        /// content.
        /// </summary>
        public void Show()
        {
            CoreLog.debug("Adview Show start", false);
            try
            {
                Frame Main_Frame = new Frame
                {
                    BackgroundColor = this.Banner_Model.Full_BackgroundColor,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    CornerRadius = 0,
                    BorderColor = this.Banner_Model.Full_BorderColor,
                    Padding = 0,
                    HasShadow = false,
                };
                // The whole image is the tap target. A tap opens Click_Url with the system
                // launcher, and the returned task is not awaited.
                if (this.Banner_Model.Type == "Banner")
                {
                    CoreLog.debug("Adview Show Image Banner", false);
                    Image Main_Image = new Image
                    {
                        Source = this.Banner_Model.Image_Url,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                    };
                    TapGestureRecognizer tapped_Event = new TapGestureRecognizer();
                    tapped_Event.Tapped += (s, e) =>
                    {
                        Xamarin.Essentials.Launcher.OpenAsync(this.Banner_Model.Click_Url);
                    };
                    Main_Image.GestureRecognizers.Add(tapped_Event);
                    Main_Frame.Content = Main_Image;
                }
                else if (this.Banner_Model.Type == "Text")
                {
                    CoreLog.debug("Adview Show Text Banner", false);
                    StackLayout Text_Layout = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Padding = new Thickness(5, 0, 5, 0),
                        Spacing = 5,
                    };
                    TapGestureRecognizer tapped_Event = new TapGestureRecognizer();
                    tapped_Event.Tapped += (s, e) =>
                    {
                        Xamarin.Essentials.Launcher.OpenAsync(this.Banner_Model.Click_Url);
                    };
                    Text_Layout.GestureRecognizers.Add(tapped_Event);
                    // The picture appears only when a source is stored in the shared image field.
                    // Its height is the requested height minus 20, so 70 gives 50.
                    if (this.Banner_Model.Image_Url_Visible == true)
                    {
                        Image Text_Image = new Image
                        {
                            Source = this.Banner_Model.Image_Url,
                            Aspect = Aspect.AspectFit,
                            HeightRequest = this.Height_Requested - 20,
                        };
                        Text_Layout.Children.Add(Text_Image);
                    }
                    Label Text_Label = new Label
                    {
                        Text = this.Banner_Model.Text,
                        TextColor = this.Banner_Model.TextColor,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        FontSize = 17
                    };
                    Text_Layout.Children.Add(Text_Label);
                    // The button uses its text colour for its border and has no Clicked handler of
                    // its own here.
                    Button Text_Button = new Button
                    {
                        Text = this.Banner_Model.Button_Text,
                        TextColor = this.Banner_Model.Button_TextColor,
                        BackgroundColor = this.Banner_Model.ButtonColor,
                        BorderColor = this.Banner_Model.Button_TextColor,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        FontSize = 14,
                        Padding = new Thickness(5, 0, 5, 0),
                    };
                    Text_Layout.Children.Add(Text_Button);
                    Main_Frame.Content = Text_Layout;
                }
                else if (this.Banner_Model.Type == "WebView")
                {
                    CoreLog.debug("Adview Show Image WebView", false);
                    StackLayout Text_Layout = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Padding = new Thickness(0, 0, 0, 0),
                        Spacing = 0,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                    };
                    TapGestureRecognizer tapped_Event = new TapGestureRecognizer();
                    tapped_Event.Tapped += (s, e) =>
                    {
                        Xamarin.Essentials.Launcher.OpenAsync(this.Banner_Model.Click_Url);
                    };
                    Text_Layout.GestureRecognizers.Add(tapped_Event);
                    WebView webview_ = new WebView()
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Margin = 0,
                    };
                    HtmlWebViewSource WebView_Source = new HtmlWebViewSource();
                    String Web_Html = "";
                    // The colour's RGB hex digits are placed after '#' in the CSS. The body
                    // fills the full height with no margin so the ad HTML fills the frame.
                    Web_Html += "<html><head><meta charset=\"UTF-8\"><meta name=\"viewport\" content=\"width=device-width\"/><style>body,html{height:100%;margin:0px;padding:0px;color:black;font-size:17px;background-color:#" + ToCssHex(this.Banner_Model.Full_BackgroundColor) + ";}"+PrivaLix.config.CoreAdsConfig.WebView_CSS+"</style></head>";
                    // The ad's HTML goes in as given, inside three nested divs that the CSS from
                    // CoreAdsConfig.WebView_CSS can style.
                    Web_Html += "<body><div class=\"Ads_Div_Main6\"><div class=\"Ads_Div_Main_Outer6\"><div class=\"Ads_Div_Main_Inner6\">" +this.Banner_Model.WebView_Html + "</div></div></div></body></html>";
                    WebView_Source.Html = Web_Html;
                    webview_.Source = WebView_Source;
                    // For this type, focus acts as the click. Gaining focus opens Click_Url, and
                    // Unfocus drops focus so that a later touch can raise Focused again.
                    webview_.Focused += (s, e) => {
                        CoreLog.debug("Adview Focused", false);
                        Xamarin.Essentials.Launcher.OpenAsync(this.Banner_Model.Click_Url);
                        webview_.Unfocus();
                    };
                    Text_Layout.Children.Add(webview_);
                    Main_Frame.Content = Text_Layout;
                }
                // Reached only when building succeeds; an exception above leaves the old Content
                // in place.
                this.Content = Main_Frame;
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
        }

        /// <summary>
        /// One HttpClient shared by all Adview instances for downloading images.
        /// </summary>
        private static readonly System.Net.Http.HttpClient _client =  new System.Net.Http.HttpClient();

        /// <summary>
        /// Turns the 0 to 1 red, green and blue components into six uppercase hex digits and
        /// ignores alpha. For example, R 1, G 0.5, B 0 gives 255, 128 and 0 (Math.Round takes 127.5
        /// to the even 128), so the result is "FF8000".
        /// </summary>
        internal static String ToCssHex(Color Color_In)
        {
            return ((Int32)Math.Round(Color_In.R * 255)).ToString("X2") + ((Int32)Math.Round(Color_In.G * 255)).ToString("X2") + ((Int32)Math.Round(Color_In.B * 255)).ToString("X2");
        }

        /// <summary>
        /// The https test runs before any task is created and throws directly rather than returning
        /// a faulted task. It trims the URL and ignores case, but the URL is passed on unchanged.
        /// </summary>
        public static System.Threading.Tasks.Task<Byte[]> DownloadImage(string imageUrl)
        {
            CoreLog.debug("Adview WorkAd DownloadImage", false);
            if (!imageUrl.Trim().StartsWith("https", StringComparison.OrdinalIgnoreCase))
            {
                throw new Exception("iOS and Android Require Https");
            }
            return _client.GetByteArrayAsync(imageUrl);
        }

        /// <summary>
        /// Stores the raw bytes as Base64 text under the "banner.png" key, replacing any earlier
        /// picture.
        /// </summary>
        public static void SaveToDisk(Byte[] imageAsBase64String)
        {
            CoreLog.debug("Adview WorkAd SaveToDisk", false);
            CoreRun.Save<String>("banner.png", Convert.ToBase64String(imageAsBase64String));
        }
        /// <summary>
        /// The stored string is read once, here. Decoding happens each time the image source asks
        /// for a stream, and each request gets a new MemoryStream.
        /// </summary>
        public static ImageSource GetFromDisk()
        {
            CoreLog.debug("Adview WorkAd GetFromDisk", false);
            String imageAsBase64String = CoreRun.Get<String>("banner.png");
            return ImageSource.FromStream(() => new System.IO.MemoryStream(Convert.FromBase64String(imageAsBase64String)));
        }
    }

    /// <summary>
    /// Each InterstitialAd keeps its own placement, listener and sub-code.
    /// </summary>
    public class InterstitialAd
    {
        /// <summary>
        /// If this is blank, LoadAd does nothing.
        /// </summary>
        private String placement_ID = "";
        public String Placement_ID
        {
            get
            {
                return placement_ID;
            }
            set
            {
                if (placement_ID != value)
                {
                    placement_ID = value;
                }
            }
        }

        private AdsListener adListener = null;
        public AdsListener AdListener
        {
            get
            {
                return adListener;
            }
            set
            {
                if (adListener != value)
                {
                    adListener = value;
                }
            }
        }

        /// <summary>
        /// Appended to Page_Link when a link is given, and passed to AdsLoader.
        /// </summary>
        private String subCode = "";
        public String SubCode
        {
            get
            {
                return subCode;
            }
            set
            {
                if (subCode != value)
                {
                    subCode = value;
                }
            }
        }


        /// <summary>
        /// Each LoadAd creates it and the finish handler fills it. The pages opened by Show receive
        /// this whole object.
        /// </summary>
        public PM_Interstitial Interstitial_Model;
        /// <summary>
        /// Set to true once a non-null ad has been mapped; this class never sets it back to false.
        /// </summary>
        public Boolean IsLoaded;

        public InterstitialAd()
        {
            CoreLog.debug("InterstitialAd start", false);
        }


        /// <summary>
        /// Requests an interstitial from AdsLoader. Unlike the banner there is no cache, and Ads_ID
        /// is only passed on.
        /// </summary>
        public void LoadAd(Int32 Ads_ID = 0)
        {
            try
            {
                if (!String.IsNullOrWhiteSpace(Placement_ID))
                {
                    this.Interstitial_Model = new PM_Interstitial();
                    // Like the banner, an earlier handler of this instance is removed before one
                    // is added to the static finish event.
                    AdsLoader.On_Interstitial_Finish -= AdsLoaded_PropertyChanged;
                    AdsLoader.On_Interstitial_Finish += AdsLoaded_PropertyChanged;
                    AdsLoader.Load_Interstitial_Ads(this.Placement_ID, SubCode, AdListener, Ads_ID);
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
        }

        /// <summary>
        /// Maps VM_Interstitial onto Interstitial_Model once per request, unsubscribing first. It
        /// has no try block, so an exception from new Uri or Color.FromHex goes to the code that
        /// raised the event, and IsLoaded keeps its old value.
        /// </summary>
        private void AdsLoaded_PropertyChanged(object sender, VM_Interstitial Ad_Return)
        {
            AdsLoader.On_Interstitial_Finish -= AdsLoaded_PropertyChanged;
            if (Ad_Return != null)
            {
                this.Interstitial_Model.Type = Ad_Return.Type;
                this.Interstitial_Model.Banner_Url_Raw = Ad_Return.Banner_Url;
                if (!String.IsNullOrWhiteSpace(Ad_Return.Banner_Url))
                {
                    this.Interstitial_Model.Banner_Url = ImageSource.FromUri(new Uri(Ad_Return.Banner_Url));
                }
                else
                {
                    this.Interstitial_Model.Banner_Url = null;
                }
                if (!String.IsNullOrWhiteSpace(Ad_Return.Full_BackgroundColor))
                {
                    this.Interstitial_Model.Full_BackgroundColor = Color.FromHex(Ad_Return.Full_BackgroundColor);
                }
                if (!String.IsNullOrWhiteSpace(Ad_Return.Header_BackgroundColor))
                {
                    this.Interstitial_Model.Header_BackgroundColor = Color.FromHex(Ad_Return.Header_BackgroundColor);
                }
                // Unlike Banner_Url and App_Icon_Image, a blank header image is not cleared; the
                // fresh model from LoadAd keeps whatever value it starts with.
                if (!String.IsNullOrWhiteSpace(Ad_Return.Header_Background_Image))
                {
                    this.Interstitial_Model.Header_Background_Image = ImageSource.FromUri(new Uri(Ad_Return.Header_Background_Image));
                }
                if (!String.IsNullOrWhiteSpace(Ad_Return.App_Icon_Image))
                {
                    this.Interstitial_Model.App_Icon_Image = ImageSource.FromUri(new Uri(Ad_Return.App_Icon_Image));
                }
                else
                {
                    this.Interstitial_Model.App_Icon_Image = null;
                }
                this.Interstitial_Model.Title_Text = Ad_Return.Title_Text;
                if (!String.IsNullOrWhiteSpace(Ad_Return.Title_TextColor))
                {
                    this.Interstitial_Model.Title_TextColor = Color.FromHex(Ad_Return.Title_TextColor);
                }
                this.Interstitial_Model.Description_Text = Ad_Return.Description_Text;
                if (!String.IsNullOrWhiteSpace(Ad_Return.Description_TextColor))
                {
                    this.Interstitial_Model.Description_TextColor = Color.FromHex(Ad_Return.Description_TextColor);
                }
                this.Interstitial_Model.WebView_Html = Ad_Return.WebView_Html;
                // A blank link stays empty instead of becoming a bare "&SubCode=" value. Otherwise
                // "?id=5" with SubCode "A1" becomes "?id=5&SubCode=A1".
                this.Interstitial_Model.Page_Link = String.IsNullOrWhiteSpace(Ad_Return.Page_Link) ? "" : Ad_Return.Page_Link + "&SubCode=" + SubCode;
                if (!String.IsNullOrWhiteSpace(Ad_Return.Footer_BackgroundColor))
                {
                    this.Interstitial_Model.Footer_BackgroundColor = Color.FromHex(Ad_Return.Footer_BackgroundColor);
                }
                if (!String.IsNullOrWhiteSpace(Ad_Return.Footer_Download_BackgroundColor))
                {
                    this.Interstitial_Model.Footer_Download_BackgroundColor = Color.FromHex(Ad_Return.Footer_Download_BackgroundColor);
                }
                if (!String.IsNullOrWhiteSpace(Ad_Return.Footer_Download_TextColor))
                {
                    this.Interstitial_Model.Footer_Download_TextColor = Color.FromHex(Ad_Return.Footer_Download_TextColor);
                }
                IsLoaded = true;
            }
        }

        /// <summary>
        /// Opens the page that matches Type through the app's layer navigation. An unknown Type, or
        /// a model still waiting for its result, opens nothing. A call before LoadAd throws on the
        /// null model and is logged.
        /// </summary>
        public void Show()
        {
            try
            {
                if (this.Interstitial_Model.Type == "App_Install")
                {
                    CoreViewmodel.CoreLayerNavigation_Instance.Open(new P_InterstitialAd_Install(this));
                }
                else if (this.Interstitial_Model.Type == "Banner")
                {
                    CoreViewmodel.CoreLayerNavigation_Instance.Open(new P_InterstitialAd_Banner(this));
                }
                else if (this.Interstitial_Model.Type == "WebView")
                {
                    CoreViewmodel.CoreLayerNavigation_Instance.Open(new P_InterstitialAd_WebView(this));
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }

        }

    }

    /// <summary>
    /// Bindable model for one banner. Only Hash, Type, Image_Url_Raw, Click_Url and Last_DateTime
    /// belong to the instance. Every other value lives in a static field shared by all PM_Banner
    /// objects, yet PropertyChanged fires only on the instance whose setter ran.
    /// </summary>
    public class PM_Banner : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Setters call this only when the value actually changes, so assigning the same value
        /// sends no notice.
        /// </summary>
        void OnPropertyChanged(string propertyName)
        {
            CoreLog.debug("PM_Banner OnPropertyChanged "+ propertyName, false);
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public String Hash { get; set; }
        public String Type { get; set; }
 
        private static ImageSource image_Url = null;
        /// <summary>
        /// Changing the image also raises Image_Url_Visible, which is derived from it.
        /// </summary>
        public ImageSource Image_Url { get { return image_Url; }
            set
            {
                if (image_Url != value)
                {
                    image_Url = value;
                    OnPropertyChanged("Image_Url");
                    OnPropertyChanged("Image_Url_Visible");
                }
            }
        }
        /// <summary>
        /// True whenever any source is stored, whether or not that source can actually load.
        /// </summary>
        public Boolean Image_Url_Visible { get { if (image_Url != null) { return true; } return false; } }
        /// <summary>
        /// The image URL as received; Show never reads it.
        /// </summary>
        public String Image_Url_Raw = "";

        private static Color full_BackgroundColor = Color.White;
        public Color Full_BackgroundColor
        {
            get
            {
                return full_BackgroundColor;
            }
            set
            {
                if (full_BackgroundColor != value)
                {
                    full_BackgroundColor = value;
                    OnPropertyChanged("Full_BackgroundColor");
                }
            }
        }

        private static Color full_BorderColor = Color.White;
        public Color Full_BorderColor
        {
            get
            {
                return full_BorderColor;
            }
            set
            {
                if (full_BorderColor != value)
                {
                    full_BorderColor = value;
                    OnPropertyChanged("Full_BorderColor");
                }
            }
        }

        private static String text = "";
        public String Text
        {
            get
            {
                return text;
            }
            set
            {
                if (text != value)
                {
                    text = value;
                    OnPropertyChanged("Text");
                    OnPropertyChanged("Text_Visible");
                }
            }
        }
        /// <summary>
        /// Derived from the shared text, so the Text setter raises it as well.
        /// </summary>
        public Boolean Text_Visible { get { if (String.IsNullOrWhiteSpace(text)) { return false; } return true; } }

        private static Color textColor= Color.White;
        public Color TextColor { 
            get { 
                return textColor; 
            } set {
                if (textColor != value)
                {
                    textColor = value;
                    OnPropertyChanged("TextColor");
                }
            }
        }

        private static Color buttonColor = Color.White;
        public Color ButtonColor { 
            get {
                return buttonColor; 
            } set {
                if(buttonColor != value)
                {
                    buttonColor = value;
                    OnPropertyChanged("ButtonColor");
                }
            }
        }

        private static String button_Text = "";
        public String Button_Text {
            get {
                return button_Text;
            }
            set
            {
                if(button_Text != value)
                {
                    button_Text = value;
                    OnPropertyChanged("Button_Text");
                    OnPropertyChanged("Button_Text_Visible");
                }
            }
        }
        /// <summary>
        /// Derived from the shared button text, so the Button_Text setter raises it as well.
        /// </summary>
        public Boolean Button_Text_Visible { get { if (String.IsNullOrWhiteSpace(button_Text)) { return false; } return true; } }

        private static Color button_TextColor = Color.White;
        public Color Button_TextColor {
            get { 
                return button_TextColor; 
            } set {
                if(button_TextColor != value)
                {
                    button_TextColor = value;
                    OnPropertyChanged("Button_TextColor");
                }
            }
        }

        private static String webView_Html = "";
        public String WebView_Html
        {
            get
            {
                return webView_Html;
            }
            set
            {
                if (webView_Html != value)
                {
                    webView_Html = value;
                    OnPropertyChanged("WebView_Html");
                    OnPropertyChanged("WebView_Html_Visible");
                }
            }
        }
        /// <summary>
        /// Derived from the shared HTML, so the WebView_Html setter raises it as well.
        /// </summary>
        public Boolean WebView_Html_Visible { get { if (String.IsNullOrWhiteSpace(webView_Html)) { return false; } return true; } }
        public String Click_Url = "";
        /// <summary>
        /// LoadAd and CurrentPage_Appearing compare this time against the limit of 2 to decide
        /// whether to request a new banner.
        /// </summary>
        public DateTime Last_DateTime { get; set; }
    }

}
