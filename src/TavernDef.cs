/*
 * Tavern tuning: hero hire costs by rarity, and a rarity table whose chance lookup and roll are
 * handed to RarityChanceDef.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TavernDef
{
	public List<RarityIntValueDef> heroHireCosts;
    public RarityChanceDef findHeroChance;
	
	public TavernDef()
	{
	}
	
	public int GetHeroHireCost(Rarity rarity)
	{
		foreach (RarityIntValueDef rarityIntValue in heroHireCosts)
		{
			if (rarityIntValue.rarity == rarity)
			{
				return rarityIntValue.value;
			}
		}
		
		// An unlisted rarity logs an error and costs 0.
		Debug.LogError("invalid: GetHeroHireCost " + rarity.ToString());
		return 0;
	}

    public float GetFindHeroChance(Rarity rarity)
    {
        return findHeroChance.GetChance(rarity);
    }

    public Rarity RollFindHeroRarity()
    {
        return findHeroChance.RollRarity();
    }
}
