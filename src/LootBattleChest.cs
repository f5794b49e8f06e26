/*
 * Represents a single battle chest of one rarity. Each instance stands for exactly one chest.
 * GetQuantity returns 1, Apply and Convert each add a count of 1, and Merge never combines
 * entries, so several chests remain separate entries. The LootDef holds only the rarity as an int.
 * GetSprites picks the chest image by rarity, and the item message names that rarity.
 */
using System;
using System.Linq;
using SimpleJSON;
using Renromex.Common;
using RenromexLibs.Common;
using Secure;
using UnityEngine;

public class LootBattleChest : ILoot
{
    /// <summary>
    /// Chooses the chest image and the message text, and is the only value saved in the LootDef.
    /// </summary>
    public BattleChestRarity rarity;

    public LootBattleChest( BattleChestRarity rarity)
    {
        this.rarity = rarity;
    }

    public LootType GetLootType()
    {
        return LootType.BattleChest;
    }

    public int GetBonusQuantity()
    {
        return 0;
    }

    public LootDef ToRewardDef()
    {
        LootDef def = new LootDef();
        def.Init(GetLootType(), new int[] { (int)this.rarity });

        return def;
    }

    public static ILoot FromRewardDef(LootDef from)
    {
        // The int is cast back to BattleChestRarity without any range check. An unknown value only
        // shows up later, when GetSprites fails to match it.
        int rarity = from.intValues[0];

        return new LootBattleChest((BattleChestRarity)rarity);
    }
    
    public void Apply()
    {
        PlayerProfile.Instance.heroBattleData.AddBattleChests(rarity, 1);
    }
    
    public bool Merge(ILoot combine)
    {
        // Chests never stack. Each entry stays a separate single chest.
        return false;
    }
    
    public void Convert(LootSet newRS, LootSetConvertConfig config)
    {
        // Adds exactly one chest, matching GetQuantity.
        newRS.AddBattleChest(this.rarity, 1);
    }

    public int GetQuantity()
    {
        return 1;
    }

    public string GetName()
    {
        return Localization.Instance.GetText("LootItem.BattleChest.Name");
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

        // Only Common, Rare and Epic have sprites. Any other rarity logs an error and returns null
        // rather than an array, so callers receive no array at all.
        switch (this.rarity)
        {
            case BattleChestRarity.Common:
                sprites[0] = theme.commonBattleChest;
                break;
            case BattleChestRarity.Rare:
                sprites[0] = theme.rareBattleChest;
                break;
            case BattleChestRarity.Epic:
                sprites[0] = theme.epicBattleChest;
                break;
            default:
                Debug.LogError("Unknown type: " + rarity);
                return null;
        }

        return sprites;
    }

    public string GetItemTitle()
    {
        return this.GetName();
    }

    public string GetItemMessage()
    {
        // The "Rarity" placeholder in the localized message is filled with the rarity's display
        // string.
        return Localization.Instance.GetFormatedText("LootItem.BattleChest.Message", "Rarity",
                  BattleChestRarityParser.ToString(this.rarity));
    }

    public string GetItemDescription()
    {
        return string.Empty;
    }
}
