/*
 * A picture-change layer that binds to a shared page model, registering itself with that model and
 * showing its image button, and closes itself when tapped.
 */
using PrivaLix.debug;
using PrivaLix.helper;
using PrivaLix.pagemodel;
using System;
using Xamarin.Forms;

namespace PrivaLix.layer
{
    /// <summary>
    /// layer b7
    /// </summary>
    public partial class layerUser_Picture_Change : LayerPage
    {

        /// <summary>
        /// constuctor
        /// </summary>
        public layerUser_Picture_Change()
        {
            CoreLog.debug("layerUser_Picture_Change start", false);
            try
            {
                // control
                InitializeComponent();
                // The page model is one shared instance, so each new layer replaces the page it
                // holds.
                Pagemodel_CoreHolder.Pagemodel_User_Picture_Change_Instance.Page_For_Picture = this;

                Pagemodel_CoreHolder.Pagemodel_User_Picture_Change_Instance.Image_Button_Visible = true;
                BindingContext = Pagemodel_CoreHolder.Pagemodel_User_Picture_Change_Instance;
            }
            catch (Exception e)
            {
                // Failures are reported rather than thrown, so construction still completes,
                // possibly without a binding context.
                CoreExceptionHandler.SentryException(e,true);
            }
        }

        private void OnTapped(object sender, System.EventArgs e)
        {
            CoreViewmodel.CoreLayerNavigation_Instance.Close(this);
        }

    }
}
