/*
 * Represents a stack of one potion type at one rarity. It reads and writes a three-value LootDef,
 * adds to the player's potion inventory on Apply, and merges only with stacks of the same type and
 * rarity. PotionType.None marks a potion whose type is still to be rolled: Convert rolls a type
 * for each unit, and GetName shows it as a random potion of the stated rarity.
 */
using System;
using Secure;
using UnityEngine;
using SmartLocalization;

public class LootPotion : ILoot
{
    public PotionType potionType;
    public Rarity rarity;
    public int qty;

    public LootPotion(PotionType potionType, Rarity rarity, int qty)
    {
        this.potionType = potionType;
        this.rarity = rarity;
        this.qty = qty;
    }

    #region ILoot methods

    public LootType GetLootType()
    {
        return LootType.Potion;
    }

    public int GetBonusQuantity()
    {
        return 0;
    }

    public LootDef ToRewardDef()
    {
        LootDef lootDef = new LootDef();
        // The layout is potion type, rarity, quantity, matching the indices FromRewardDef reads.
        lootDef.Init(GetLootType(), new int[] { (int)potionType, (int)rarity, qty });
        return lootDef;
    }
    public static ILoot FromRewardDef(LootDef from)
    {
        PotionType potionType = (PotionType)from.intValues[0];
        Rarity rarity = (Rarity)from.intValues[1];
        int quantity = from.intValues[2];
        LootPotion loot = new LootPotion(potionType, rarity, quantity);
        return loot;
    }

    public void Apply()
    {
        PlayerProfile.Instance.potionInventory.IncreasePotionQty(potionType, rarity, qty);
    }

    public bool Merge(ILoot combine)
    {
        // The cast requires the argument to be a LootPotion. Stacks that differ in type or rarity
        // stay separate and return false.
        LootPotion lootPotion = (LootPotion)combine;
        if (potionType == lootPotion.potionType && rarity == lootPotion.rarity)
        {
            qty += lootPotion.qty;
            return true;
        }
        return false;
    }

    public void Convert(LootSet newRS, LootSetConvertConfig config)
    {
        // Each unit of an unrolled potion gets its own type roll, so qty 3 can yield three
        // different types, each added with quantity 1.
        if(potionType == PotionType.None) {
            MysteryPotionDef mysteryDef = DataAsset.Instance.def.formulas.mysteryPotion;
            for (int i = 0; i < qty; i++)
            {
                PotionType actualPotionType = mysteryDef.RollPotionType();
                newRS.AddPotions(actualPotionType, rarity, 1);
            }
        } else {
            newRS.AddPotions(potionType, rarity, qty);
        }
    }

    public int GetQuantity()
    {
        return qty;
    }

    public string GetName() {
        if (potionType == PotionType.None)
        {
            // Mystery potion
            return Localization.Instance.GetFormatedText("Loot.RandomRarityPotion", "Rarity", RarityParser.ToString(rarity));
        } else {
            return RarityParser.ToString(rarity) + " " + PotionTypeParser.GetName(potionType);
        }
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
        return new LootItemSpriteLayout[] { LootItemSpriteLayout.Bg, LootItemSpriteLayout.Icon, LootItemSpriteLayout.Border };
    }
    public Sprite[] GetSprites()
    {
        LootRewardTheme lootRewardTheme = DataAsset.Instance.def.globalAssets.lootRewardTheme;
        GlobalAssets globalAssets = DataAsset.Instance.def.globalAssets;

        // The background, icon and border are picked by the rarity's integer value, so each array
        // needs an entry for every rarity. The order here matches GetLayouts.
        Sprite bg = globalAssets.rarityIconBGSprites[(int)rarity];
        Sprite icon = DataAsset.Instance.def.globalAssets.GetPotionSprite(potionType, rarity);
        Sprite border = globalAssets.rarityIconBorders[(int)rarity];

        return new Sprite[] {bg, icon, border};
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
