/*
 * Holds a fixed amount of food. The amount is the only value in the LootDef. Apply adds it to the
 * kitchen, Merge always succeeds by summing amounts, and Convert passes it to the new set
 * unchanged. The display uses the food sprite from the reward theme, and the localized name serves
 * as the message.
 */
using System;
using System.Linq;
using SimpleJSON;
using Renromex.Common;
using RenromexLibs.Common;
using Secure;
using UnityEngine;

public class LootFood : ILoot
{
    /// <summary>
    /// Food amount. Unlike the multiplier variant, it is granted exactly as stored.
    /// </summary>
    public int food;
    public LootFood(int food)
    {
        this.food = food;
    }

    public LootType GetLootType()
    {
        return LootType.Food;
    }

    public int GetBonusQuantity()
    {
        return 0;
    }

    public LootDef ToRewardDef()
    {
        LootDef def = new LootDef();
        // The amount is stored at index 0, which is where FromRewardDef reads it.
        def.Init(GetLootType(), new int[] { food });

        return def;
    }

    public static ILoot FromRewardDef(LootDef from)
    {
        int food = from.intValues[0];

        LootFood lootFood = new LootFood(food);
        return lootFood;
    }

    public void Apply()
    {
        // The whole amount goes to the kitchen in one call.
        PlayerProfile.Instance.kitchen.AddFood(this.food, true);
    }

    public bool Merge(ILoot combine)
    {
        // The cast throws if combine is another loot type. Any two food entries merge, for example
        // 100 and 50 become 150.
        LootFood data = (LootFood)combine;
        this.food += data.food;
        return true;
    }

    public void Convert(LootSet newRS, LootSetConvertConfig config)
    {
        // Convert applies no scaling. The amount is copied as it is.
        newRS.AddFood(this.food);
    }

    public int GetQuantity()
    {
        return this.food;
    }

    public string GetName()
    {
        return Localization.Instance.GetText("LootItem.Food.Name");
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
            sprites[0] = theme.foodSprite;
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
