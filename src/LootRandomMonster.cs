/*
 * Stands for one monster of a given rarity, picked at conversion time. Convert selects uniformly
 * among the droppable monsters of that rarity and takes the lord level when no level is set. A
 * LootMonster built from the unit code and level then does the conversion into the target set.
 */
using System.Collections.Generic;
using Secure;
using UnityEngine;
using SmartLocalization;

public class LootRandomMonster : ILoot
{
	public Rarity rarity;
	public int level;

	public LootRandomMonster(Rarity rarity, int level)
	{
		this.rarity = rarity;
		this.level = level;
	}

	public LootType GetLootType()
	{
        return LootType.RandomMonster;
	}

	public LootDef ToRewardDef()
	{
		LootDef lootDef = new LootDef();
		// Written as rarity then level; FromRewardDef reads back the same two indices.
		lootDef.Init(GetLootType(), new int[] { (int)rarity, level });
		return lootDef;
	}
    public static ILoot FromRewardDef(LootDef from)
	{
		Rarity rarity = (Rarity)from.intValues[0];
		int level = from.intValues[1];
        LootRandomMonster reward = new LootRandomMonster(rarity, level);
		return reward;
	}

    #region "ILoot methods"

    public void Apply() {
        Debug.LogError("Cannot apply LootRandomMonster");
    }

    /// <summary>
    /// Always returns false, so random monsters never combine with one another.
    /// </summary>
    public bool Merge(ILoot combine) {
        return false;
    }

    public void Convert(LootSet newRS, LootSetConvertConfig config)
    {
        List<UnitAsset> percentageChanceArmorList = DataAsset.Instance.def.GetDroppableMonstersOfRarity(rarity);
        // The int overload of Random.Range never returns the count itself, so the pick is in
        // bounds. An empty droppable list for this rarity makes the indexing throw.
        UnitAsset unitAsset = percentageChanceArmorList[UnityEngine.Random.Range(0, percentageChanceArmorList.Count)];

        // A level of zero or less is replaced by the lord level and kept in the field. GetLevel
        // and the item message show the resolved level after the first conversion.
        if (level <= 0) {
            level = (int)PlayerProfile.Instance.lordLevel;
        }
        LootMonster lootArmor = new LootMonster(unitAsset.unitCode, level);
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
        // The background and border come from the rarity-indexed arrays, with the fixed
        // random-monster icon between them, matching GetLayouts.
        return new Sprite[] { globalAssets.rarityIconBGSprites[(int)rarity], globalAssets.lootRewardTheme.randomMonster, globalAssets.rarityIconBorders[(int)rarity] };
    }

    public string GetItemMessage()
    {
        // A positive level selects the message with level and rarity; otherwise the message shows
        // only the rarity.
        if (level > 0) {
            return Localization.Instance.GetFormatedText("LootItem.RandomMonster.LevelMessage",
                "Random Level [Level] [Rarity] Monster",
                new string[]{ "Level", "Rarity" },
                new string[]{ level.ToString(), RarityParser.ToString(rarity) }
                );
        } else {
            return Localization.Instance.GetFormatedText("LootItem.RandomMonster.Message", "Random [Rarity] Monster", "Rarity", RarityParser.ToString(rarity));
        }
    }

    public int GetQuantity()
    {
        return 1;
    }

    public string GetName() {
        return Localization.Instance.GetText("LootItem.RandomMonster.Name", "Random Monster");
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
