using Forms9Patch;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PrivaLix.pagemodel;
using PrivaLix.config;
using PrivaLix.ads;
using static PrivaLix.CrossCoreAds;
namespace PrivaLix.debug
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageDebug_Internal_Ads : ContentPage
    {
        /// <summary>
        /// The page binds to the shared debug page model, so the password field and the ad controls
        /// show or hide according to that model's Password_Input_Visible and Debug_Content_Visible
        /// values.
        /// </summary>
        public pageDebug_Internal_Ads()
        {
            // This must run first so that the named elements such as Ads_ID and the two ad slots
            // exist before any handler uses them.
            InitializeComponent();
            // If getting the shared model throws, the error goes to Sentry and the page still
            // opens, but with no binding context.
            try
            {
                //---------------
                //Set binding context
                //---------------
                this.BindingContext = Pagemodel_CoreHolder.Pagemodel_Debug_Instance;
            }
            catch (Exception exce)
            {
                //---------------
                //Exception
                //---------------
                CoreExceptionHandler.SentryCoreB7Exception(exce);
                //---------------
            }
        }
        /// <summary>
        /// All three buttons share this handler, and the sender decides which ad type is loaded;
        /// any other sender does nothing.
        /// </summary>
        private void Button_Clicked(object sender, EventArgs e)
        {
            // This try block covers reading the ad number and queuing the work. An exception
            // thrown inside a queued action is raised later on the main thread and is not caught
            // here.
            try
            {
                int Ads_Number = System.Int32.Parse(Ads_ID.Text);
                //---------------
                //Start different operations based on the button
                //---------------
                if (sender == Ads_Interstitial_Display_Button)
                {
                    // The ad number is read from Ads_ID when the button is clicked.
                    MainThread.BeginInvokeOnMainThread
                    (() =>
                    {
                        //---------------
                        //Show an internal ad
                        InternalAds.DisplayInterstitial(Ads_Number);
                        //---------------
                    }
                    );
                    //---------------
                }
                //---------------
                else if (sender == Ads_Banner_Display_Button)
                {
                    // The placement ID is chosen by platform before LoadAd is called. Clearing the
                    // slot first means it only ever holds the newest banner.
                    MainThread.BeginInvokeOnMainThread
                    (() =>
                    {
                        //---------------
                        //Create a new advertisement view
                        Adview Internal_Ads_View = new Adview(75)
                        {
                            Placement_ID = CoreAdsConfig.InternalAds_Banner_Placement_ID_Android
                        };
                        //Set vertical options
                        Internal_Ads_View.VerticalOptions = LayoutOptions.FillAndExpand;
                        //Check if the operation system is iOS
                        if(CoreConfig.Operation_System == CoreDevice.iOS)
                        {
                            //If we do iOS, we should replace this with the iOS Ad id
                            Internal_Ads_View.Placement_ID = CoreAdsConfig.InternalAds_Banner_Placement_ID_iOS;
                        }
                        else
                        {
                            //If we do Android, we should replace this with the Android Ad id
                            Internal_Ads_View.Placement_ID = CoreAdsConfig.InternalAds_Banner_Placement_ID_Android;
                        }
                        //Load the ad using the Ad id given in the placement field of the debug page
                        Internal_Ads_View.LoadAd(Ads_Number);
                        //Clear the children
                        AdBannerLayout.Children.Clear();
                        //And add the new view
                        AdBannerLayout.Children.Add(Internal_Ads_View);
                        //---------------
                    }
                    );
                    //---------------
                }
                //---------------
                else if (sender == Ads_Textlink_Display_Button)
                {
                    // The placement set in the initializer is always replaced by the
                    // platform-specific textlink ID before LoadAd. Clearing the orange slot first
                    // means it only holds one textlink view.
                    MainThread.BeginInvokeOnMainThread
                    (() =>
                    {
                        //---------------
                        //Create a new advertisement view
                        Textview Internal_Ads_View = new Textview()
                        {
                            Placement_ID = CoreAdsConfig.InternalAds_Banner_Placement_ID_Android
                        };
                        //Set vertical options
                        Internal_Ads_View.VerticalOptions = LayoutOptions.FillAndExpand;
                        //Check if the operation system is iOS
                        if (CoreConfig.Operation_System == CoreDevice.iOS)
                        {
                            //If we do iOS, we should replace this with the iOS Ad id
                            Internal_Ads_View.Placement_ID = CoreAdsConfig.InternalAds_Textlink_Placement_ID_iOS;
                        }
                        else
                        {
                            //If we do Android, we should replace this with the Android Ad id
                            Internal_Ads_View.Placement_ID = CoreAdsConfig.InternalAds_Textlink_Placement_ID_Android;
                        }
                        //Load the ad using the Ad id given in the placement field of the debug page
                        Internal_Ads_View.LoadAd(Ads_Number);
                        //Clear the children
                        AdTextlinkLayout.Children.Clear();
                        //And add the new view
                        AdTextlinkLayout.Children.Add(Internal_Ads_View);
                        //---------------
                    }
                    );
                    //---------------
                }
                //---------------
            }
            catch (Exception exce)
            {
                //---------------
                //Exception
                //---------------
                CoreExceptionHandler.SentryCoreB7Exception(exce);
                //---------------
            }
        }
    }
}
