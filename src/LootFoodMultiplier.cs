/*
 * Grants food whose amount scales with a player stat picked by typeMultiplier. The LootDef stores
 * the base amount followed by the multiplier type. Apply adds GetQuantity to the kitchen, and
 * GetQuantity reads the current player profile, so the food granted depends on the player's state
 * at apply time. Merge sums base amounts only for the same multiplier type, and Convert keeps the
 * base unscaled.
 */
using System;
using System.Linq;
using SimpleJSON;
using Renromex.Common;
using RenromexLibs.Common;
using Secure;
using UnityEngine;

public class LootFoodMultiplier : ILoot
{
    public int baseAmount;
    public LootTypeMultiplier typeMultiplier;
    public LootFoodMultiplier(int baseAmount, LootTypeMultiplier typeMultiplier)
    {
        this.baseAmount = baseAmount;
        this.typeMultiplier = typeMultiplier;
    }

    public LootType GetLootType()
    {
        return LootType.FoodMultiplier;
    }
    public int GetBonusQuantity()
    {
        return 0;
    }

    public LootDef ToRewardDef()
    {
        LootDef def = new LootDef();
        // Index 0 holds the base amount and index 1 the multiplier type. FromRewardDef reads them
        // back in this order.
        def.Init(GetLootType(), new int[] { baseAmount, (int)typeMultiplier});

        return def;
    }

    public static ILoot FromRewardDef(LootDef from)
    {
        int baseAmount = from.intValues[0];
        int typeMultiplier = from.intValues[1];

        return new LootFoodMultiplier(baseAmount, (LootTypeMultiplier)typeMultiplier);
    }
    
    public void Apply()
    {
        // Scaling happens here. For example, a base of 20 with a kitchen level of 3 under
        // FeastHallLevel adds 60 food.
        PlayerProfile.Instance.kitchen.AddFood(this.GetQuantity(), true);
    }
    
    public bool Merge(ILoot combine)
    {
        LootFoodMultiplier data = (LootFoodMultiplier)combine;
        // Base amounts are summed only when both entries scale by the same stat. Otherwise the
        // method returns false and both entries are kept.
        if(typeMultiplier == data.typeMultiplier)
        {
            baseAmount += data.baseAmount;
            return true;
        }

        return false;
    }
    
    public void Convert(LootSet newRS, LootSetConvertConfig config)
    {
        // The unscaled base is passed on, so scaling is still deferred until Apply.
        newRS.AddFoodMultiplier(this.baseAmount, typeMultiplier);
    }

    public int GetQuantity()
    {
        // KeeperLevel uses lordLevel and FeastHallLevel uses the kitchen level. TowerLevel uses
        // the number of tower floors, with a minimum of 1. For example, a base of 50 with no
        // floors gives 50, and with 3 floors gives 150. Any other type returns the base unchanged.
        switch (typeMultiplier)
        {
            case LootTypeMultiplier.KeeperLevel:
                return  (int)PlayerProfile.Instance.lordLevel * baseAmount;
            case LootTypeMultiplier.FeastHallLevel:
                return  (int)PlayerProfile.Instance.kitchen.level * baseAmount;
            case LootTypeMultiplier.TowerLevel:
                return Math.Max(PlayerProfile.Instance.tower.floors.Count, 1) * baseAmount;
        }

        return baseAmount;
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
