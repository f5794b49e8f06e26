using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Formulas contains all calculation & lookup definitions used in the game.
/// This does NOT include the game constants which are stored in a separate class.
/// </summary>

[System.Serializable]
public class FormulasDef
{
	public List<LordLevelDef> lordLevels;
	public int towerTicketPackCost = 500;
	public int towerTicketPackQty = 5;
	public int barbarianJoinNowGemCost = 10;	// cost to join kingdom instantly

	public List<LarderStorageUpgradeDef> larderStorageUpgrades;
	public List<FeastDef> feastData;
	public List<HeroTrainingPointsDef> heroTrainingPoints;
	public SoulBarPointsDef soulBarPoints;
	public List<int> artisanTrainingPoints;	// points required for level
	public SoulStoneDef soulStone;
	public GameConstantsDef gameConstants;
	public SkillScrollDef skillScroll;
	public SkillDataDef skillData;
	public RandomCombatDef randomCombat;
	public CombineDef combineData;
	
	public int standardScrollPoints = 5;
	public int ancientScrollPoints = 20;

	public List<BattleChestData> battleChestData;
	public List<BattleTierData> battleTierData;
	public List<float> heroPortalRarityChances;
	public List<float> goldenHeroPortalRarityChances;
	public PvpDef pvp;
	
	public int[] pvpBucketGroups = {14,20,29,31,40,50};
	
	public MysteryPotionDef mysteryPotion;
	
	public List<int> unlockQuestSlotLordLevels;



	/// <summary>
	/// Gets the feast def.
	/// </summary>
	/// <returns>The feast def.</returns>
	/// <param name="feastType">Feast type.</param>
	public FeastDef GetFeastDef(FeastType feastType)
	{
		foreach (FeastDef feastDef in feastData)
		{
			if (feastDef.type == feastType)
			{
				return feastDef;
			}
		}
		return null;
	}

	public int GetFeatureUnlockLordLevel(FeatureUnlockType featureType, int extraData = 0)
	{
		int level = 1;
		foreach (LordLevelDef def in lordLevels)
		{
			foreach (FeatureUnlockDef unlock in def.featureUnlocks)
			{
				if (unlock.featureUnlockType == featureType && unlock.extraData == extraData)
				{
					return level;
				}
			}
			
			level++;
		}
		
		//didn't find a lord level that unlocked this, so just return a bogus level
		return -1;
	}


	public LordLevelDef GetLordLevelDef(int level)
	{
		return lordLevels[level-1];		// Levels are 1..n so need to subtract 1 to get array index
	}
	
	
	/// <summary>
	/// Finds the Lord Level that corresponds to a LordXP
	/// </summary>
	/// <returns>The lord level.</returns>
	/// <param name="lordXP">Lord XP.</param>
	public int FindLordLevelForXP(int lordXP)
	{
		int lordLevel = 0;
		foreach ( LordLevelDef lordLevelDef in lordLevels)
		{
			if (lordXP >= lordLevelDef.totalFoodConsumed)
			{
				lordLevel++;
			}
			else
			{
				return lordLevel;
			}
		}
		
		return MaxLordLevel();
	}

	public int GetLordLevelCulmativeFoodIncrease(int level)
	{
		int increase = 0;
		
		for(int i = 0; i < level; i++)
		{
			increase += lordLevels[i].rewardFoodStorageSize;
		}

		return increase;
	}
	
	public int MaxLordLevel()
	{
		return lordLevels.Count;
	}

	public int MaxHeroLevel()
	{
		return heroTrainingPoints.Count;
	}
	public int MaxArtisanLevel()
	{
		return artisanTrainingPoints.Count;
	}
	
	public HeroTrainingPointsDef GetHeroTraniningPoints(int level)
	{
		return heroTrainingPoints[level-1];
	}

	public int GetArtisanTrainingPoints(int level)
	{
		return artisanTrainingPoints[level-1];
	}

	//we've now given training points to units, so calculate training points from combat differently
	//using combat levels
	public int GetCombatTrainingPoints(int monsterLevel)
	{
		return Mathf.CeilToInt((monsterLevel / 3.0f));
	}
	
