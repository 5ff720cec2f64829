/*
 * Declares an in-app purchase service that is initialized with product ids. Purchase and restore
 * report a success flag and a string through callbacks.
 */
using System;

namespace RALRENOR.Framework
{
    public interface PurchaseService
    {
        void InitService(string[] ProductIds);
        void PurchaseProduct(string ProductId, Action<bool, string> callback);
        string GetPurchasePrice(string ProductId);
        void RestorePurchases(Action<bool, string> callback);
        void StopListeningForRestorePurchases();
    }
}
