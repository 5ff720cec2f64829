// Stand-in for the app store (a billing service, not here): a purchase request is logged and
// answered unpaid, so nothing is ever bought or unlocked through it.
using UnityEngine;

namespace Store
{
    public static class AppStore
    {
        /// <summary>
        /// Logs the request and answers whether it was paid: never.
        /// </summary>
        public static bool RequestPurchase(string item, int price)
        {
            Debug.Log("App store: purchase of " + item + " for " + price + " requested; not paid");
            return false;
        }
    }
}
