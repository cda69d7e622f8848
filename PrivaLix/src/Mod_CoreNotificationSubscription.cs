/*
 * Forwards a notification subscription request to CoreNotification_Center, but only after
 * Xamarin.Forms has been initialized.
 */
using PrivaLix.debug;
using PrivaLix.interfaces;
using Xamarin.Forms;

//<ICoreView_NotificationSubscription>
namespace PrivaLix
{
    public static class Mod_CoreNotificationSubscription
    {
        //<ICoreNotification_Subscription>       
        public static void Subscript()
        {
            PlattformSubscript();
        }
        //</ICoreNotification_Subscription>
        //<ICorePlatform private>
        //<ICorePlatform_Content>
        private static void PlattformSubscript()
        {
            // Before Forms is initialized the request is dropped without notice, so Subscript has
            // to be called again afterwards for the subscription to happen.
            if (Forms.IsInitialized)
            {
                CoreNotification_Center.Subscribe_Chose();
            }
        }
        //</ICorePlatform_Content>
        //</ICorePlatform>
    }
}
//</ICoreView_NotificationSubscription>
