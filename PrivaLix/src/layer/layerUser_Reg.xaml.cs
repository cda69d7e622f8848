/*
 * Shows a registration prompt layer that records UTC timestamps for itself and as the last shown
 * layer. A tap opens the login menu or stores a hide-forever flag.
 */
using System;
using PrivaLix.config;
using PrivaLix.debug;
using PrivaLix.helper;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.layer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class layerUser_Reg : LayerPage
    {
        public layerUser_Reg()
        {
            InitializeComponent();
            // An empty icon setting hides the image instead of assigning an empty source.
            if(CoreConfig.App_Icon != "")
                App_Icon_Image.Source = CoreConfig.App_Icon;
            else
                App_Icon_Image.IsVisible = false;
            CoreRun.Save<DateTime>("User_Reg_Layer_Last_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC));
            CoreRun.Save<DateTime>("Last_Layer_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC));
        }
        
        private void OnTapped(object sender, EventArgs e) 
        {
            CoreLog.debug("layerUser_Reg click on " + sender, false);
            if (sender == User_Add_Click)
            {
                CoreMenu.Navigate_To("menu_user_login");
            }
            else if(sender == User_Not_Add_Click)
            {
                CoreRun.Save<string>("User_Reg_Layer_Hide_Forever", "Yes");
            }

            // Runs for every tapped sender, including unmatched ones, so any tap dismisses the
            // layer.
            CoreViewmodel.CoreLayerNavigation_Instance.Close(this);
        }
    }
}
