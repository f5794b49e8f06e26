/*
 * Marks a purchase of the daily gems pack and carries no data of its own. Its LootDef holds an
 * empty value array, and FromRewardDef builds a fresh instance without reading the def. Apply
 * records the purchase in the player's shop data. Each entry counts as one pack and never merges
 * with another.
 */
using Renromex.Common;
using RenromexLibs.Common;
using RenromexLibs.Unity.UI;
using Secure;
using SimpleJSON;
using System;
using System.Linq;
using UnityEngine;

public class LootDailyGemsPack : ILoot
{
    public LootDailyGemsPack()
    {        
    }

    public LootType GetLootType()
    {
        return LootType.DailyGemsPack;
    }
    public int GetBonusQuantity()
    {
        return 0;
    }

    public LootDef ToRewardDef()
    {
        LootDef def = new LootDef();
        // There are no parameters to store, so the value array is empty.
        def.Init(GetLootType(), new int[] { });

        return def;
    }

    public static ILoot FromRewardDef(LootDef from)
    {
        // The def's values are not read, since there is nothing to restore.
        LootDailyGemsPack gemsPack = new LootDailyGemsPack();
        return gemsPack;
    }
    
    public void Apply()
    {
        // Applying the entry calls the shop data's purchase handler. It does not add any counted
        // amount.
        PlayerProfile.Instance.shopData.PurchasedDailyGemsPack();
    }
    
    public bool Merge(ILoot combine)
    {
        // Packs never combine, so each one stays a separate entry.
        return false;
    }
    
    public void Convert(LootSet newRS, LootSetConvertConfig config)
    {
        newRS.AddDailyGemsPack();
    }

    public int GetQuantity()
    {
        return 1;
    }

    public string GetName()
    {
        return Localization.Instance.GetText("LootItem.DailyGemsPack.Name");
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
            sprites[0] = theme.dailyGemsPack;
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
