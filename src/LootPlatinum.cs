/*
 * Wraps an amount of platinum as a loot entry. It reads and writes a one-value LootDef, credits
 * the profile through AddMetal when applied, and adds the amount unchanged to a target loot set on
 * conversion. Entries merge by adding their amounts.
 */
using System;
using Secure;
using UnityEngine;
using SmartLocalization;

public class LootPlatinum : ILoot
{
    public int platinum;

    public LootPlatinum(int platinum)
    {
        this.platinum = platinum;
    }

    #region ILoot methods

    public LootType GetLootType()
    {
        return LootType.Platinum;
    }

    /// <summary>
    /// Platinum carries no bonus amount; GetQuantity alone reports the amount.
    /// </summary>
    public int GetBonusQuantity()
    {
        return 0;
    }

    public LootDef ToRewardDef()
    {
        LootDef lootDef = new LootDef();
        lootDef.Init(GetLootType(), new int[] { platinum });
        return lootDef;
    }
    public static ILoot FromRewardDef(LootDef from)
    {
        int quantity = from.intValues[0];
        LootPlatinum loot = new LootPlatinum(quantity);
        return loot;
    }

    public void Apply()
    {
        PlayerProfile.Instance.AddMetal(platinum);
    }

    public bool Merge(ILoot combine)
    {
        // The cast requires the argument to be a LootPlatinum, or it throws. The amounts add, and
        // every platinum entry returns true.
        LootPlatinum lootPlatinum = (LootPlatinum)combine;
        platinum += lootPlatinum.platinum;
        return true;
    }

    public void Convert(LootSet newRS, LootSetConvertConfig config)
    {
        newRS.AddPlatinum(platinum);
    }
    
    public int GetQuantity()
    {
        return platinum;
    }

    public string GetName() {
        return Localization.Instance.GetText("LootItem.Gems.Name");
    }

    public int GetLevel() {
        return 0;
    }

    public bool AlwaysDisplayQuantity() {
        return true;
    }
    #endregion

    #region Ui
    /// <summary>
    /// Returns a single-element array holding the enum's default value, paired with the one sprite
    /// from GetSprites.
    /// </summary>
    public LootItemSpriteLayout[] GetLayouts()
    {
        return new LootItemSpriteLayout[1];
    }
    public Sprite[] GetSprites()
    {
        LootRewardTheme lootRewardTheme = DataAsset.Instance.def.globalAssets.lootRewardTheme;
        return new Sprite[] { lootRewardTheme.platinumSprite };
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
