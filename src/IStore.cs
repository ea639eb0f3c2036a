/*
 * The static constructor attaches four handlers to StoreEvents, and C# runs it before the first
 * use of any IStore member, so purchase outcomes are heard only once the game has touched IStore.
 * Balance, give, take and buy calls go straight to StoreInventory, and IsPurchased reads any
 * balance above zero as owned. A completed purchase of ".removead" turns ads off, hides the banner
 * and the shop's remove-ad button, then congratulates; other completed purchases open no pop-up.
 * Cancels, store errors and restore results each open a success or error pop-up through PopUp.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Soomla.Store;
using com.ralvetro.services.AdManager;

/// <summary>
/// The game's access to the store: item balances ("vc" is the currency) and real-money purchases,
/// whose outcome arrives through the store's events and is shown in a pop-up.
/// </summary>
public static class IStore
{
    static IStore()
    {
        StoreEvents.OnMarketPurchase += OnMarketPurchase;
        StoreEvents.OnMarketPurchaseCancelled += OnMarketPurchaseCancelled;
        StoreEvents.OnUnexpectedStoreError += OnUnexpectedStoreError;
        StoreEvents.OnRestoreTransactionsFinished += OnRestoreTransactionsFinished;
    }

    public static int GetBalance(string itemId)
    {
        return StoreInventory.GetItemBalance(itemId);
    }

    public static void Give(string itemId, int amount)
    {
        StoreInventory.GiveItem(itemId, amount);
    }

    public static void Take(string itemId, int amount)
    {
        StoreInventory.TakeItem(itemId, amount);
    }

    public static bool IsPurchased(string itemId)
    {
        // A balance of 1 or more counts as bought; 0 or below counts as not bought.
        return StoreInventory.GetItemBalance(itemId) > 0;
    }

    public static void Buy(string itemId)
    {
        StoreInventory.BuyItem(itemId);
    }

    public static void Restore()
    {
        SoomlaStore.RestoreTransactions();
    }

    static void OnMarketPurchase(PurchasableVirtualItem item, string payload, Dictionary<string, string> extra)
    {
        if (item.ItemId == ".removead")
        {
            AdManager.RemoveAd(true);
            AdManager.HideBannerAd();
            // The shop's scene manager is absent when the purchase completes outside that scene;
            // the ad settings above change either way.
            if (PurchaseSceneManager.Instance != null)
            {
                PurchaseSceneManager.Instance.removeAdButton.SetActive(false);
            }
            PopUp(() => Messages.congratulation, () => Messages.removed_all_ad, Notification.TYPE.SUCCESS);
        }
    }

    static void OnMarketPurchaseCancelled(PurchasableVirtualItem item)
    {
        PopUp(() => Messages.oops, () => Messages.there_was_a_problem_during_purchase, Notification.TYPE.ERROR);
    }

    static void OnUnexpectedStoreError(int errorCode)
    {
        // The error code is not used: every store error gives the same message as a cancelled
        // purchase.
        PopUp(() => Messages.oops, () => Messages.there_was_a_problem_during_purchase, Notification.TYPE.ERROR);
    }

    static void OnRestoreTransactionsFinished(bool success)
    {
        if (success)
        {
            PopUp(() => Messages.congratulation, () => Messages.restored_all_items, Notification.TYPE.SUCCESS);
        }
        else
        {
            PopUp(() => Messages.oops, () => Messages.there_was_a_problem_during_restore_purchase, Notification.TYPE.ERROR);
        }
    }

    /// <summary>
    /// Expressions instead of strings make each key the field's own name: () =&gt; Messages.oops
    /// becomes "oops", whose current text Localize then reads.
    /// </summary>
    static void PopUp(Expression<Func<string>> title, Expression<Func<string>> description, Notification.TYPE type)
    {
        Notification.Instance.OpenPopUp(Localize.Instance.GetTextValue(Localize.GetMemberName(title)),
            Localize.Instance.GetTextValue(Localize.GetMemberName(description)), type);
    }
}
