// Stands in for Plugin.InAppBilling.CrossInAppBilling and its Current (package Plugin.InAppBilling):
// the phone's store. It connects, and nothing is ever paid in it: GetPurchasesAsync lists only
// purchases a test recorded itself with Record_Test_Purchase (the app never calls it), and PurchaseAsync
// of an item not owned ends unpaid, answering null. Calls other than ConnectAsync need a connection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Plugin.InAppBilling
{
    public class CrossInAppBilling
    {
        public static CrossInAppBilling Current { get; } = new CrossInAppBilling();

        static readonly List<InAppBillingPurchase> Purchases = new List<InAppBillingPurchase>();

        bool Connected;

        /// <summary>For tests only: records that this account owns productId (an in-app item).</summary>
        public static InAppBillingPurchase Record_Test_Purchase(string productId)
        {
            var purchase = new InAppBillingPurchase
            {
                ProductId = productId,
                PurchaseToken = Guid.NewGuid().ToString("N"),
                State = PurchaseState.Purchased,
            };
            lock (Purchases)
            {
                Purchases.Add(purchase);
            }
            return purchase;
        }

        /// <summary>For tests only: forgets every purchase recorded with Record_Test_Purchase.</summary>
        public static void Forget_Test_Purchases()
        {
            lock (Purchases)
            {
                Purchases.Clear();
            }
        }

        public Task<bool> ConnectAsync(bool enablePendingPurchases = true)
        {
            Connected = true;
            return Task.FromResult(true);
        }

        public Task DisconnectAsync()
        {
            Connected = false;
            return Task.CompletedTask;
        }

        /// <summary>The answer, or a failed task when the store is not connected.</summary>
        Task<T> Answer<T>(Func<T> answer)
        {
            if (!Connected)
            {
                return Task.FromException<T>(new InAppBillingPurchaseException("The store is not connected."));
            }
            lock (Purchases)
            {
                return Task.FromResult(answer());
            }
        }

        /// <summary>The purchases this account owns of that item type.</summary>
        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType)
        {
            return Answer<IEnumerable<InAppBillingPurchase>>(() => Purchases.ToList());
        }

        /// <summary>
        /// Buys an item: an item already owned comes back as its purchase; otherwise no payment can be
        /// made in this store, so the purchase ends unpaid and the answer is null.
        /// </summary>
        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType)
        {
            return Answer(() => Purchases.FirstOrDefault(owned => owned.ProductId == productId));
        }

        /// <summary>Acknowledges an owned purchase by its token; false when no purchase has that token.</summary>
        public Task<bool> AcknowledgePurchaseAsync(string purchaseToken)
        {
            return Answer(() => Purchases.Any(owned => owned.PurchaseToken == purchaseToken));
        }
    }
}
