/*
 * Holds a bundle of unrolled potions with a minimum count for each rarity. Convert rolls qty
 * single potions and then raises some of them so each minimum is met, passing from Epic down to
 * Uncommon. The item is never applied or merged itself. It reads and writes a LootDef int array in
 * either of two layouts.
 */
using System;
using System.Collections.Generic;
using Secure;
using UnityEngine;
using SmartLocalization;

public class LootMysteryPotion : ILoot
{
    public int qty;
    public int minUncommonQty;
    public int minRareQty;
    public int minSuperRareQty;
    public int minEpicQty;
    public int productID;

    public LootMysteryPotion(int productID, int qty, int minUncommonQty, int minRareQty, int minSuperRareQty, int minEpicQty)
    {
        this.productID = productID;
        this.qty = qty;
        this.minUncommonQty = minUncommonQty;
        this.minRareQty = minRareQty;
        this.minSuperRareQty = minSuperRareQty;
        this.minEpicQty = minEpicQty;
    }

    public LootType GetLootType()
    {
        return LootType.MysteryPotion;
    }

    public LootDef ToRewardDef()
    {
        LootDef lootDef = new LootDef();
        // The values are written as productID, qty, then the four minimums from Uncommon to Epic;
        // the long branch of FromRewardDef reads them back in this same order.
        lootDef.Init(GetLootType(), new int[] { productID, qty, minUncommonQty, minRareQty, minSuperRareQty, minEpicQty });
        return lootDef;
    }

    public static ILoot FromRewardDef(LootDef from) {
        // Three or fewer values means the short layout: the first value is read as the quantity,
        // the second as the product ID, and every minimum is set to zero. A longer array must hold
        // at least six values, or the indexing below throws.
        if(from.intValues.Length <= 3){
            int quantity = from.intValues[0];
            int productID = from.intValues[1];
            LootMysteryPotion loot = new LootMysteryPotion(productID, quantity, 0, 0, 0, 0);
            return loot;
        } else {
            return new LootMysteryPotion(from.intValues[0],
                                         from.intValues[1],
                                         from.intValues[2],
                                         from.intValues[3],
                                         from.intValues[4],
                                         from.intValues[5]);
        }

    }

    #region "ILoot methods"

    /// <summary>
    /// Nothing is granted here; Convert must first turn this item into LootPotion entries.
    /// </summary>
    public void Apply() {
        Debug.LogError("Can't apply mystery potions directly. Need to convert first");
    }

    public bool Merge(ILoot combine) {
        return false;
    }

    #region "Rarity Helpers"

    /// <summary>
    /// Counts potions at or above the given rarity. The foreach casts each entry, so every element
    /// must be a LootPotion or it throws.
    /// </summary>
    private int GetMaxRarityCount(List<ILoot> potions, Rarity rarity) {
        int count = 0;
        foreach(LootPotion potion in potions) {
            if(potion.rarity >= rarity) {
                count++;
            }
        }
        return count;
    }

    private int GetRarityCount(List<ILoot> potions, Rarity rarity) {
        int count = 0;
        foreach(LootPotion potion in potions) {
            if(potion.rarity == rarity) {
                count++;
            }
        }
        return count;
    }

    #endregion

    private void LogQty(string prefix, List<ILoot> potions) {
    }

    /// <summary>
    /// Raises potions below the target rarity up to it until goalQty potions are at or above it,
    /// and moves each upgraded potion into processedPotions. The count covers only potions still in
    /// the list, so potions moved out by an earlier pass are not counted here. Example: five
    /// potions, goalQty 2, one already Epic: count starts at 1, the first non-Epic potion is
    /// upgraded and moved, count becomes 2 and the method returns.
    /// </summary>
    private void UpdateMinRarity(List<ILoot> potions, List<ILoot> processedPotions, Rarity rarity, int goalQty) {
        int count = GetMaxRarityCount(potions, rarity);
        int commonLeft = GetRarityCount(potions, Rarity.Common);
        if(count >= goalQty) {
            return;
        }

        for(int i=0; i<potions.Count; i++) {
            
            LootPotion potion = (LootPotion) potions[i];
            if(potion.rarity < rarity) {
                potion.rarity = rarity;
                count++;
                potions.Remove(potion);
                // Remove shifts later items down one slot, so the index steps back to avoid
                // skipping the next potion.
                i--;
                processedPotions.Add(potion);
                if(count >= goalQty) {
                    return;
                }
            }
        }
    }

    public void Convert(LootSet newRS, LootSetConvertConfig config)
    {
        MysteryPotionDef mysteryDef = DataAsset.Instance.def.formulas.mysteryPotion;
        int benefitIndex = 0;
        // The benefit index is fixed at 0, so every roll in this call uses the same chance type.
        MysteryPotionPointBenefits benefits = mysteryDef.GetBenefits(benefitIndex);
        List<ILoot> potions = new List<ILoot>();
        // Each unit becomes its own LootPotion of quantity 1, so the minimum passes below can
        // upgrade potions one at a time.
        for (int i = 0; i < qty; i++) {
            PotionType potionType = mysteryDef.RollPotionType();
            Rarity rarity = mysteryDef.GetRarityChance(benefits.chanceType).rarityChance.RollRarity();
            potions.Add(new LootPotion(potionType, rarity, 1));
        }

        LogQty("Start", potions);

        List<ILoot> processedPotions = new List<ILoot>();
        // The passes run from highest to lowest rarity. A potion upgraded to Epic has already left
        // the list, so a lower pass cannot pick it again.
        UpdateMinRarity(potions, processedPotions, Rarity.Epic, minEpicQty);
        UpdateMinRarity(potions, processedPotions, Rarity.SuperRare, minSuperRareQty);
        UpdateMinRarity(potions, processedPotions, Rarity.Rare, minRareQty);
        UpdateMinRarity(potions, processedPotions, Rarity.Uncommon, minUncommonQty);
        // Upgraded potions rejoin at the end of the list, after the untouched ones.
        potions.AddRange(processedPotions);

        LogQty("End", potions);

        newRS.Append(potions);
    }
    
    public int GetQuantity()
    {
        return qty;
    }

    public string GetName() {
        return Localization.Instance.GetText("LootItem.MysteryPotion.Name");
    }

    public int GetLevel() {
        return 0;
    }

    public bool AlwaysDisplayQuantity() {
        return true;
    }

    public int GetBonusQuantity() {
        return qty;
    }
    #endregion

    #region Ui
    
    public LootItemSpriteLayout[] GetLayouts()
    {
        return new LootItemSpriteLayout[1];
    }
    public Sprite[] GetSprites()
    {
        LootRewardTheme lootRewardTheme = DataAsset.Instance.def.globalAssets.lootRewardTheme;
        return new Sprite[] { lootRewardTheme.mysteryPotion };
    }
    public string GetItemTitle()
    {
        return string.Empty;
    }

    public string GetItemMessage()
    {
        return GetName();
    }

    public string GetItemDescription()
    {
        return string.Empty;
    }
    #endregion
}
