/*
 * Holds a stackable count of catacomb maps. The count is the only value stored in the LootDef.
 * Apply adds it to the player profile, Merge always succeeds by summing counts, and Convert passes
 * it to the new set unchanged. The display uses one fixed sprite and the localized name as the
 * message.
 */
using Renromex.Common;
using RenromexLibs.Common;
using Secure;
using SimpleJSON;
using System;
using System.Linq;
using UnityEngine;

public class LootCatacombMap : ILoot
{
    /// <summary>
    /// Number of maps. Every method serializes, applies, merges or reports this single value.
    /// </summary>
    public int catacombMapQty;

    public LootCatacombMap(int catacombMapQty)
    {
        this.catacombMapQty = catacombMapQty;
    }

    public LootType GetLootType()
    {
        return LootType.CatacombMap;
    }

    public int GetBonusQuantity()
    {
        return 0;
    }

    public LootDef ToRewardDef()
    {
        LootDef def = new LootDef();
        // The count is stored at index 0, which is where FromRewardDef reads it.
        def.Init(GetLootType(), new int[] { catacombMapQty });

        return def;
    }

    public static ILoot FromRewardDef(LootDef from)
    {
        int catacombMapQty = from.intValues[0];

        LootCatacombMap component = new LootCatacombMap(catacombMapQty);
        return component;
    }
    
    public void Apply()
    {
        // Adds the whole count to the player profile in one call.
        PlayerProfile.Instance.AddCatacombMaps(this.catacombMapQty);
    }
    
    public bool Merge(ILoot combine)
    {
        // The cast throws if combine is not a catacomb map entry. Any two such entries merge by
        // adding their counts.
        LootCatacombMap data = (LootCatacombMap)combine;
        this.catacombMapQty += data.catacombMapQty;
        return true;
    }
    
    public void Convert(LootSet newRS, LootSetConvertConfig config)
    {
        // Convert performs no rolling or capping. The same count goes into the new set.
        newRS.AddCatacombMaps(catacombMapQty);
    }

    public int GetQuantity()
    {
        return this.catacombMapQty;
    }

    public string GetName()
    {
        return Localization.Instance.GetText("LootItem.CatacombMap.Name");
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

    public Sprite[] GetSprites()
    {
        LootRewardTheme theme = DataAsset.Instance.def.globalAssets.lootRewardTheme;
        Sprite[] sprites = new Sprite[1];
        {
            sprites[0] = theme.catacombMapSprite;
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
