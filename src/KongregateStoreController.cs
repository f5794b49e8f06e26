using Secure;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Renromex.Framework.IAP;

using Renromex.Framework.Utils;
using Renromex.Framework;

public class KongregateStoreController : ITKStoreController
{

    private static KongregateStoreController instance;

    public Dictionary<string, StoreItem> currentItems;
    private bool initialized = false;

    public KongregateStoreController() { }

    public static KongregateStoreController Instance()
    {
        if (instance == null)
            instance = new KongregateStoreController();

        return instance;
    }

    public void Load()
    {
        currentItems = new Dictionary<string, StoreItem>();

        var shopItems = DataAsset.Instance.def.shopItems;
        foreach (ShopItemDef item in shopItems)
        {
            if (item.costCurrency == CurrencyType.USD)
            {
                StoreItem newItem = new StoreItem();
                newItem.id = item.uid;
                newItem.platformID = (APPIDENT + item.uid);
                currentItems.Add(newItem.platformID, newItem);
            }
        }

        //Get Item List
        KongregateAPIBehaviour.instance.RequestItemList(RequestItemCallback);
    }

    const string APPIDENT = "com.renromex.towerkeepers.";

    private void RequestItemCallback(bool success, List<KongStoreItem> items)
    {
        if (!success)
        {
            Debug.LogError("FAILED TO GET ITEM LIST FROM KONGREGATE");
            return;
        }


        //Fill Missing Data
        foreach (KongStoreItem item in items)
        {
            if (currentItems.ContainsKey(item.identifier))
            {
                StoreItem storeItem = currentItems[item.identifier];
                storeItem.localisedCost = item.kredCost;
                storeItem.costDisplay = item.kredCost.ToString();
            }
            else
            {
                Debug.LogWarning("No in game item match for kong declared item: " + item.identifier);
            }
        }

        //Report all items in shop
        var itemIt = currentItems.Values.GetEnumerator();
        while (itemIt.MoveNext())
        {
            StoreItem item = itemIt.Current;
            if (item.localisedCost <= 0)
            {
                Debug.LogWarning("In game item has no matching Kong item! Kong Kred price not set!: " + item.platformID);
            }
        }


        initialized = true;

        //Ensure no items are unconsumed in character inventory
        CheckForUnconsumedItems();
    }


    public bool IsInitialized()
    {
        return initialized;
    }

    public StoreItem GetStoreItem(string uuid)
    {
        string compositeID = APPIDENT + uuid;
        if (currentItems.ContainsKey(compositeID))
        {
            return currentItems[compositeID];
        }
        return null;
    }


