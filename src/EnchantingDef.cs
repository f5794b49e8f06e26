/*
 * Holds enchanting tables indexed by rarity or enchant level and turns keeper and item levels into
 * requirements, costs and bonuses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EnchantingDef
{
	public List<float> enchantLevelCostMultipliers;

	public List<float> newRarityValue;

	public List<float> itemRarityValue;


	public int MaxEnchantmentLevel()
	{
		return enchantLevelCostMultipliers.Count;
	}

	// Formula for ENCHANT
	// Requirements for Enchanter 
	// will go by level increments
	public int GetEnchanterLevel(int keeperLevel)
	{
		// Every five keeper levels add one enchanter level: 10 gives 2, and 11 gives 3.
		return Mathf.CeilToInt((float)keeperLevel / 5f);
	}
	public int GetKeeperLevelReq(int itemsEnchantLevel)
	{
		// The inverse step: enchant level 2 requires keeper level 11.
		return itemsEnchantLevel * 5 + 1;
	}

	public int GetCostToEnchantItem(int itemEnchanterLevel, Rarity itemRarity, int itemEnchantLevel)
	{
		// newrarityvalue*enchanterLevel * 100 * enchantmentLevelmultiplier
		return Mathf.RoundToInt(
			newRarityValue[(int)itemRarity] *
			(float)itemEnchanterLevel * 100 *
			enchantLevelCostMultipliers[itemEnchantLevel]);
	}

	public int GetEnchantedBonusTotal(int itemEnchanterLevel, Rarity itemRarity,
	                                  int itemEnchantLevel)
	{
		return Mathf.CeilToInt(itemEnchanterLevel * itemRarityValue[(int)itemRarity] *
				(float)itemEnchantLevel);
	}
}
