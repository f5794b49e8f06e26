/*
 * Holds a stackable count of battle keys. The count is stored as the only value in the LootDef and
 * is passed directly to the hero battle data on Apply. Merge always succeeds by summing counts.
 * Convert copies the count into the new set unchanged.
 */
using System;
using System.Linq;
using SimpleJSON;
using Renromex.Common;
using RenromexLibs.Common;
using Secure;
using UnityEngine;

public class LootBattleKeys : ILoot
{
    /// <summary>
    /// Number of keys. This same value is serialized, applied, merged and displayed.
    /// </summary>
    public int qty;

    public LootBattleKeys( int qty)
    {
        this.qty = qty;
    }

    public LootType GetLootType()
    {
        return LootType.BattleKey;
    }
    public int GetBonusQuantity()
    {
        return 0;
    }

    public LootDef ToRewardDef()
    {
        LootDef def = new LootDef();
        // The single stored value is the key count, read back from index 0 by FromRewardDef.
        def.Init(GetLootType(), new int[] { qty });

        return def;
    }

    public static ILoot FromRewardDef(LootDef from)
    {
        int qty = from.intValues[0];

        return new LootBattleKeys(qty);
    }

    public void Apply()
    {
        // Adds the whole count at once to the player's hero battle data.
        PlayerProfile.Instance.heroBattleData.AddBattleKeys(this.qty);
    }
    
    public bool Merge(ILoot combine)
    {
        // The cast throws if combine is not this class. Any two key entries merge, for example 2
        // and 3 become 5.
        LootBattleKeys data = (LootBattleKeys)combine;
        qty += data.qty;
        return true;
    }
    
    public void Convert(LootSet newRS, LootSetConvertConfig config)
    {
        newRS.AddBattleKeys(this.qty);
    }

    public int GetQuantity()
    {
        return this.qty;
    }

    public string GetName()
    {
        return Localization.Instance.GetText("LootItem.BattleKey.Name");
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
        LootItemSpriteLayout[] layout = new LootItemSpriteLayout[1];

        return layout;
    }

    /// <summary>
    /// Uses one fixed key sprite from the reward theme, regardless of the count.
    /// </summary>
    public Sprite[] GetSprites()
    {
        LootRewardTheme theme = DataAsset.Instance.def.globalAssets.lootRewardTheme;
        Sprite[] sprites = new Sprite[1];
        {
            sprites[0] = theme.battleKey;
        }

        return sprites;
    }

    public string GetItemTitle()
    {
        return string.Empty;
    }

    public string GetItemMessage()
    {
        return this.GetName();
    }

    public string GetItemDescription()
    {
        return string.Empty;
    }
}