    public void TryPurchaseItem(int uid, System.Action<bool, string> callback)
    {
        Localization loc = Localization.Instance;
        StoreItem item = GetStoreItem(uid.ToString());
        if (item == null)
        {
            callback(false, loc.GetText("Store.SomethingWentWrong"));
            new MobileNativeMessage(loc.GetText("Store.Notice"), loc.GetText("Store.SomethingWentWrong"));
            return;
        }

		if(PlayerProfile.Instance.HasHacked)
        {
            callback(false, loc.GetText("Store.InappropriateActionDetected"));
			new MobileNativeMessage(loc.GetText("Store.Notice"), loc.GetText("Store.InappropriateActionDetected"));
			return;
		}

		if (!InternetConnectivity.Online)
        {
            callback(false, loc.GetText("Store.CheckConnection"));
            new MobileNativeMessage(loc.GetText("Store.Notice"), loc.GetText("Store.CheckConnection"));
            return;
        }

        if (!IsInitialized())
        {
            callback(false, loc.GetText("Store.StoreNotReady"));
            new MobileNativeMessage(loc.GetText("Store.Notice"), loc.GetText("Store.StoreNotReady"));
            return;
        }

        if (KongregateAPIBehaviour.instance.IsGuest())
        {
            callback(false, loc.GetText("Store.KongLogin"));
            MobileNativeMessage m = new MobileNativeMessage(
                loc.GetText("Store.Notice"),
                loc.GetText("Store.KongLogin"));
            m.OnComplete += KongregateAPIBehaviour.instance.ShowRegistrationBox;
            return;
        }

        string itemPlatformID = APPIDENT + uid;
        KongregateAPIBehaviour.instance.PurchaseItem(itemPlatformID, (bool purchaseSuccess) =>
        {
            if (!purchaseSuccess)
            {
                callback(false, loc.GetText("Store.PurchaseFailed"));
                new MobileNativeMessage(loc.GetText("Store.Notice"), loc.GetText("Store.PurchaseFailed"));
                return;
            }

            //Item is purchased: Now consume it.
            KongregateAPIBehaviour.instance.RequestUserItemList((bool requestListSuccess, List<KongStoreItem> items) =>
            {
                if (!requestListSuccess) {
                    callback(false, loc.GetText("Store.InventoryRequestFailed"));
                    new MobileNativeMessage(loc.GetText("Store.Notice"), loc.GetText("Store.InventoryRequestFailed"));
                    return;
                }

                KongStoreItem match = items.Find(it => { return it.identifier == itemPlatformID; });
                if (match == null) {
                    callback(false, loc.GetText("Store.ItemNotInInventory"));
                    new MobileNativeMessage(loc.GetText("Store.Notice"), loc.GetText("Store.ItemNotInInventory"));
                    return;
                }

                KongregateAPIBehaviour.instance.ConsumeItem(match.id, (bool consumeSuccess) =>
                {
                    if (!consumeSuccess) {
                        callback(false, loc.GetText("Store.ConsumeFailed"));
                        new MobileNativeMessage(loc.GetText("Store.Notice"), loc.GetText("Store.ConsumeFailed"));
                        return;
                    }

                    callback(true, string.Empty);
                });
            });
        });
    }


    private void CheckForUnconsumedItems()
    {
		KongregateAPIBehaviour.instance.RequestUserItemList( (bool requestListSuccess, List<KongStoreItem> items) => {
			if (!requestListSuccess)
            {
                Debug.LogWarning("Kong: Failed to request user inventory.");
                return;
            }

            if (items.Count == 0)
            {
                return;
            }

            NKDontDestroySingleton<TKProfileService>.getSingleton().StartCoroutine(ConsumeItems(items));
        });
    }

    IEnumerator ConsumeItems(List<KongStoreItem> items)
    {
        foreach (KongStoreItem item in items)
        {
            yield return ConsumeItem(item);
        }
    }

    IEnumerator ConsumeItem(KongStoreItem item)
    {
        bool hold = true;
        KongregateAPIBehaviour.instance.ConsumeItem(item.id, (bool consumeSuccess) =>
        {
            if (!consumeSuccess)
            {
                Debug.LogWarning("Kong: Failed to consume purchased item.");
                hold = false;
                return;
            }

            StoreItem storeItem;
            if (!currentItems.TryGetValue(item.identifier, out storeItem))
            {
                Debug.LogWarning("Kong: Failed to find matching item: " + item.identifier);
                hold = false;
                return;
            }
            ShopItemDef itemDef = DataAsset.Instance.def.GetShopItem(storeItem.id);

            if (itemDef == null)
            {
                Debug.LogWarning("Kong: Failed to find matching item: " + item.identifier);
                hold = false;
                return;
            }

            LootSet rewards = TheHonestMerchant.PerformPrePurchaseMods(itemDef);
            if (rewards == null)
            {
                Debug.LogWarning("Kong: Store item purchase fail item: " + itemDef.uid);
                PlayerProfile.Instance.rewardItems.AddFailedStoreItemPurchase(itemDef.uid);
                hold = false;
                return;
            }

            Debug.Log("Kong: Reward unconsumed item: " + itemDef.uid);

            TheHonestMerchant.ApplyPurchase(itemDef, rewards);

            PlayerProfile.Instance.rewardItems.AddUnclaimedLoot(Localization.Instance.GetText("StoreDlg.ItemPurchased"), rewards);
            PlayerProfile.Instance.Save(true);

            hold = false;
        });

        while (hold)
            yield return null;
    }
}
