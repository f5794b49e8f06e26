using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ALL the constants that we want to be endlessly tweakable by designers go here
/// these won't actually make sense to put in enums, although I feel bad hard coding them
/// we'll use the xml system for these, similar to formulasDef.xml
/// </summary>

[System.Serializable]
public class GameConstantsDef
{
	#region Properties
	public static GameConstantsDef Instance {
		get {
			return DataAsset.Instance.def.formulas.gameConstants;
		}
	}
	#endregion

	#region Members
	//for things that are currently hard-coded but should be tweakable
	public int startingGold = 2700;
	public int startingGems = 70;
	public int startingTrainingPoints = 50;
	public int startingFood = 100;
	public List<UnitCode> startingHeroes;
	public float baseCritChance;
	public int maxPartySize; 		

	public int numberOfHeroSkills;		//total
	public int numberOfActiveSkills;	//total
	public int numberOfPassiveSkills;	//total
	public int numberOfSoulSkills;		//total
	public int numberOfOnActiveSkills;	//num on actives (3)
	public int numberOfOnPassiveSkills;	//num on passives (2)
	public int maxHeroSkillLevel;

	public float minAttackDefenseDamageMultiplier;	//previous value = -0.67f;
	public float maxAttackDefenseDamageMultiplier;

	public int battleEnemyRows = 3;
	public int battleEnemyColumns = 3;

	public int battleTimeLimit;

	public int maxTowerFloors;  //use this to stop endless towers.

	public int startMonsterDefenseLootDropLordLevel = 10;
	public int startRecipeDropAfterAdventureID = 3;
	
	public int maxGuildSize = 50;
	public int guildCreateCostGold = 50000;
	public int guildCreateCostPlat = 500;
	
	public int[] dailyHeroPurchaseCountMax;

	public int timeBetweenMeals = 180;

	public float resistanceCap;
	public float cooldownReductionCap;

	public float monsterLevelToSkillLevelRatio;
	public float defenseLevelToSkillLevelRatio;
	public int maxMonsterSkillLevel;
	public int maxDefenseSkillLevel;

	public float[] craftedItemRaritySellMultiplier;
	public float[] heroicMissionHeroRarityTimeMod;
	
	public float craftGoldCostPerc = 0.25f;	//cost of recipe in gold is a percentage of the sell price
	
	public int lowLevelItemNotifcationOffset = 5;	
	
	public int numChestsRecipeValue = 20;
	public float combineSameTypeBonus = 0.5f;
	public float combineBoosterBonus = 1.0f;

	public int commonMaxSellPrice = 1000;
	public int uncommonsMaxSellPrice = 1500;
	public int rareMaxSellPrice = 2000;
	public int superRareMaxSellPrice = 3000;
	public int epicMaxSellPrice = 5000;
	#endregion

	#region Public methods
	public int GetMaxSellPrice(Rarity rarity) {
		switch (rarity) {
		case Rarity.Common:
			return commonMaxSellPrice;
		case Rarity.Uncommon:
			return uncommonsMaxSellPrice;
		case Rarity.Rare:
			return rareMaxSellPrice;
		case Rarity.SuperRare:
			return superRareMaxSellPrice;
		case Rarity.Epic:
			return epicMaxSellPrice;
		}
		
		return 0;
	}

	public int GetUnitSkillLevel(UnitType unitType, int unitLevel) 
	{
		int unitSkillLevel = 1;

		switch (unitType)
		{
		case UnitType.Monster:
			unitSkillLevel = Instance.GetMonsterSkillLevel(unitLevel);
			break;
		case UnitType.Defense:
			unitSkillLevel = Instance.GetDefenseSkillLevel(unitLevel);
			break;
		case UnitType.Hero:
			unitSkillLevel = Instance.GetMonsterSkillLevel(unitLevel);
			break;
		}
		return unitSkillLevel;
	}

	//skill levels are based on unit level
	public int GetMonsterSkillLevel(int monsterLevel) {
		int skillLevel = Mathf.CeilToInt((monsterLevel * monsterLevelToSkillLevelRatio));
				
		if (skillLevel <= 0) {
			return 1;
		} else if (skillLevel > maxMonsterSkillLevel) {
			return maxMonsterSkillLevel;
		}
			
		return skillLevel;
	}
	
	public int GetDefenseSkillLevel(int defenseLevel) {
		int skillLevel = Mathf.CeilToInt((defenseLevel * defenseLevelToSkillLevelRatio));
	
		if (skillLevel <= 0) {
			return 1;
		} else if (skillLevel > maxDefenseSkillLevel) {
			return maxDefenseSkillLevel;
		}
	
		return skillLevel;
	}
	#endregion
}
