/*
 * Layer page whose tap handler opens the login menu when User_Add_Click is tapped and closes the
 * layer on any tap.
 */
using System;
using PrivaLix.debug;
using PrivaLix.helper;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.layer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class layerNeed_To_User_Reg : LayerPage
    {
        public layerNeed_To_User_Reg()
        {
            InitializeComponent();
        }
        private void OnTapped(object sender, EventArgs e)
        {
            CoreLog.debug("layerNeed_To_User_Reg click on " + sender, false);
            if (sender == User_Add_Click)
            {
                CoreMenu.Navigate_To("menu_user_login");
            }
            // Runs for every sender, after any navigation request, so each tap dismisses this
            // layer.
            CoreViewmodel.CoreLayerNavigation_Instance.Close(this);
        }
    }
}
