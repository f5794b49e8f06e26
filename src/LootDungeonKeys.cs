/*
 * Holds a stackable count of dungeon keys. The count is the only value in the LootDef. Apply adds
 * it to the player profile, Merge always succeeds by summing counts, and Convert passes it to the
 * new set unchanged. The display uses one fixed key sprite, and the localized name serves as the
 * message.
 */
using System;
using System.Linq;
using SimpleJSON;
using Renromex.Common;
using RenromexLibs.Common;
using Secure;
using UnityEngine;

public class LootDungeonKeys : ILoot
{
    /// <summary>
    /// Number of keys. Every operation in this class serializes, applies, merges or reports only
    /// this value.
    /// </summary>
    public int keys;

    public LootDungeonKeys(int keys)
    {
        this.keys = keys;
    }

    public LootType GetLootType()
    {
        return LootType.DungeonKeys;
    }
    public int GetBonusQuantity()
    {
        return 0;
    }
    public LootDef ToRewardDef()
    {
        LootDef def = new LootDef();
        // The count is stored at index 0, which is where FromRewardDef reads it.
        def.Init(GetLootType(), new int[] { keys });

        return def;
    }

    public static ILoot FromRewardDef(LootDef from)
    {
        int keys = from.intValues[0];
        LootDungeonKeys rewardKeys = new LootDungeonKeys(keys);

        return rewardKeys;
    }
    
    public void Apply()
    {
        // Adds the whole count to the player profile in one call.
        PlayerProfile.Instance.AddDungeonKeys(this.keys);
    }
    
    public bool Merge(ILoot combine)
    {
        // The cast throws if combine is another loot type. Any two dungeon key entries merge, for
        // example 1 and 4 become 5.
        LootDungeonKeys data = (LootDungeonKeys)combine;
        keys += data.keys;
        return true;
    }
    
    public void Convert(LootSet newRS, LootSetConvertConfig config)
    {
        // Convert performs no rolling or adjustment. The count passes through as it is.
        newRS.AddDungeonKeys(this.keys);
    }

    public int GetQuantity()
    {
        return this.keys;
    }

    public string GetName()
    {
        return Localization.Instance.GetText("LootItem.DungeonKeys.Name");
    }
    
    public int GetLevel()
    {
        return 0;
    }

    public bool AlwaysDisplayQuantity()
    {
        return false;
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
            sprites[0] = theme.dungeonKeys;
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
