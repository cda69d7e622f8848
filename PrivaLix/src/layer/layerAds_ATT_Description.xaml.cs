/*
 * Sets up a layer that shows the app icon if one is configured and a translated title naming the
 * app. Its continue button calls Start_ATT_Request and then closes the layer.
 */
using System;
using PrivaLix.config;
using PrivaLix.debug;
using PrivaLix.helper;
using PrivaLix.viewmodel;
using Xamarin.Forms.Xaml;

namespace PrivaLix.layer
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class layerAds_ATT_Description : LayerPage
	{
		public layerAds_ATT_Description ()
		{
			CoreLog.debug ("layerAds_ATT_Description start");
			InitializeComponent ();
			
			// An empty icon setting hides the image instead of leaving a blank space.
			if(CoreConfig.App_Icon != "")
			{
				App_Icon_Image.Source = CoreConfig.App_Icon;
			}
			else
			{
				App_Icon_Image.IsVisible = false;
			}
			
			// The translated title is a format string, and the translated app name fills its {0}
			// placeholder.
			Ads_ATT_Title_Label.Text = String.Format(Translator.Instance["Ads_ATT_Title"],Translator.Instance["App_Name"]);
			Ads_ATT_Continue_Button.ButtonCommand = new Xamarin.Forms.Command (() => {
				CoreLog.debug ("layerAds_ATT_Description Button Clicked");
				CoreAdsHelper.Start_ATT_Request();
				CoreViewmodel.CoreLayerNavigation_Instance.Close (this); 
			});			
		}			
	}
}
