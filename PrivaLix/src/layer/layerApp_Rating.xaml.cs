/*
 * Presents an app-rating prompt layer and records, in UTC, when it was shown. The constructor
 * picks the store logo by platform and shows or hides the app icon. Taps on the rating targets set
 * the hide-forever flag and open the store rating, a "has done" tap only sets the flag, and every
 * tap closes the layer.
 */
using System;
using System.Reflection;
using PrivaLix.config;
using PrivaLix.debug;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.layer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class layerApp_Rating
    {
        public layerApp_Rating()
        {
            CoreLog.debug(  "layerApp_Rating start" );
            InitializeComponent();

            // Only iOS replaces the logo source, while other platforms keep whatever source is
            // already set.
            if (CoreConfig.Operation_System.Equals(CoreDevice.iOS))
            {
                this.APP_Rating_Logo_Click.Source = ImageSource.FromResource("PrivaLix.images.apple_store_logo.png", typeof(helper.ImageResourceExtension).GetTypeInfo().Assembly);
            }

            // An empty icon string hides the image instead of showing an empty source.
            if (CoreConfig.App_Icon != "")
            {
                this.App_Icon_Image.Source = CoreConfig.App_Icon;
            }
            else
            {
                this.App_Icon_Image.IsVisible = false;
            }

            // Both timestamps are written on every construction, so creating the layer counts as
            // showing it.
            CoreRun.Save<DateTime>("App_Rating_Layer_Last_DateTime", CoreClock.DateTimeNow( CoreClock.Clock_Format_UTC )); 
            CoreRun.Save<DateTime>("Last_Layer_DateTime", CoreClock.DateTimeNow( CoreClock.Clock_Format_UTC )); 
        }

        void OnTapped(object sender, EventArgs e)
        {
             CoreLog.debug(  "layerApp_Rating click on " + sender );
             if(  sender == this.APP_Rating_Click ||
                  sender == this.APP_Rating_Logo_Click)
             {
                 CoreRun.Save<string>("App_Rating_Layer_Hide_Forever", "Yes"); 
                 CoreStore.App_Rating();
             }
             else if( sender == this.APP_Rating_Has_Done)
             {
                 CoreRun.Save<string>("App_Rating_Layer_Hide_Forever", "Yes"); 
             }

             // This runs for any sender, so a tap matching neither branch closes the layer without
             // saving the hide-forever flag.
             CoreViewmodel.CoreLayerNavigation_Instance.Close( this ); 
        }
    }
}
