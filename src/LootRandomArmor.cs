/*
 * Stands for one armor set of a given rarity; the exact set is picked only on conversion. Convert
 * draws uniformly from the armor sets of that rarity and fills in the level if it is unset. It
 * then hands the set code and level to a LootArmorSet, which converts into the target set.
 */
using System.Collections.Generic;
using Secure;
using UnityEngine;
using SmartLocalization;

public class LootRandomArmor : ILoot
{
	public Rarity rarity;
	public int level;

	public LootRandomArmor(Rarity rarity, int level)
	{
		this.rarity = rarity;
		this.level = level;
	}

	public LootType GetLootType()
	{
        return LootType.RandomArmor;
	}

	public LootDef ToRewardDef()
	{
		LootDef lootDef = new LootDef();
		// The layout is rarity then level, read back by FromRewardDef in the same order.
		lootDef.Init(GetLootType(), new int[] { (int)rarity, level });
		return lootDef;
	}
    public static ILoot FromRewardDef(LootDef from)
	{
		Rarity rarity = (Rarity)from.intValues[0];
		int level = from.intValues[1];
        LootRandomArmor reward = new LootRandomArmor(rarity, level);
		return reward;
	}

    #region "ILoot methods"

    public void Apply() {
        Debug.LogError("Cannot apply LootRandomArmor");
    }

    public bool Merge(ILoot combine) {
        return false;
    }

    public void Convert(LootSet newRS, LootSetConvertConfig config)
    {
        List<ArmorSetAsset> percentageChanceArmorList = DataAsset.Instance.def.GetArmorsOfRarity(rarity);
        // Random.Range with int bounds excludes the upper bound, so every index is valid. If the
        // list for this rarity is empty, the indexing throws.
        ArmorSetAsset armorSetAsset = percentageChanceArmorList[UnityEngine.Random.Range(0, percentageChanceArmorList.Count)];

        // A level of zero or less means the player's lord level is used. The value is written back
        // to the field, so GetLevel, GetItemMessage and any later Convert see the resolved level.
        if (level <= 0) {
            level = (int)PlayerProfile.Instance.lordLevel;
        }
        LootArmorSet lootArmor = new LootArmorSet(armorSetAsset.code, level);
        lootArmor.Convert(newRS, config);
    }

    #endregion

    #region Ui


    public LootItemSpriteLayout[] GetLayouts()
    {
        return new LootItemSpriteLayout[] { LootItemSpriteLayout.Bg, LootItemSpriteLayout.Icon, LootItemSpriteLayout.Border };
    }
    public Sprite[] GetSprites()
    {
        GlobalAssets globalAssets = DataAsset.Instance.def.globalAssets;
        // The background and border are picked by the rarity's integer value, around a fixed
        // random-armor icon. The order matches GetLayouts.
        return new Sprite[] { globalAssets.rarityIconBGSprites[(int)rarity], globalAssets.lootRewardTheme.randomArmor, globalAssets.rarityIconBorders[(int)rarity] };
    }

    public string GetItemMessage()
    {
        // A positive level gives a message naming both level and rarity; otherwise only the rarity
        // is shown.
        if (level > 0) {
            return Localization.Instance.GetFormatedText("LootItem.RandomArmor.LevelMessage",
                "Random Level [Level] [Rarity] Armor",
                new string[]{ "Level", "Rarity" },
                new string[]{ level.ToString(), RarityParser.ToString(rarity) }
                );
        } else {
            return Localization.Instance.GetFormatedText("LootItem.RandomArmor.Message", "Random [Rarity] Armor", "Rarity", RarityParser.ToString(rarity));
        }
    }

    public int GetQuantity()
    {
        return 1;
    }

    public string GetName() {
        return Localization.Instance.GetText("LootItem.RandomArmor.Name", "Random Armor");
    }

    public int GetLevel() {
        return level;
    }

    public bool AlwaysDisplayQuantity() {
        return false;
    }

    public string GetItemTitle()
    {
        return GetName();
    }

    public string GetItemDescription()
    {
        return string.Empty;
    }
    #endregion

    public int GetBonusQuantity()
    {
        return 0;
    }
}