	public int GetCombatArtisanTrainingPoints(int monsterLevel)
	{
		//old mechanic: 1 out for 3 for chance of gaining an AT point
		//new mechanic: 20% chance at same level

		//also need to round this to be minimum of 1 to give a high level defense a chance to earn points
		if(Random.Range(0.0f, 1.0f) <= 0.2f)
		{
			int at = Mathf.CeilToInt(monsterLevel / 3.0f);
			if(at <= 0)
			{
				at = 1;
			}
			return at;
		}
		
		return 0;
	}

	public int GetCombatGold(int monsterLevel, float monsterGoldMultiplier)
	{
		return Mathf.CeilToInt(monsterLevel * monsterGoldMultiplier / 2.0f);
	}
	
	/// <summary>
	/// Updates the attack of the attacking unit, based on levels.
	/// </summary>
	/// <returns>The attacker attack.</returns>
	/// <param name="attackerLevel">Attacker level.</param>
	/// <param name="defenderLevel">Defender level.</param>
	/// <param name="attackerAttack">Attacker attack.</param>
	public float UpdateAttackerAttack(int attackerLevel, int defenderLevel, float attackerAttack)
	{
		if (attackerLevel > defenderLevel)
		{
			//5 per level
			return PvpSyncUtil.FixFloat ( attackerAttack + 5 * (attackerLevel - defenderLevel) );
		}
		else if (defenderLevel > attackerLevel)
		{
			return PvpSyncUtil.FixFloat ( attackerAttack - 5 * (defenderLevel - attackerLevel) );
		}
		else
		{
			return PvpSyncUtil.FixFloat ( attackerAttack );
		}
	}
	
	/// <summary>
	/// Calculates the attack v defense damage multiplier.
	/// </summary>
	/// <returns>The attack v defense damage multiplier.</returns>
	/// <param name="attack">Attack.</param>
	/// <param name="defense">Defense.</param>
	public float CalcAttackDefenseDamageMultiplier(float attack, float defense)
	{
		//must be some non-zero damage to avoid divide by zero
		attack = Mathf.Max(1.0f, attack);
		defense = Mathf.Max(1.0f, defense);
		if (attack > defense) 
		{
			float damageMultiplier = 0;
			//multipler in 100%s -m100/2 + sqrt(m1-m2)
			damageMultiplier = (attack / defense * 100 - 100) / 2 + Mathf.Sqrt (attack - defense);
			
			damageMultiplier = damageMultiplier / 100.0f;
			damageMultiplier = Mathf.Clamp(damageMultiplier, 0, 2.0f);
			
			return PvpSyncUtil.FixFloat ( damageMultiplier );
		}
		else
		{
			float damageMultiplier = 0;
			
			//multipler in 100%s -m2/2 - sqrt(m2-m1)
			damageMultiplier = (attack/ defense * 100 - 100) / 2 - Mathf.Sqrt(defense - attack);

			//attack mitigation helps
			damageMultiplier = damageMultiplier / 100.0f;
			damageMultiplier = Mathf.Clamp(damageMultiplier, -0.67f, 0);		//default -0.67f
			
			return PvpSyncUtil.FixFloat ( damageMultiplier );
		}
	}

	/// <summary>
	/// Gets the sell item price based on adventurers level
	/// </summary>
	/// <returns>The recipe sell price.</returns>
	/// <param name="adventureLevel">Adventure level.</param>
	public int GetRecipeSellPrice(int adventureLevel)
	{
		return Mathf.CeilToInt(adventureLevel * 10);
	}


	public int GetConvertSkillScrollSkillPoints(SkillScrollType skillScrollType)
	{
		if(skillScrollType == SkillScrollType.Standard)
		{
			return 20;
		}
		else if(skillScrollType == SkillScrollType.Ancient)
		{
			return 80;
		}
		else
		{
			Debug.LogError("Invalid skill scroll type");
			return 0;
		}
	}

	private bool hasInitHeroPortalChances;
	private List<float> heroPortalRarityChancesCulm;

	private void InitHeroPortalChances()
	{
		float tot = 0.0f;
		
		//gotta add it up
		foreach(float chance in heroPortalRarityChances)
		{
			tot += chance;
		}
		
		//renormalize so sum = 1
		if(tot != 1.0f)
		{
			for(int i = 0; i < heroPortalRarityChances.Count; i++)
			{
				heroPortalRarityChances[i] *= 1.0f / tot;
			}
		}
		
		heroPortalRarityChancesCulm = new List<float>();
		//build culmulative probabilities table
		tot = 0.0f;
		foreach(float chance in heroPortalRarityChances)
		{
			tot += chance;
			heroPortalRarityChancesCulm.Add(tot);
		}
		
		hasInitHeroPortalChances = true;
	}
	
