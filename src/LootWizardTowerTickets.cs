/*
 * Loot holding a count of wizard tower tickets. It is stored in a LootDef as one int value, and
 * Apply adds the count to the profile's wizards tower. Merge adds counts together, so several
 * entries become one. The quantity is always shown.
 */
using System;
using UnityEngine;

public class LootWizardTowerTickets : ILoot
{
    public int qty;

    public LootWizardTowerTickets(int qty)
    {
        this.qty = qty;
    }

    public LootType GetLootType()
    {
        return LootType.WizardTowerTickets;
    }

    public int GetBonusQuantity()
    {
        return 0;
    }

    public LootDef ToRewardDef()
    {
        LootDef def = new LootDef();

        def.Init(
            GetLootType(),
            qty
        );

        return def;
    }

    public static ILoot FromRewardDef(LootDef from)
    {
        // Reads the single value written by ToRewardDef.
        int qty = from.intValues[0];

        LootWizardTowerTickets result = new LootWizardTowerTickets(qty);

        return result;
    }

    public void Apply()
    {
        Secure.PlayerProfile.Instance.wizardsTower.AddWizardTowerTickets(qty);
    }

    /// <summary>
    /// Always merges and returns true. For example, 3 and 2 become 5. The cast throws
    /// InvalidCastException if combine is another loot class.
    /// </summary>
    public bool Merge(ILoot combine)
    {
        LootWizardTowerTickets combineRaw = (LootWizardTowerTickets)combine;
        qty += combineRaw.qty;

        return true;
    }

    /// <summary>
    /// Passes on the merged count, not a per-entry count.
    /// </summary>
    public void Convert(LootSet newRS, LootSetConvertConfig config)
    {
        newRS.AddWizardTowerTickets(qty);
    }

    public int GetQuantity()
    {
        return qty;
    }

    public string GetName()
    {
        return Localization.Instance.GetText("LootItem.WizardTowerTickets.Name");
    }

    public int GetLevel()
    {
        return 0;
    }

    public bool AlwaysDisplayQuantity()
    {
        return true;
    }

    public LootItemSpriteLayout[] GetLayouts()
    {
        return new LootItemSpriteLayout[]
        {
            LootItemSpriteLayout.Icon
        };
    }

    public Sprite[] GetSprites()
    {
        LootRewardTheme theme = DataAsset.Instance.def.globalAssets.lootRewardTheme;
        return new Sprite[]
        {
            theme.wizardTowerTickets
        };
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

}
