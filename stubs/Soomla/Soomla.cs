// Stand-in for the Soomla Store billing plug-in: balances in PlayerPrefs; a real-money purchase answers unpaid; a restore brings nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
    public class VirtualItem
    {
        public string ItemId { get; }
        public VirtualItem(string itemId) { ItemId = itemId; }
    }

    public class VirtualCurrency : VirtualItem { public VirtualCurrency(string itemId) : base(itemId) { } }
    public class PurchasableVirtualItem : VirtualItem { public PurchasableVirtualItem(string itemId) : base(itemId) { } }
    public class VirtualGood : PurchasableVirtualItem { public VirtualGood(string itemId) : base(itemId) { } }

    /// <summary>The store's callbacks; only the store raises them.</summary>
    public static class StoreEvents
    {
        public static event Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged;
        public static event Action<VirtualGood, int, int> OnGoodBalanceChanged;
        public static event Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
        public static event Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
        public static event Action OnRestoreTransactionsStarted;
        public static event Action<bool> OnRestoreTransactionsFinished;
        public static event Action<int> OnUnexpectedStoreError;

        internal static void BalanceChanged(string itemId, int balance, int added)
        {
            // Only the id "vc" counts as currency here; every other id is reported as a good, with
            // no store asset list behind it.
            if (itemId == "vc") OnCurrencyBalanceChanged?.Invoke(new VirtualCurrency(itemId), balance, added);
            else OnGoodBalanceChanged?.Invoke(new VirtualGood(itemId), balance, added);
        }

        internal static void Purchase(string itemId, bool paid)
        {
            if (paid) OnMarketPurchase?.Invoke(new PurchasableVirtualItem(itemId), "", new Dictionary<string, string>());
            else OnMarketPurchaseCancelled?.Invoke(new PurchasableVirtualItem(itemId));
        }

        internal static void Restore()
        {
            OnRestoreTransactionsStarted?.Invoke();
            OnRestoreTransactionsFinished?.Invoke(true);
        }
    }

    public static class StoreInventory
    {
        internal const string KEY = "soomla_balance_";

        /// <summary>
        /// An unknown id reads as 0 here, whereas Soomla throws VirtualItemNotFoundException for an
        /// item its store assets do not define.
        /// </summary>
        public static int GetItemBalance(string itemId) => PlayerPrefs.GetInt(KEY + itemId);

        public static void GiveItem(string itemId, int amount) => SetBalance(itemId, GetItemBalance(itemId) + amount);

        public static void TakeItem(string itemId, int amount) => SetBalance(itemId, Math.Max(0, GetItemBalance(itemId) - amount));

        static void SetBalance(string itemId, int balance)
        {
            int old = GetItemBalance(itemId);
            PlayerPrefs.SetInt(KEY + itemId, balance);
            StoreEvents.BalanceChanged(itemId, balance, balance - old);
        }

        /// <summary>A real-money purchase through the market: the billing service answers unpaid.</summary>
        public static void BuyItem(string itemId)
        {
            Console.WriteLine("Billing: " + itemId + " not paid");
            StoreEvents.Purchase(itemId, false);
        }
    }

    public static class SoomlaStore
    {
        /// <summary>Nothing was ever paid, so nothing is brought back.</summary>
        public static void RestoreTransactions() => StoreEvents.Restore();

        /// <summary>For tests only: records a paid purchase of the item.</summary>
        public static void TestRecordPurchase(string itemId)
        {
            PlayerPrefs.SetInt(StoreInventory.KEY + itemId, 1);
            StoreEvents.Purchase(itemId, true);
        }
    }
}
