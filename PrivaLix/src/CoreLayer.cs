/*
 * Handles the hardware back button against the app's layer navigation. While any layer is open,
 * back is consumed and the top layer closes if it allows it; otherwise the caller's handler runs.
 */
using System;
using System.Linq;
using PrivaLix.debug;
using PrivaLix.helper;
using PrivaLix.service;
using Xamarin.Essentials;

namespace PrivaLix
{
    public class CoreLayer
    {
      

        public static bool SendBackPressed(Action backPressedHandler = null)
        {
            var layerNavigationInstance = CoreViewmodel.CoreLayerNavigation_Instance;
            CoreLog.debug("CoreLayer SendBackPressed instack " + layerNavigationInstance.LayerStack.Count);

            if (layerNavigationInstance.LayerStack.Count > 0)
            {
                // Back closes the layer on screen; a held layer waits for its turn.
                var lastPage = Xamarin.Forms.Application.Current.MainPage?.Navigation.ModalStack.LastOrDefault() as LayerPage ?? layerNavigationInstance.LayerStack.Last().Value;
                var lastPage_allown_close = lastPage.CloseWhenBackgroundIsClicked;
                CoreLog.debug("CoreLayer SendBackPressed allowed close " + lastPage_allown_close);

                if (lastPage_allown_close)
                {
                    MainThread.BeginInvokeOnMainThread(async () => await layerNavigationInstance.Close(lastPage));
                }

                // True is returned even when the layer refuses to close, and before the Close
                // dispatched to the main thread has finished.
                return true;
            }


            // With no layers open, false tells the caller that back was not handled here.
            if (backPressedHandler != null) backPressedHandler();
            return false;
        }
    }
}
