/*
 * Builds a debug layer for picking a screenshot preset. The constructor shows the display's pixel
 * size and language count, and enables only the button whose preset matches the current
 * width-plus-height sum. A tap closes the layer, then passes the tapped button's preset and the
 * Resume_Progress switch state to CoreScreenshot.Screenshot_Prepare before navigating to the
 * screenshot menu entry.
 */
using System;
using System.Linq;
using PrivaLix.config;
using PrivaLix.helper;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace PrivaLix.debug
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class layerScreenshot_Selection : LayerPage
    {
        public layerScreenshot_Selection()
        {
            CoreLog.debug("layerScreenshot_Selection start");

            InitializeComponent();
            var mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
            var width = mainDisplayInfo.Width;
            var height = mainDisplayInfo.Height;

            Screenshot_Resolution.Text = width.ToString() + "/" + height.ToString();
            CoreLog.debug("layerScreenshot_Selection width " + width.ToString() + "/" + height.ToString());

            Screenshot_Lang_Count.Text = CoreConfig.Language_Possible.Count.ToString() + " lang from 73 possible";

            // Only the sum is compared, so orientation does not matter and any two sizes with the
            // same sum match. For example, a 1000 by 2000 display gives 3000 and enables the
            // Android button. The four sums differ, so at most one button is enabled here.
            double resolution = width + height;
            if (resolution == 3000) Screenshot_Android_5.IsEnabled = true;
            if (resolution == 3450) Screenshot_iPhone_5_5.IsEnabled = true;
            if (resolution == 3930)
                Screenshot_iPhone_6_5.IsEnabled = true;
            if (resolution == 4780)
                Screenshot_iPad_12_9.IsEnabled = true;
        }

        private void OnTapped(object sender, EventArgs e)
        {
            CoreLog.debug("layerScreenshot_Selection click on " + sender);

            // The layer closes before the sender is checked, so it closes even when the sender
            // matches none of the four buttons.
            CoreViewmodel.CoreLayerNavigation_Instance.Close(this);


            // Each branch calls Screenshot_Prepare before Navigate_To and then returns, so only
            // one preset is handled per tap.
            if (sender == Screenshot_Android_5)
            {
                CoreScreenshot.Screenshot_Prepare(CoreScreenshot.Android_5, Resume_Progress.IsToggled);
                CoreMenu.Navigate_To("menu_screenshot_make_real");
                return;
            }

            if (sender == Screenshot_iPhone_6_5)
            {
                CoreScreenshot.Screenshot_Prepare(CoreScreenshot.iPhone_6_5, Resume_Progress.IsToggled);
                CoreMenu.Navigate_To("menu_screenshot_make_real");
                return;
            }

            if (sender == Screenshot_iPhone_5_5)
            {
                CoreScreenshot.Screenshot_Prepare(CoreScreenshot.iPhone_5_5, Resume_Progress.IsToggled);
                CoreMenu.Navigate_To("menu_screenshot_make_real");
                return;
            }

            if (sender == Screenshot_iPad_12_9)
            {
                CoreScreenshot.Screenshot_Prepare(CoreScreenshot.iPad_12_9, Resume_Progress.IsToggled);
                CoreMenu.Navigate_To("menu_screenshot_make_real");
                return;
            }
        }
    }
}
