/*
 * Shows a text as a snackbar layer that closes itself after a delay. The constructor stores the
 * values, fills the label and starts HidePopup without awaiting it, so the countdown runs after
 * the page is returned. A tap on the shadow background starts a second countdown, and whichever
 * finishes first closes the page.
 */
using System;
using System.Reflection.Emit;
using PrivaLix.debug;
using PrivaLix.helper;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.layer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class layerSnackbar : LayerPage
    {
        internal string Text_W = "";
        internal string Button_Action_W = "";
        /// <summary>
        /// Milliseconds HidePopup waits before closing; the constructor always overwrites this 2000
        /// default.
        /// </summary>
        internal int Snackbar_Timeout_W = 2000;

        public layerSnackbar(string Text_In, string Button_Action_In, int Snackbar_Timeout_In)
        {
            InitializeComponent();

            this.Text_W = Text_In;
            this.Button_Action_W = Button_Action_In;
            this.Snackbar_Timeout_W = Snackbar_Timeout_In;

            text.Text = Text_W;
            HidePopup();
        }

        private void OnTapped(object sender, EventArgs e)
        {
            CoreLog.debug("layerSnackbar click on " + sender, false);

            // The page does not close at once: it closes only after another full timeout.
            if (sender == this.Shadow_Background)
            {
                HidePopup();
            }
        }

        private async void HidePopup()
        {
            // Exceptions from the delay or the close are caught and dropped, so nothing escapes
            // this async void method.
            try
            {
                await System.Threading.Tasks.Task.Delay(Snackbar_Timeout_W);

                this.Shadow_Background.BackgroundColor = Color.Transparent;
                CoreViewmodel.CoreLayerNavigation_Instance.Close(this);
            }
            catch (Exception)
            {
            }
        }
    }
}