	/// <summary>
	/// Generates a random hero rarity from heroPortalRarityChances.
	/// </summary>
	/// <returns>The hero prison rarity.</returns>
	public Rarity GenerateHeroPrisonRarity()
	{
		if(!hasInitHeroPortalChances)
		{
			InitHeroPortalChances();
		}
		
		float dice = Random.value;
		
		//assumption: always strictly increasing
		for(int i = 0; i < heroPortalRarityChancesCulm.Count; i++)
		{
			if(dice < heroPortalRarityChancesCulm[i])
			{
				return (Rarity)i;
			}
		}
		
		return Rarity.Common;
		
	}

	private bool hasInitGoldenHeroPortalChances;
	private List<float> goldenHeroPortalRarityChancesCulm;
	
	private void InitGoldenHeroPortalChances()
	{
		float tot = 0.0f;
		
		//gotta add it up
		foreach(float chance in goldenHeroPortalRarityChances)
		{
			tot += chance;
		}
		
		//renormalize so sum = 1
		if(tot != 1.0f)
		{
			for(int i = 0; i < goldenHeroPortalRarityChances.Count; i++)
			{
				goldenHeroPortalRarityChances[i] *= 1.0f / tot;
			}
		}
		
		goldenHeroPortalRarityChancesCulm = new List<float>();
		//build culmulative probabilities table
		tot = 0.0f;
		foreach(float chance in goldenHeroPortalRarityChances)
		{
			tot += chance;
			goldenHeroPortalRarityChancesCulm.Add(tot);
		}
		
		hasInitGoldenHeroPortalChances = true;
	}
	
	/// <summary>
	/// Generates a random hero rarity from goldenHeroPortalRarityChances.
	/// </summary>
	/// <returns>The hero prison rarity.</returns>
	public Rarity GenerateGoldenHeroPrisonRarity()
	{
		if(!hasInitGoldenHeroPortalChances)
		{
			InitGoldenHeroPortalChances();
		}
		
		float dice = Random.value;
		
		//assumption: always strictly increasing
		for(int i = 0; i < goldenHeroPortalRarityChancesCulm.Count; i++)
		{
			if(dice < goldenHeroPortalRarityChancesCulm[i])
			{
				return (Rarity)i;
			}
		}

		return Rarity.Common;
		
	}

	public  int CalcKeeperXP(int food, bool won)
	{
		if(won)
		{
			return food;
		}
		else
		{
			return Mathf.CeilToInt(food*0.50f);
		}
	}
	
	
	public FeastDef GetFeastData(FeastType type)
	{
		foreach(FeastDef feastData in this.feastData)
		{
			if(feastData.type == type)
			{
				return feastData;
			}
		}
		
		return null;
	}
	
	
	
	public int GetFoodCost(int amountOfFood)
	{
		int foodCost = Mathf.CeilToInt(amountOfFood / 8.0f);
      
		//cap
		if (foodCost > Kitchen.FoodRefillCostCap)
		{
			return Kitchen.FoodRefillCostCap;
		}
		
		return foodCost;
	}
	
	//gemsLevelUpHeroFactor
	public  int GetGemsNeededToLevelUpHero(int tp)
	{

		int gems = 9 + Mathf.CeilToInt(tp/20.0f);
		
		return gems;
	}
	
	//gemsLevelUpSkillFactor
	public  int GetGemsNeededToLevelUpSkill(int sp)
	{
		int gems = Mathf.CeilToInt(sp/4.0f);
		
		return gems;
	}
	
	
	/// <summary>
	/// Gets the number of gems to finish learning the recipe - while you're learning this is how much it would cost to instantly learn
	/// also used if you're blocked from starting the recipe (ex you bought it for someone else instead of yourself)
	/// </summary>
	/// <returns>The gems needed to finish learning recipe.</returns>
	/// <param name="timeRemaining">Time to learn remaining.</param>
	public int GetGemsNeededToFinishLearningRecipe(System.TimeSpan timeRemaining)
	{
		float minutesRemaining = (float)timeRemaining.TotalMinutes;
		
		float minutesFirstklick = minutesRemaining*0.1f;
		float minutesAdditional = Mathf.Min(120.0f, minutesRemaining)*0.1f;
		
		return Mathf.CeilToInt(minutesFirstklick + minutesAdditional);
	}

