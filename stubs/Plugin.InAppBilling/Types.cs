// Stands in for the data types of Plugin.InAppBilling (package Plugin.InAppBilling): ItemType,
// PurchaseState, InAppBillingPurchase and InAppBillingPurchaseException — the members
// the app uses and the ones the store stand-in answers with.
using System;

namespace Plugin.InAppBilling
{
    public enum ItemType
    {
        InAppPurchase,
    }

    public enum PurchaseState
    {
        Purchased,
    }

    public class InAppBillingPurchase
    {
        public string ProductId { get; set; }

        public string PurchaseToken { get; set; }

        public PurchaseState State { get; set; }
    }

    public class InAppBillingPurchaseException : Exception
    {
        public InAppBillingPurchaseException(string message) : base(message)
        {
        }
    }
}
