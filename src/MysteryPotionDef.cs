/*
 * Configures mystery potions. A produce ID and the player's alchemist level give a point total,
 * and that total picks a benefit tier. The tier names a minimum rarity and a chance type, and the
 * chance type selects a rarity-chance entry.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MysteryPotionPointBenefits
{
	public int points;
	public Rarity minRarity;
	public MysteryPotionRartiyChanceType chanceType;
}

[System.Serializable]
public class MysteryPotionRartiyChance
{
	public MysteryPotionRartiyChanceType type;
	public RarityChanceDef rarityChance;
}

[System.Serializable]
public class MysteryPotionDef 
{
	public List<MysteryPotionRartiyChance> rartiyChances;
	public List<MysteryPotionPointBenefits> pointBenefits;

	public MysteryPotionRartiyChance GetRarityChance(MysteryPotionRartiyChanceType type) 
	{
		foreach (MysteryPotionRartiyChance chance in rartiyChances)
		{
			if (chance.type == type)
			{
				return chance;
			}
		}

		return null;
	}


	public int GetPoints(int produceID) 
	{
		int alchemistLevel = (int) Secure.PlayerProfile.Instance.crafting.alchemist.level;

		switch(produceID)
		{//these should match the produce IDs in formulasDef
		case 191:// Basic Mystery Potion 
			// With alchemist level 5 this gives ceil(20 + 2.5) = 23. Any ID not listed gives 0.
			return Mathf.CeilToInt(20 + .5f * alchemistLevel);
		case 186:// Brew of Ambition
			return 40 + alchemistLevel;
		case 187:// Elixir of Inspiration
			return 80 + 2 *alchemistLevel;
		case 188:// Philtre of Progress
			return 200 + 3 *alchemistLevel;
		}
		return 0;
	}

	/// <summary>
	/// Scanning from the end picks the highest threshold not above points. With thresholds 0, 50
	/// and 100, 70 points returns the 50 entry. Points below every threshold return null.
	/// </summary>
	public MysteryPotionPointBenefits GetBenefits(int points) 
	{
		//find the best reward based on points
		//assumption:  Sorted by points
		for(int i = pointBenefits.Count - 1; i >= 0; i--)
		{
			MysteryPotionPointBenefits pointBenefit = pointBenefits[i];
			if(points >= pointBenefit.points)
			{
				return pointBenefit;
			}
		}
		
		return null;
	}


	public PotionType RollPotionType() 
	{
		System.Array allPotionTypes = System.Enum.GetValues(typeof(PotionType));
		
		// The integer Random.Range excludes its upper bound and starts at 1, so the first entry
		// from GetValues is never rolled.
		return (PotionType) allPotionTypes.GetValue(Random.Range(1,allPotionTypes.Length));	
	}


}
