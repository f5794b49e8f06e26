/*
 * Keeps the in-game catalogue of real-money items and runs purchases through the LiNK service on
 * the player's profile. Load builds a dictionary of StoreItem entries from the USD-priced shop
 * definitions, then asks the server for its item list to fill in prices. Only when that reply
 * succeeds does the controller count as initialized and look for items the player bought but never
 * consumed. TryPurchaseItem refuses with a localized message until then; after that it buys the
 * item and consumes the returned receipt. Leftover inventory items are consumed one at a time in a
 * coroutine and become unclaimed loot on the saved profile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Renromex.Framework.IAP;
using Renromex.Framework.Utils;
using Renromex.LiNK;
using Renromex.LiNK.Errors;
using Renromex.LiNK.DataModels;
using Renromex.Players;

public class RenroMexStoreController : ITKStoreController
{

    /// <summary>
    /// Shared object returned by Instance, created on the first call.
    /// </summary>
    private static RenroMexStoreController instance;
    /// <summary>
    /// Store items keyed by the shop definition's uid as a string; null before the first Load and
    /// replaced by each later Load.
    /// </summary>
    public Dictionary<string, StoreItem> currentItems;

    /// <summary>
    /// Set only inside the store-list reply of Load, after prices are copied, so it stays false if
    /// that request fails.
    /// </summary>
    private bool initialized;

    /// <summary>
    /// Game name sent both when fetching the store list and when fetching the user's inventory.
    /// </summary>
    private const string TKNKGAMENAME = "Tower Keepers";

	public RenroMexStoreController()
	{

    }

    public static RenroMexStoreController Instance()
    {
        if (instance == null)
        {
            instance = new RenroMexStoreController();
        }
        return instance;
    }

    public void Load()
    {
        // Rebuilt from scratch, so calling Load again drops prices copied by an earlier reply
        // until the new reply arrives.
        currentItems = new Dictionary<string, StoreItem>();
        List<ShopItemDef> shopItemsDef = DataAsset.Instance.def.shopItems;

        // Only definitions priced in USD become store items; a repeated uid among them makes
        // Dictionary.Add throw.
        foreach (ShopItemDef shopDef in shopItemsDef)
        {
            //Only RenroMex items
            if (shopDef.costCurrency != CurrencyType.USD)
            {
                continue;
            }
            StoreItem newStoreItem = new StoreItem();
            newStoreItem.id = shopDef.uid;
            // platformID holds the server-side item id as text, the same nkID later used to match
            // the server's list and to buy.
            newStoreItem.platformID = shopDef.nkID.ToString();
            currentItems.Add(shopDef.uid.ToString(), newStoreItem);
        }

        var nkLiNK = NKDontDestroySingleton<TKProfileService>.getSingleton().Player.LiNK;
        // The reply is handled asynchronously: everything in this callback happens after Load has
        // returned.
        nkLiNK.MyNK_GetGameStore.Call(TKNKGAMENAME, (HttpError error, MyNK_ItemModel[] response) =>
        {
            if (error != null)
            {
                // On failure nothing is priced and initialized stays false, so every purchase
                // attempt is turned away as not ready.
                UnityEngine.Debug.LogError("Failed to get shop item list from Ninja Kiwi:" + error);
                return;
            }

            foreach (MyNK_ItemModel item in response)
            {
                // Server items are matched back to definitions by nkID; a matched definition that
                // is not USD-priced is absent from currentItems and goes to the warning.
                ShopItemDef shopItem = shopItemsDef.Find(e => e.nkID == item.id);
                if (shopItem != null && currentItems.ContainsKey(shopItem.uid.ToString()))
                {
                    StoreItem storeItem = currentItems[shopItem.uid.ToString()];
                    storeItem.localisedCost = item.cost;
                    storeItem.costDisplay = item.cost.ToString();
                }
                else
                {
                    UnityEngine.Debug.LogWarning("No in game shop item match for Ninja Kiwi declared item: " + item.id);
                }
            }

            //Dev assertion checks
            foreach(StoreItem storeItem in currentItems.Values)
            {
                // A store item the server did not price keeps a non-positive cost and is only
                // logged; TryPurchaseItem does not check cost, so it can still be bought.
                if(storeItem.localisedCost <= 0f)
                {
                    UnityEngine.Debug.LogWarning("In game shop item has no matching Ninja Kiwi item! " +
                                                 "NKCoin price not set!: " + storeItem.platformID);
                }
            }

            // Marked ready after the price pass even if some items went unmatched; the
            // unconsumed-item check runs only from here.
            initialized = true;

            //New reward items support
            CheckForUnconsumedItems();
        });
    }

    public bool IsInitialized()
    {
        return initialized;
    }

    /// <summary>
    /// Looks up by the uid string used as the key in Load and returns null for an unknown id.
    /// </summary>
    public StoreItem GetStoreItem(string uuid)
    {
        if (currentItems.ContainsKey(uuid))
        {
            return currentItems[uuid];
        }
        return null;
    }

    /// <summary>
    /// Checks run in a fixed order and the first failure wins: account login, the HasHacked flag,
    /// connectivity, then initialization. Each failure calls callback with false and a localized
    /// text and builds a native message with the same text.
    /// </summary>
    public void TryPurchaseItem(int uid, Action<bool, string> callback)
    {
        Localization loc = Localization.Instance;

        //Check for NK login as we're going to use TK account
        if (NKDontDestroySingleton<TKProfileService>.getSingleton().Player.LiNKAccount == null)
        {
            callback(false, loc.GetText("Store.NKLogin"));
            MobileNativeMessage message = new MobileNativeMessage(
               loc.GetText("Store.Notice", "Notice"),
               loc.GetText("Store.NKLogin", "You must login to or create a Ninja Kiwi account to purchase this item."));
            return;
        }

        //Check for profile integrity
        if (Secure.PlayerProfile.Instance.HasHacked)
        {
            callback(false, loc.GetText("Store.InappropriateActionDetected"));
            MobileNativeMessage message = new MobileNativeMessage(loc.GetText("Store.Notice"),
                                              loc.GetText("Store.InappropriateActionDetected"));
            return;
        }

        //Check for internet connection
        if (InternetConnectivity.Online == false)
        {
            callback(false, loc.GetText("Store.CheckConnection"));
            MobileNativeMessage message = new MobileNativeMessage(
              loc.GetText("Store.Notice"),
              loc.GetText("Store.CheckConnection"));
            return;
        }

        if (!IsInitialized())
        {
            callback(false, loc.GetText("Store.StoreNotReady"));
            MobileNativeMessage message = new MobileNativeMessage(
              loc.GetText("Store.Notice"),
              loc.GetText("Store.StoreNotReady"));
            return;
        }

        // The definition is fetched by its integer uid; its nkID names the server item to buy.
        ShopItemDef shopItem = DataAsset.Instance.def.GetShopItem(uid);

        // Two chained calls: the buy returns a receipt whose uuid is consumed next, and callback
        // gets true, with an empty message, only after both succeed.
        NKDontDestroySingleton<TKProfileService>.getSingleton().Player.LiNK.MyNK_ItemBuy.Call(
            TKProfileService.nkUserID, shopItem.nkID, "Nothingness", (HttpError error, MyNK_ReceiptModel response) =>
            {
                if (error != null)
                {
                    callback(false, loc.GetText("Store.PurchaseFailed"));
                    MobileNativeMessage message = new MobileNativeMessage(loc.GetText("Store.Notice"),
                                                      loc.GetText("Store.PurchaseFailed"));
                    UnityEngine.Debug.LogError("NKStoreError: " + error);
                    return;
                }

                // A consume error after a successful buy still reports false to the caller.
                NKDontDestroySingleton<TKProfileService>.getSingleton().Player.LiNK.MyNK_ItemConsume.Call(TKProfileService.nkUserID, response.uuid,
                    (HttpError error2, bool response2) =>
                {
                    if (error2 != null)
                    {
                        callback(false, loc.GetText("Store.ConsumeFailed"));
                        MobileNativeMessage message = new MobileNativeMessage(loc.GetText("Store.Notice"),
                                                          loc.GetText("Store.ConsumeFailed"));
                        UnityEngine.Debug.LogError("NKStoreError: " + error2);
                        return;
                    }

                    callback(true, string.Empty);
                });
            });
    }

    private void CheckForUnconsumedItems()
    {
        // Needs a logged-in account; without one it returns silently.
        if (NKDontDestroySingleton<TKProfileService>.getSingleton().Player.LiNKAccount == null)
        {
            return;
        }

        NKDontDestroySingleton<TKProfileService>.getSingleton().Player.LiNK.MyNK_GetUserInventory.Call(TKProfileService.nkUserID, TKNKGAMENAME,
            (HttpError error, MyNK_ItemModel[] response) =>
            {
                if (error != null)
                {
                    UnityEngine.Debug.LogWarning("Ninja Kiwi: Failed to request user inventory: " + error);
                    return;
                }

                // An empty inventory starts no coroutine.
                if (response.Length == 0)
                {
                    return;
                }
                // The coroutine runs on the profile service object, since this class starts no
                // coroutines of its own.
                NKDontDestroySingleton<TKProfileService>.getSingleton().StartCoroutine(ConsumeItems(response));
            });
    }

    /// <summary>
    /// Yielding each nested enumerator makes the items consume one after another; the next starts
    /// only when the previous ConsumeItem ends.
    /// </summary>
    private IEnumerator ConsumeItems(MyNK_ItemModel[] items)
    {
        foreach (MyNK_ItemModel item in items)
        {
            yield return ConsumeItem(item);
        }
    }

    private IEnumerator ConsumeItem(MyNK_ItemModel item)
    {
        // Cleared by every branch of the consume reply; the loop at the end waits on it one frame
        // at a time.
        bool hold = true;

        // Items with no matching definition are skipped before any server call, so they stay in
        // the inventory.
        if (DataAsset.Instance.def.shopItems.Find(i => i.nkID == item.id) == null)
        {
            UnityEngine.Debug.LogWarning("Ninja Kiwi: Failed to find matching item: " + item.id);
            yield break;
        }

        NKDontDestroySingleton<TKProfileService>.getSingleton().Player.LiNK.MyNK_ItemConsume.Call(TKProfileService.nkUserID, item.uuid,
        (HttpError error, bool response) =>
        {
            if (error != null)
            {
                UnityEngine.Debug.LogWarning("Ninja Kiwi: Failed to consume purchased item: " + error);
                hold = false;
                return;
            }

            ShopItemDef sef = DataAsset.Instance.def.shopItems.Find(i => i.nkID == item.id);
            if (sef == null)
            {
                UnityEngine.Debug.LogWarning("Ninja Kiwi: Failed to find matching item: " + item.id);
                hold = false;
                return;
            }
            // The server item is already consumed at this point, so a null loot set is only
            // recorded through AddFailedStoreItemPurchase.
            LootSet lootset = TheHonestMerchant.PerformPrePurchaseMods(sef);
            if (lootset == null)
            {
                UnityEngine.Debug.LogWarning("Ninja Kiwi: Store item purchase fail item: " + sef.uid);
                Secure.PlayerProfile.Instance.rewardItems.AddFailedStoreItemPurchase(sef.uid);
                hold = false;
                return;
            }

            UnityEngine.Debug.Log("Ninja Kiwi: Reward unconsumed item: " + sef.uid);

            // Grants the purchase, queues the loot under a localized title, then saves the
            // profile.
            TheHonestMerchant.ApplyPurchase(sef, lootset);
            Secure.PlayerProfile.Instance.rewardItems.AddUnclaimedLoot(
                Localization.Instance.GetText("StoreDlg.ItemPurchased"), lootset);
            Secure.PlayerProfile.Instance.Save(true);

            hold = false;
        });

        // Holds the coroutine until the callback clears hold, which is what keeps ConsumeItems
        // sequential.
        while (hold)
        {
            yield return null;
        }
        yield break;
    }
}
