/*
 * Shows a Facebook layer page, records UTC timestamps when it is built, and on any tap may save a
 * hide flag or launch Facebook, then closes itself.
 */
using System;
using Forms9Patch;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PrivaLix.debug;
using PrivaLix.config;
using PrivaLix.helper;
using PrivaLix.manager;

namespace PrivaLix.layer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class layerFacebook : LayerPage
    {
        public layerFacebook()
        {
            CoreLog.debug("layerFacebook start", false);

            InitializeComponent();

            // With no configured icon the image is hidden rather than given an empty source.
            if (CoreConfig.App_Icon != "")
            {
                App_Icon_Image.Source = CoreConfig.App_Icon;
            }
            else
            {
                App_Icon_Image.IsVisible = false;
            }

            // Both keys get the same UTC time on each construction, one specific to this layer and
            // one shared.
            CoreRun.Save<DateTime>("Facebook_Layer_Last_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC));
            CoreRun.Save<DateTime>("Last_Layer_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC));

        }

        void OnTapped(object sender, EventArgs e)
        {
            CoreLog.debug("layerFacebook click on " + sender, false);

            // The button and its image act as one target; the flag is saved before Facebook
            // launches.
            if (sender == Facebook_Get_Fan_Click || sender == Facebook_Get_Fan_Click_Image)
            {
                CoreRun.Save<string>("Facebook_Layer_Hide_Forever", "Yes");
                CoreLayer_Manager.Launch_Facebook();
            }
            else if (sender == Facebook_Is_Fan)
            {
                CoreRun.Save<string>("Facebook_Layer_Hide_Forever", "Yes");
            }

            // Reached for every sender, so any tap closes the layer.
            CoreViewmodel.CoreLayerNavigation_Instance.Close(this);

        }

    }
}