	public int GetGoldValueForBaseComponents(List<CraftingComponentInventory> components)
	{
		int cost = 0;
		foreach(CraftingComponentInventory component in components)
		{
			ComponentDef componentDef = DataAsset.Instance.def.GetComponentDef(component.componentType);
			cost += componentDef.goldCost * (int)component.qty;
		}
		
		
		return cost;
	}
	
	//important dev note - no reason to recalc monster stats off of LordLevel every time you fight so we can rebalance all
	//stats after they are created. I would not recommend calc stats from LordLevel every time we adjust stats on a monster.
	//instead, set up to calc a monsters stats once at Creation time.
	

	//skill levels are based on unit level
	public int GetMonsterSkillLevel(int monsterLevel)
	{
		int skillLevel = Mathf.CeilToInt((monsterLevel * GameConstantsDef.Instance.monsterLevelToSkillLevelRatio));
		
		return Mathf.Clamp(skillLevel, 1, GameConstantsDef.Instance.maxMonsterSkillLevel);
	}
	
	public int GetDefenseSkillLevel(int defenseLevel)
	{
		int skillLevel = Mathf.CeilToInt((defenseLevel * GameConstantsDef.Instance.defenseLevelToSkillLevelRatio));

		return Mathf.Clamp(skillLevel, 1, GameConstantsDef.Instance.maxDefenseSkillLevel);
	}


	
	/// <summary>
	/// Gets the battle chest data.
	/// </summary>
	/// <returns>The battle chest data.</returns>
	/// <param name="rarity">Rarity.</param>
	public BattleChestData GetBattleChestData(BattleChestRarity rarity)
	{
		foreach(BattleChestData data in battleChestData)
		{
			if(data.rarity == rarity)
			{
				return data;
			}
		}
		
		Debug.LogError("Data for Battle Chest rarity not found!");
		
		return null;
	}
	
	
	public List<StageDef> CreatePvpStages()
	{
		Party singlePlayerParty;

		List<StageDef> pvpStages = new List<StageDef>();
		StageDef newStage = new StageDef();
		newStage.Init();

		singlePlayerParty = Secure.PlayerProfile.Instance.GetPartyForMode(GameMode.HeroBattleParty1);
		newStage.formation = singlePlayerParty.formation;
		newStage.units.AddRange(SessionData.Instance.CreatePlayerTeam(singlePlayerParty));
		pvpStages.Add(newStage);
		
		BattleTierData battleTierData = DataAsset.Instance.def.formulas.GetBattleTierData((int)Secure.PlayerProfile.Instance.lordLevel);
		if (battleTierData.numOfBattleTeams > 1)
		{
        	newStage = new StageDef();
			newStage.Init();
			singlePlayerParty = Secure.PlayerProfile.Instance.GetPartyForMode(GameMode.HeroBattleParty2);
			newStage.formation = singlePlayerParty.formation;
			newStage.units.AddRange(SessionData.Instance.CreatePlayerTeam(singlePlayerParty));
			pvpStages.Add(newStage);
			
			newStage = new StageDef();
			newStage.Init();
			singlePlayerParty = Secure.PlayerProfile.Instance.GetPartyForMode(GameMode.HeroBattleParty3);
			newStage.formation = singlePlayerParty.formation;
			newStage.units.AddRange(SessionData.Instance.CreatePlayerTeam(singlePlayerParty));
			pvpStages.Add(newStage);
		}

		return pvpStages;
	}
	
	/// <summary>
	/// Gets the battle tier data.
	/// </summary>
	/// <returns>The battle tier data.</returns>
	/// <param name="keeperLevel">Keeper level.</param>
	public BattleTierData GetBattleTierData(int keeperLevel)
	{
		foreach(BattleTierData data in battleTierData)
		{
			if(keeperLevel <= data.maxLevel)
			{
				return data;
			}
		}
		
		Debug.LogError("Data for Battle Tier not found!");
		
		return null;
	}
	
	
	public BattleTierData GetBattleTier(int tierNumber)
	{
		foreach(BattleTierData data in battleTierData)
		{
			if(tierNumber == data.tierNumber)
			{
				return data;
			}
		}
		
		Debug.LogError("Data for Battle Tier not found!");
		
		return null;
	}
}
