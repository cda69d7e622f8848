/*
 * Offers ad removal on a page that shows the configured app icon and records its display time in
 * UTC. A tap on the remove control starts the no-ads purchase. A tap on the keep-ads control
 * stores a hide-forever flag. Every tap closes the page.
 */
using PrivaLix.config;
using PrivaLix.debug;
using PrivaLix.helper;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.layer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class layerNo_Ads : LayerPage
    {
        public layerNo_Ads()
        {
            InitializeComponent();

            // An empty icon setting hides the image instead of leaving it blank.
            if (CoreConfig.App_Icon != "")
            {
                App_Icon_Image.Source = CoreConfig.App_Icon;
            }
            else
            {
                App_Icon_Image.IsVisible = false;
            }

            // The same UTC time is saved under this page's key and under a general last-layer key.
            CoreRun.Save<DateTime>("No_Ads_Layer_Last_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC));
            CoreRun.Save<DateTime>("Last_Layer_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC));
        }

        private void OnTapped(object sender, System.EventArgs e)
        {
            CoreLog.debug("layerNo_Ads click on " + sender, false);

            if (sender == Remove_Ads_Click)
            {
                CoreBilling.Purchase_No_Ads();
            }
            else if (sender == Let_Ads_Click)
            {
                CoreRun.Save<string>("No_Ads_Layer_Hide_Forever", "Yes");
            }

            // This runs for every sender, so the page also closes right after the purchase starts.
            CoreViewmodel.CoreLayerNavigation_Instance.Close(this);
        }
    }
}
