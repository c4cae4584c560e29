// Stand-in for the app store's purchase button (Unity IAP, UnityEngine.Purchasing): a product id
// and the purchase-failed event. The store here always answers unpaid.
using System;
using UnityEngine.Events;

namespace UnityEngine.Purchasing
{
    public class IAPButton : MonoBehaviour
    {
        public string productId;
        public UnityEvent onPurchaseFailed = new UnityEvent();

        /// <summary>The player presses the button: the store is asked, and answers unpaid.</summary>
        public void PurchaseProduct()
        {
            Console.WriteLine("store: " + productId + " not paid");
            onPurchaseFailed.Invoke();
        }
    }
}
