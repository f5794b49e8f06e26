/*
 * Prepares and records shop purchases keyed by item uid. IsItemMultiplied looks up active multiply
 * sale events for the item's currency group. PerformPrePurchaseMods uses it to build a fresh loot
 * set from a clone of the item's loot, or its base item's loot for sale items, scaled and then
 * adjusted by per-item metadata that SetMetaData or SetMetaDataAlt stored in PlayerPrefs
 * beforehand. ApplyPurchase then adds free guild marks to the awarded loot, records the purchase
 * in the player's shop data, applies per-item effects and reports analytics by uid.
 */
using System;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;
using System.Reflection;

// unreferenced vars - assigned but never accessed
#pragma warning disable 0219

public class TheHonestMerchant
{
    public static bool IsItemOnSale(ShopItemDef itemDef, ref ShopItemDef saleItem)
    {
        int shopID = itemDef.uid;
        ShopSaleGroup group = ShopSaleGroup.Gems;
        bool isGroup = false;

        switch (shopID)
        {
            case 44:
            case 46:
            case 47:
                // gems
                group = ShopSaleGroup.Gems;
                break;
            case 40:
            case 94:
            case 95:
            case 96:
            case 97:
                // gold
                group = ShopSaleGroup.Gold;
                break;
            case 86:
                // guild mark chest
                group = ShopSaleGroup.GuildMarks;
                break;
        }

        if (isGroup)
        {
            List<SKUShopSaleEvent> sales = SKUSettings.Instance.GetActiveSaleEvents(group);
            foreach (var sale in sales)
            {
                if (sale.shopSaleType != ShopSaleType.SalePrice)
                    continue;

                if (sale.applyToAll || sale.applyToo == shopID)
                {
                    saleItem = DataAsset.Instance.def.GetShopSaleItem(itemDef.uid);
                    if (saleItem != null)
                        return true;
                    else
                        return false;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Only uids mapped to a sale group are checked; for any other uid this returns false and
    /// leaves multiplier at the caller's value. The first active Multiply event that applies to all
    /// items or names this uid wins. For example, uid 95 maps to Gold, and an active applyToAll
    /// event with itemMultiplier 1.5 sets multiplier to 1.5.
    /// </summary>
    public static bool IsItemMultiplied(ShopItemDef itemDef, ref float multiplier)
    {
        int shopID = itemDef.uid;
        ShopSaleGroup group = ShopSaleGroup.Gems;
        bool isGroup = false;

        switch (shopID)
        {
            case 44:
            case 46:
            case 47:
                group = ShopSaleGroup.Gems;
                isGroup = true;
                break;
            case 40:
            case 94:
            case 95:
            case 96:
            case 97:
                group = ShopSaleGroup.Gold;
                isGroup = true;
                break;
            case 86:
                group = ShopSaleGroup.GuildMarks;
                isGroup = true;
                break;
        }

        if (isGroup)
        {
            List<SKUShopSaleEvent> sales = SKUSettings.Instance.GetActiveSaleEvents(group);
            foreach (var sale in sales)
            {
                if (sale.shopSaleType != ShopSaleType.Multiply)
                    continue;

                if (sale.applyToAll || sale.applyToo == shopID)
                {
                    multiplier = sale.itemMultiplier;
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Scales gold, platinum and guild-mark entries in place and leaves other loot types unchanged,
    /// which is why callers pass a cloned set. Mathf.RoundToInt rounds halves to even: 1000 gold at
    /// 1.5 becomes 1500, and 5 guild marks at 1.5 give 7.5, which rounds to 8.
    /// </summary>
    public static void ApplyMultiplication(LootSet lootSet, float multiplier)
    {
        List<ILoot> loots = lootSet.loot;

        for (int i = 0; i < loots.Count; i++)
        {
            if (loots[i] is LootGold)
            {
                LootGold loot = (LootGold)loots[i];
                loot.gold = Mathf.RoundToInt(loot.gold * multiplier);
            }
            else if (loots[i] is LootPlatinum)
            {
                LootPlatinum loot = (LootPlatinum)loots[i];
                loot.platinum = Mathf.RoundToInt(loot.platinum * multiplier);
            }
            else if (loots[i] is LootGuildMarks)
            {
                LootGuildMarks loot = (LootGuildMarks)loots[i];
                loot.guildMarks = Mathf.RoundToInt(loot.guildMarks * multiplier);
            }
        }
    }

    /// <summary>
    /// Uses reflection, so any loot type with a public field named heroCode gets the unit code
    /// without those types being listed; entries without such a field are skipped.
    /// </summary>
    public static void ApplyUnitCode(LootSet lootSet, UnitCode unitCode)
    {
        List<ILoot> loots = lootSet.loot;

        for (int i = 0; i < loots.Count; i++)
        {
            ILoot loot = loots[i];
            Type lootType = loot.GetType();
            FieldInfo fieldInfo = lootType.GetField("heroCode");
            if (fieldInfo != null)
                fieldInfo.SetValue(loot, unitCode);
        }
    }

    /// <summary>
    /// The key is [ShopItemID] + "PurchaseMetaData" and the intvalue is UnitCode
    /// </summary>
    /// <param name="itemDef"></param>
    /// <param name="unitCode"></param>
    public static void SetMetaData(ShopItemDef itemDef, UnitCode unitCode)
    {
        // For example, uid 121 gives the key "121PurchaseMetaData". Save writes the preferences to
        // disk at once.
        PlayerPrefs.SetInt(itemDef.uid + "PurchaseMetaData", (int)unitCode);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The key is [ShopItemID] + "PurchaseMetaData" and the stringvalue is the SKU event ID
    /// </summary>
    /// <param name="itemDef"></param>
    /// <param name="skuEventID"></param>
    public static void SetMetaDataAlt(ShopItemDef itemDef, string skuEventID)
    {
        // Shares the key pattern of SetMetaData but stores a string, which the hero-pass case of
        // PerformPrePurchaseMods reads back.
        PlayerPrefs.SetString(itemDef.uid + "PurchaseMetaData", skuEventID);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Returns the loot to award, or null when the metadata a uid needs is missing or no longer
    /// matches an event. The multiplier is applied before the per-item changes, so skins and hero
    /// codes are added to an already scaled set.
    /// </summary>
    public static LootSet PerformPrePurchaseMods(ShopItemDef itemDef)
    {
        LootSet newLootSet = null;

        // Sale items take their loot from the base item. Cloning keeps the shared definitions from
        // being changed by the steps below.
        if (itemDef.isSaleItem)
        {
            ShopItemDef baseItem = DataAsset.Instance.def.GetShopItem(itemDef.saleBaseItemID);
            newLootSet = baseItem.lootSet.Clone();
        }
        else
            newLootSet = itemDef.lootSet.Clone();

        float multiplier = 1.0f;
        if (IsItemMultiplied(itemDef, ref multiplier))
            ApplyMultiplication(newLootSet, multiplier);

        // Metadata must already be stored under this uid's key: the skin uids read an int unit
        // code, and the hero-pass uids read a string event id.
        switch (itemDef.uid)
        {
            case 121:
            case 122:
            case 181:
            case 182:
                UnitCode unitCode = (UnitCode)PlayerPrefs.GetInt(itemDef.uid + "PurchaseMetaData");
                if (unitCode == UnitCode.None)
                    return null;

                UnitSkin skin = UnitSkin.Skin1;
                // Uids 122 and 182 grant the second skin; 121 and 181 grant the first.
                if (itemDef.uid == 122 || itemDef.uid == 182)
                {
                    skin = UnitSkin.Skin2;
                }

                newLootSet.AddSkin(unitCode, skin);
                break;
            case 189:
            case 190:
            case 192:
                //New hero premium pass special
                string skuEventID = PlayerPrefs.GetString(itemDef.uid + "PurchaseMetaData");
                if (skuEventID == null || skuEventID == string.Empty)
                    return null;

                // The event must still exist and be of the new-hero kind; otherwise no loot set is
                // built.
                SKUNewHero skuEvent = SKUSettings.Instance.GetEvent(skuEventID) as SKUNewHero;

                if (skuEvent == null)
                    return null;

                skuEvent.ApplyLootValues(newLootSet);
                break;
            default:
                // Any other uid uses a stored unit code when one is set, stamping it into loot
                // entries through ApplyUnitCode.
                unitCode = (UnitCode)PlayerPrefs.GetInt(itemDef.uid + "PurchaseMetaData");
                if (unitCode != UnitCode.None)
                    ApplyUnitCode(newLootSet, unitCode);
                break;
        }

        return newLootSet;
    }

    /// <summary>
    /// Adds the free guild marks into lootToAward, so the caller's set gains them; for sale items
    /// the amount comes from the base item.
    /// </summary>
    public static void ApplyPurchase(ShopItemDef itemDef, LootSet lootToAward)
    {
        int freeGuildMarks = itemDef.freeGuildMarks;

        if (itemDef.isSaleItem)
        {
            ShopItemDef baseItem = DataAsset.Instance.def.GetShopItem(itemDef.saleBaseItemID);
            freeGuildMarks = baseItem.freeGuildMarks;
        }

        if (freeGuildMarks > 0)
            lootToAward.AddGuildMarks(freeGuildMarks);

        Secure.PlayerProfile.Instance.shopData.ShopItemPurchased(itemDef.uid);
        // Only USD-priced items count towards money spent.
        if (itemDef.costCurrency == CurrencyType.USD)
            Renromex.Framework.Utils.NKDontDestroySingleton<Renromex.Framework.ThingToSaveSpendingAndMissions>.getSingleton().MoneySpent(itemDef.cost);

        switch (itemDef.uid)
        {
            case 49:
                Secure.PlayerProfile.Instance.shopData.PurchasedDailyGemsPack();
                break;
            case 58:
            case 59:
            case 60:
                Secure.PlayerProfile.Instance.shopData.SetStarterPackPurchaseClock();
                break;
            case 120:
                Secure.PlayerProfile.Instance.kitchen.SetDoubleMaxFoodStorage(true);
                break;
            case 71:
            case 72:
            case 73:
            case 74:
            case 75:
            case 76:
            case 77:
            case 78:
            case 79:
            case 80:
            case 81:
            case 82:
            case 83:
            case 84:
            case 85:
                {
                    // Hero packs: the pack matching both this uid and the stored hero code is
                    // marked bought. The loop does not stop at the first match, so if several
                    // match, the last one is used. Analytics receives the soul-stone amount from
                    // the awarded loot.
                    UnitCode unitCode = (UnitCode)PlayerPrefs.GetInt(itemDef.uid + "PurchaseMetaData");
                    HeroPack heroPack = null;
                    foreach (HeroPack pack in Secure.PlayerProfile.Instance.shopData.heroPacks)
                    {
                        if (pack.shopItemID == itemDef.uid && pack.heroCode == unitCode)
                            heroPack = pack;
                    }

                    if (heroPack != null)
                    {
                        heroPack.bought = true;
                        Singleton<AnalyticsManager>.singleton.buyTavernHero(heroPack.heroCode.ToString(), itemDef.cost, TheHonestMerchant.GetLootAmount(lootToAward, LootType.SoulStone));
                    }
                }
                break;
        }

        DoAnalytics(itemDef.uid, lootToAward, itemDef);
    }

    /// <summary>
    /// Reports the purchase to analytics by uid category; uids not listed report nothing. Uid 40
    /// passes its cost as an int in BuyGold's second argument, while the other gold uids pass it as
    /// the third.
    /// </summary>
    private static void DoAnalytics(int shopID, LootSet lootToAward, ShopItemDef itemDef)
    {
        switch (shopID)
        {
            case 40:
                Singleton<AnalyticsManager>.singleton.BuyGold(TheHonestMerchant.GetLootAmount(lootToAward, LootType.Gold), (int)itemDef.cost, 0);
                break;
            case 94:
            case 95:
            case 96:
            case 97:
            case 102:
            case 103:
            case 104:
                Singleton<AnalyticsManager>.singleton.BuyGold(TheHonestMerchant.GetLootAmount(lootToAward, LootType.Gold), 0, itemDef.cost);
                break;
            case 98:
            case 99:
            case 100:
            case 44:
            case 46:
            case 47:
                Singleton<AnalyticsManager>.singleton.BuyGem(TheHonestMerchant.GetLootAmount(lootToAward, LootType.Platinum), itemDef.cost);
                break;
            case 55:
            case 56:
            case 57:
                Singleton<AnalyticsManager>.singleton.BuyChest(itemDef.ItemNameLoc, (int)itemDef.cost);
                break;
            case 68:
            case 69:
            case 70:
                Singleton<AnalyticsManager>.singleton.BuyTrainingPack(itemDef.ItemNameLoc, (int)itemDef.cost);
                break;
            case 65:
            case 66:
            case 67:
            case 87:
            case 88:
            case 89:
            case 90:
            case 91:
            case 92:
            case 93:
                Singleton<AnalyticsManager>.singleton.BuyCraftingPack(itemDef.ItemNameLoc, (int)itemDef.cost);
                break;

        }
    }

    /// <summary>
    /// Sums the quantities of every entry of the given type and returns 0 when none match. For
    /// example, two gold entries of 100 and 250 give 350.
    /// </summary>
    static int GetLootAmount(LootSet lootSet, LootType type)
    {
        int amt = 0;
        List<ILoot> loots = lootSet.loot;

        for (int i = 0; i < loots.Count; i++)
        {
            if (loots[i].GetLootType() == type)
                amt += loots[i].GetQuantity();
        }

        return amt;
    }
}
