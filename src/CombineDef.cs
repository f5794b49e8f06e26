using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CombineDef
{
	public List<int> levelXP;
	
	/// <summary>
	/// The contribution of an item's rarity to an ingredient
	/// example, if 100 vein is crafted, and a tier 1 weapon is scrapped into it,
	/// the combine modifier for contribution give = 100*0.21
	/// </summary>
	public List<float> rarityContribution;


	public void GetCombineLevelAndXPForItem(CombineItem item, List<CombineItem> scrapedItems,
	                                        int keeperLevel, ref int newLevel,
	                                        ref int newExperience, ref int goldCost)
	{
		
		int xpGained = GetItemCombineXPValue(item, scrapedItems, true);
		int xpGainedNoBooster = GetItemCombineXPValue(item, scrapedItems, false);
		
		CalcNewLevelAndXP(item, keeperLevel, xpGained, ref newLevel, ref newExperience);
		
		if (xpGainedNoBooster == 0) {
			goldCost = 0;
		} else {
			goldCost = GetCombineGoldCost(xpGainedNoBooster, item.Level);
		}
	}

	private int GetItemCombineXPValue(CombineItem item, 
	                                  List<CombineItem> scrapedItems, 
	                                  bool includeBoosters)
	{
		
		float xpGainVal = 0;
		
		foreach (CombineItem scrapedItm in scrapedItems) {
			
			if (!includeBoosters && scrapedItm is ItemBooster) { continue; }

			//- When scrapping item y into item x, calculate the contribution of y to x first. 
			float rarityContr = scrapedItm.Experience*rarityContribution[(int)scrapedItm.Rarity];

			//- To that, add 4 x level, multiply by the level modifier max(0.5, 1 - level/100), then halve it.
			float scrappedXP = System.Math.Max(0.5f,1 - scrapedItm.Level/100f)
						       * (rarityContr + scrapedItm.Level * 4);
			scrappedXP /= 2f;
	
			scrappedXP *= 1 + scrapedItm.GetBonusMultiplier(item);

			xpGainVal += scrappedXP;
		}

		return Mathf.RoundToInt(xpGainVal);
	}

	private void CalcNewLevelAndXP(CombineItem item, int keeperLevel, int xpToadd, 
	                               ref int newLevel, ref int newExperience)
	{
		
		// first case
		int tmpNewLevel = GetCombineLevelForXP(item.Experience+xpToadd);
		if (tmpNewLevel <= keeperLevel)
		{
			newLevel = tmpNewLevel;
			newExperience = item.Experience+xpToadd;
			return;
		} 
		else
		{ 
			// 2nd case
			int xpUntillNext = levelXP[keeperLevel];
			int xpToadd2 = 0;
			if (item.Experience <= xpUntillNext) { xpToadd2 = xpUntillNext-item.Experience; }
			int xpToadd3 = xpToadd - xpToadd2;
			xpToadd3 /= 3;
			
			newLevel = GetCombineLevelForXP(item.Experience+xpToadd2+xpToadd3);
			newExperience = item.Experience+xpToadd2+xpToadd3;
			return;
		}
	}

	public int GetCombineLevelForXP(int experience)
	{
		for (int i = 0; i < levelXP.Count; ++i)
		{
			int xpNeeded = levelXP[i];
			if (experience < xpNeeded)
			{
				return i;
			}
		}
		return levelXP.Count;
	}
	
	public float GetCombineXPPerc(int level, float experience)
	{
		if (level >= levelXP.Count) { return 1.0f; }
		return (experience - levelXP[level-1]) / (levelXP[level] - levelXP[level-1]);
	}


	private int GetCombineGoldCost(int xpGained, int itemLevel)
	{
		//Gold amount: round {((sqrt(XP gained) * level of the scrapped item)/50)} * 50 + 50
		return Mathf.RoundToInt(Mathf.Sqrt(xpGained) * itemLevel / 50f) * 50 + 50;
	}
}
