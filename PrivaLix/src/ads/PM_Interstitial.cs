using PrivaLix.helper;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PrivaLix.ads
{
    /// <summary>
    /// Bindable model of a full-screen promotion. Most backing fields are static, so a value set
    /// through one instance is read by every instance; the header image and the close button's
    /// visibility belong to each instance.
    /// </summary>
    public class PM_Interstitial : INotifyPropertyChanged
    {

        //Define event
        public event PropertyChangedEventHandler PropertyChanged;

        //Execute event
        private void OnPropertyChanged(string propertyName)
        {

            // Every notification is logged before it is raised, including those for derived
            // visibility properties.
            debug.CoreLog.debug("PM_Interstitial OnPropertyChanged " + propertyName, false);

            // Raised only when a view has subscribed; with no subscriber the change is just
            // stored.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }

        }



        /// <summary>
        /// Start Close_Interval
        /// </summary>
        public void Start_Close_Interval()
        {

            // Hides the close button at once, then shows it 7000 ms later, so the promotion stays
            // up for at least seven seconds.
            debug.CoreLog.debug("PM_Interstitial Start_Close_Interval start", false);

            // Set before the wait starts, so calling this again hides the button even if an
            // earlier wait already showed it.
            Close_Visible = false;


            // The wait runs on a pool thread, so this method returns at once and does not hold up
            // the caller.
            Task.Run(async () =>
            {

                // Each call starts its own 7000 ms wait; none is cancelled by a later call.
                Thread.Sleep(7000);

                // The notification for this change is raised from the pool thread, not the
                // caller's thread.
                Close_Visible = true;

                debug.CoreLog.debug("PM_Interstitial Start_Close_Interval finish", false);

            });

        }




        //--- Page_Link-----
        public string Page_Link = "";


        //--- Hash-----
        public string Hash { get; set; }


        //--- Type-----
        public string Type { get; set; }


        //--- Banner_Url-----
        private static ImageSource banner_Url = null;
        /// <summary>
        /// The setter compares before assigning, so setting the same value raises no notification.
        /// </summary>
        public ImageSource Banner_Url
        {
            get { return banner_Url; }
            set
            {
                if (banner_Url != value)
                {
                    banner_Url = value;
                    OnPropertyChanged("Banner_Url"); //On change, trigger event that view is updated

                }
            }
        }//Banner_Url



        //--- Banner_Url_Raw-----
        public string Banner_Url_Raw { get; set; }

        //--- Banner_Url_IsAnimationPlaying-----
        public bool Banner_Url_IsAnimationPlaying {

            get {

                // Always false, so the banner is never shown as a playing animation.
                return false;

            }

        }//IsAnimationPlaying


        //--- Full_BackgroundColor-----
        private static Color full_BackgroundColor = Color.White;
        public Color Full_BackgroundColor
        {
            get { return full_BackgroundColor; }
            set
            {
                if (full_BackgroundColor != value)
                {
                    full_BackgroundColor = value;
                    OnPropertyChanged("Full_BackgroundColor"); //On change, trigger event that view is updated

                }
            }
        }//Full_BackgroundColor


        //--- Header_BackgroundColor-----
        private static Color header_BackgroundColor = Color.White;
        public Color Header_BackgroundColor
        {
            get { return header_BackgroundColor; }
            set
            {
                if (header_BackgroundColor != value)
                {
                    header_BackgroundColor = value;
                    OnPropertyChanged("Header_BackgroundColor"); //On change, trigger event that view is updated

                }
            }
        }//Header_BackgroundColor



        //--- Header_Background_Image-----
        private ImageSource header_Background_Image = null;
        /// <summary>
        /// A change also notifies Header_Background_Image_Visible, because that value is derived
        /// from this one.
        /// </summary>
        public ImageSource Header_Background_Image
        {
            get { return header_Background_Image; }
            set
            {
                if (header_Background_Image != value)
                {
                    header_Background_Image = value;
                    OnPropertyChanged("Header_Background_Image"); //On change, trigger event that view is updated
                    OnPropertyChanged("Header_Background_Image_Visible"); //On change, trigger event that view is updated

                }
            }
        }//Header_Background_Image

        /// <summary>
        /// True only while a header image is set; null hides it.
        /// </summary>
        public bool Header_Background_Image_Visible
        {

            get
            {

                if (header_Background_Image == null)
                    return false;

                return true;

            }

        }//Header_Background_Image_Visible



        //--- Close_Visible-----
        private bool close_Visible = false;
        public bool Close_Visible
        {
            get { return close_Visible; }
            set
            {
                if (close_Visible != value)
                {
                    close_Visible = value;
                    OnPropertyChanged("Close_Visible"); //On change, trigger event that view is updated

                }
            }
        }//Close_Visible



        //--- App_Icon_Image-----
        private static ImageSource app_Icon_Image = null;
        /// <summary>
        /// A change also notifies App_Icon_Image_Visible, so the icon's visibility follows the
        /// image.
        /// </summary>
        public ImageSource App_Icon_Image
        {
            get { return app_Icon_Image; }
            set
            {
                if (app_Icon_Image != value)
                {
                    app_Icon_Image = value;
                    OnPropertyChanged("App_Icon_Image"); //On change, trigger event that view is updated
                    OnPropertyChanged("App_Icon_Image_Visible"); //On change, trigger event that view is updated

                }
            }
        }//App_Icon_Image

        /// <summary>
        /// False while no icon image is set.
        /// </summary>
        public bool App_Icon_Image_Visible
        {

            get
            {

                if (app_Icon_Image == null)
                    return false;

                return true;

            }

        }//App_Icon_Image_Visible




        //--- TitleText-----
        private static string title_Text = "";
        /// <summary>
        /// Assigning null is stored and notified like any other change, and Title_Text_Visible then
        /// reports false.
        /// </summary>
        public string Title_Text
        {
            get { return title_Text; }
            set
            {
                if (title_Text != value)
                {
                    title_Text = value;
                    OnPropertyChanged("Title_Text"); //On change, trigger event that view is updated
                    OnPropertyChanged("Title_Text_Visible"); //On change, trigger event that view is updated

                }
            }
        }//Title_Text

        /// <summary>
        /// Null, empty and whitespace-only titles all count as absent, so a title of spaces is
        /// hidden.
        /// </summary>
        public bool Title_Text_Visible
        {

            get
            {

                if (string.IsNullOrWhiteSpace(title_Text))
                    return false;

                return true;

            }

        }//Title_Text_Visible



        //--- Title_TextColor-----
        private static Color title_TextColor = Color.White;
        public Color Title_TextColor
        {
            get { return title_TextColor; }
            set
            {
                if (title_TextColor != value)
                {
                    title_TextColor = value;
                    OnPropertyChanged("Title_TextColor"); //On change, trigger event that view is updated

                }
            }
        }//Title_TextColor




        //--- Description_Text-----
        private static string description_Text = "";
        /// <summary>
        /// A change also notifies Description_Text_Visible, which is derived from this text.
        /// </summary>
        public string Description_Text
        {
            get { return description_Text; }
            set
            {
                if (description_Text != value)
                {
                    description_Text = value;
                    OnPropertyChanged("Description_Text"); //On change, trigger event that view is updated
                    OnPropertyChanged("Description_Text_Visible"); //On change, trigger event that view is updated

                }
            }
        }//Description_Text

        /// <summary>
        /// Hidden for null, empty or whitespace-only text.
        /// </summary>
        public bool Description_Text_Visible
        {

            get
            {

                if (string.IsNullOrWhiteSpace(description_Text))
                    return false;

                return true;

            }

        }//Description_Text_Visible



        //--- Description_TextColor-----
        private static Color description_TextColor = Color.White;
        public Color Description_TextColor
        {
            get { return description_TextColor; }
            set
            {
                if (description_TextColor != value)
                {
                    description_TextColor = value;
                    OnPropertyChanged("Description_TextColor"); //On change, trigger event that view is updated

                }
            }
        }//Description_TextColor



        //--- Footer_BackgroundColor-----
        private static Color footer_BackgroundColor = Color.White;
        public Color Footer_BackgroundColor
        {
            get { return footer_BackgroundColor; }
            set
            {
                if (footer_BackgroundColor != value)
                {
                    footer_BackgroundColor = value;
                    OnPropertyChanged("Footer_BackgroundColor"); //On change, trigger event that view is updated

                }
            }
        }//Footer_BackgroundColor



        //--- Store_Logo-----
        public ImageSource Store_Logo
        {
            // Computed on each read and never notified, so it only changes when the view reads it
            // again.
            get
            {

                // Only iOS gets the Apple store logo; every other operating system value falls
                // back to the Google logo.
                if (PrivaLix.config.CoreConfig.Operation_System.Equals(CoreDevice.iOS))
                {

                    // The image is loaded from the embedded resources of the assembly that holds
                    // ImageResourceExtension. The resource name must match the embedded path
                    // exactly.
                    return ImageSource.FromResource("PrivaLix.images.apple_store_logo.png", typeof(ImageResourceExtension).GetTypeInfo().Assembly);

                }
                else
                {

                    return ImageSource.FromResource("PrivaLix.images.google_store_logo.png", typeof(ImageResourceExtension).GetTypeInfo().Assembly);

                }

            }
        }//Store_Logo


        //--- Footer_Download_BackgroundColor-----
        private static Color footer_Download_BackgroundColor = Color.White;
        public Color Footer_Download_BackgroundColor
        {
            get { return footer_Download_BackgroundColor; }
            set
            {
                if (footer_Download_BackgroundColor != value)
                {
                    footer_Download_BackgroundColor = value;
                    OnPropertyChanged("Footer_Download_BackgroundColor"); //On change, trigger event that view is updated

                }
            }
        }//Footer_Download_BackgroundColor

        //--- Footer_Download_TextColor-----
        private static Color footer_Download_TextColor = Color.Black;
        public Color Footer_Download_TextColor
        {
            get { return footer_Download_TextColor; }
            set
            {
                if (footer_Download_TextColor != value)
                {
                    footer_Download_TextColor = value;
                    OnPropertyChanged("Footer_Download_TextColor"); //On change, trigger event that view is updated

                }
            }
        }//Footer_Download_TextColor




        //--- WebView_Html-----
        private static string webView_Html = "";
        /// <summary>
        /// A change also notifies WebView_Html_Visible, so the web view appears and disappears with
        /// its content.
        /// </summary>
        public string WebView_Html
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
                    OnPropertyChanged("WebView_Html"); //On change, trigger event that view is updated
                    OnPropertyChanged("WebView_Html_Visible"); //On change, trigger event that view is updated

                }
            }
        }//WebView_Html


        //--- WebView_Html_Visible-----
        public bool WebView_Html_Visible
        {

            // The web view is shown only when the HTML has content other than whitespace.
            get
            {

                if (string.IsNullOrWhiteSpace(webView_Html))
                    return false;

                return true;

            }

        }//WebView_Html_Visible


    }
}
