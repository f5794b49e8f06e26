/*
 * An item of the shop (DataDefAsset.shopItems): its id, what it costs and in which currency, the
 * loot it gives, the shop tab and picture. A sale item is a cheaper copy of a base item and gives
 * that item's loot. nkID is the item's id in the Ninja Kiwi store. Real-money prices show the
 * store's localized price once the store has loaded it. The loot is stored as loot defs
 * (storedLoot) and rebuilt into lootSet after loading, as QuestDef does.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Renromex.Framework.IAP;
using UnityEngine;

[Serializable]
public class ShopItemDef : ISerializationCallbackReceiver
{
    public int uid;
    public string locCode;
    public float cost;
    public CurrencyType costCurrency;
    public List<LootDef> storedLoot;
    public ShopTab shopTab;
    public Sprite image;
    public bool isSaleItem;
    public int saleBaseItemID;
    public int freeGuildMarks;
    public int nkID;

    [NonSerialized]
    [XmlIgnore]
    [JsonIgnore]
    public LootSet lootSet;

    [OnSerializing]
    void CallOnBeforeSerialize(StreamingContext context)
    {
        this.OnBeforeSerialize();
    }

    [OnDeserialized]
    void CallOnAfterDeserialize(StreamingContext context)
    {
        this.OnAfterDeserialize();
    }

    public void OnBeforeSerialize()
    {
        if (this.lootSet == null)
        {
            this.lootSet = new LootSet(true, AnalyticsManager.LootSources.Shop);
        }

        this.storedLoot = this.lootSet.ConvertToLootDefs();
    }

    public void OnAfterDeserialize()
    {
        this.lootSet = new LootSet(true, AnalyticsManager.LootSources.Shop);
        lootSet.AddRewardDefs(this.storedLoot);
    }

    public string ItemNameLoc
    {
        get { return "ShopItem." + locCode + ".Name"; }
    }

    public string ItemName
    {
        get { return Localization.Instance.GetText(ItemNameLoc); }
    }

    public string GetCostString()
    {
        if (costCurrency == CurrencyType.USD)
        {
            StoreItem storeItem = StoreHelper.storeController.GetStoreItem(uid.ToString());
            if (storeItem != null && !string.IsNullOrEmpty(storeItem.costDisplay))
            {
                return storeItem.costDisplay;
            }
            return "$" + cost.ToString("0.00");
        }
        return cost.ToString("N0");
    }

    /// <summary>
    /// The rewards the purchase gives (lootToAward, already multiplied and given the hero when so).
    /// </summary>
    public string GetDescriptionSpecial(LootSet lootToAward, LootSet baseLootSet, bool multiplied, UnitCode unitCode)
    {
        return lootToAward.FormatRewards();
    }

    public string GetPotionDescription()
    {
        return lootSet.FormatRewards();
    }
}
