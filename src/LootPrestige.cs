/*
 * Wraps an amount of prestige as a loot entry. It reads and writes a single-value LootDef, adds to
 * the hero battle data when applied, and passes the amount unchanged into a target loot set on
 * conversion.
 */
using System;
using Secure;
using UnityEngine;
using SmartLocalization;

public class LootPrestige : ILoot
{
    public int prestige;

    public LootPrestige(int prestige)
    {
        this.prestige = prestige;
    }

    #region ILoot methods

    public LootType GetLootType()
    {
        return LootType.Prestige;
    }

    public int GetBonusQuantity()
    {
        return 0;
    }

    public LootDef ToRewardDef()
    {
        LootDef lootDef = new LootDef();
        lootDef.Init(GetLootType(), new int[] { prestige });
        return lootDef;
    }
    public static ILoot FromRewardDef(LootDef from)
    {
        // Only the first value is read; any extra values in the LootDef are ignored.
        int quantity = from.intValues[0];
        LootPrestige loot = new LootPrestige(quantity);
        return loot;
    }

    public void Apply()
    {
        PlayerProfile.Instance.heroBattleData.AddPrestige(prestige);
    }

    /// <summary>
    /// Returns false for every argument, so prestige entries are never combined.
    /// </summary>
    public bool Merge(ILoot combine)
    {
        return false;
    }

    public void Convert(LootSet newRS, LootSetConvertConfig config)
    {
        newRS.AddPrestige(prestige);
    }
    
    public int GetQuantity()
    {
        return prestige;
    }

    public string GetName() {
        return Localization.Instance.GetText("LootItem.Prestige.Name");
    }

    public int GetLevel() {
        return 0;
    }

    public bool AlwaysDisplayQuantity() {
        return true;
    }
    #endregion

    #region Ui
    public LootItemSpriteLayout[] GetLayouts()
    {
        // Returns one slot holding the enum's default value, matching the single sprite that
        // GetSprites returns.
        return new LootItemSpriteLayout[1];
    }
    public Sprite[] GetSprites()
    {
        LootRewardTheme lootRewardTheme = DataAsset.Instance.def.globalAssets.lootRewardTheme;
        return new Sprite[] { lootRewardTheme.prestige };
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
