/*
 * Models the player's feast hall. It keeps a food store that gains one meal per elapsed break
 * while below its cap, and a level that raises the cap and the meal size and unlocks feasts. It
 * holds three feast slots that it ticks each frame, and a chicken counter that regains one every
 * 45 seconds up to three. InitDefault for a new profile, or Validate for a loaded one, must run
 * first, because both set the unsaved profile and data references that the storage, break and
 * upgrade methods read. Validate also pulls level, meal time and chicken values back into range.
 * Food changes raise FoodChangedEvent, and level or storage-doubling changes raise
 * MaxFoodStorageChangedEvent.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using Newtonsoft.Json;

[System.Serializable]
public class Kitchen
{
	private const int MaxChickens = 3;
	/// <summary>
	/// Delay before the next chicken is regained; Update adds one whenever server time passes
	/// dailyChickensResetTime.
	/// </summary>
	private const float ChickenRespawnTimeSecs = 45f;

	public static int MaxFeastHallLevel = 10;
	
	/*********************************************************************************************************/
	/***** [ SHARED MODELLED SAVE DATA ] - STORED ON SERVER AND WILL OVERWRITE SERVER DATA IF DIFFERENT ******/
	/*********************************************************************************************************/
	
	public ObscuredInt food;
	/// <summary>
	/// Kept between 1 and MaxFeastHallLevel: Validate clamps it, and Upgrade refuses to go past the
	/// top.
	/// </summary>
	public ObscuredInt level;
	
	/// <summary>
	/// Start of the current meal break. Update advances it by whole breaks, and it is pinned to now
	/// while food is at the cap.
	/// </summary>
	public DateTime lastMealTime = DateTime.MinValue;
	
	public ObscuredInt dailyChickens;
	public DateTime dailyChickensResetTime = DateTime.MinValue;
	
	/// <summary>
	/// When set, GetFoodStorageSize doubles the computed cap.
	/// </summary>
	public bool doubleMaxFoodStorage;

	public static int FoodRefillCostCap = 100;
	
	public List<Feast> feasts;
	
	
	/****************************************************************************************/
	/************************************ PUBLIC METHODS ************************************/
	/****************************************************************************************/
	
	[NonSerialized]
	[JsonIgnore]
	private Secure.PlayerProfile profile;
	
	[NonSerialized]
	[JsonIgnore]
	private DataAsset data;
	
	public void InitDefault(Secure.PlayerProfile profile, DataAsset data)
	{
		this.profile = profile;
		this.data = data;
		level = 1;

		// The reset time is set to now with the counter already full, so no regain is pending.
		dailyChickensResetTime = TimeUtils.ServerTimeUTC;
		this.dailyChickens = MaxChickens;

		food = (ObscuredInt)data.def.formulas.gameConstants.startingFood;
		lastMealTime = TimeUtils.ServerTimeUTC;
		
		// Feasts
		feasts = new List<Feast>();
		for(int i=0; i<3 ; i++)
		{
			Feast feast = new Feast();
			feast.type = (FeastType)i;
			feasts.Add(feast);
		}
	}
	
	public void Validate(Secure.PlayerProfile profile, DataAsset data)
	{
		this.profile = profile;
		this.data = data;

		if(level < 1) { level = 1; }

		if(level > MaxFeastHallLevel) { level = MaxFeastHallLevel; }
		
		// A meal time in the future would stall refills, so it is pulled back to now, as is an
		// unset one.
		if(lastMealTime == DateTime.MinValue || lastMealTime > TimeUtils.ServerTimeUTC )
		{
			lastMealTime = TimeUtils.ServerTimeUTC;
		}

		if(this.feasts == null)
		{
			this.feasts = new List<Feast>();
			for(int i=0; i<3; i++)
			{
				Feast feast = new Feast();
				feast.type = (FeastType)i;
				feasts.Add(feast);
			}
		}
		// Feasts need InitDataDef before Update or any cost query; isNew is seeded from their
		// current notify state.
		foreach(Feast feast in feasts)
		{
			feast.InitDataDef(data, profile);
			feast.isNew = feast.NotifyCondition();
		}

		if (dailyChickens > MaxChickens)
		{
			dailyChickens = MaxChickens;
		}
		
		// Caps the wait for the next chicken at one respawn period.
		if (dailyChickensResetTime > TimeUtils.ServerTimeUTC + TimeSpan.FromSeconds(ChickenRespawnTimeSecs))
		{
			dailyChickensResetTime = TimeUtils.ServerTimeUTC + TimeSpan.FromSeconds(ChickenRespawnTimeSecs);
		}
	}
	
	/****************************************************************************************/
	/* FOOD RELATED                                */
	/****************************************************************************************/
	
	public bool IsMaxFood()
	{
		return food >= GetFoodStorageSize();
	}
	
	public int GetFoodStorageSize(int specificLordLevel = -1, int specificKitchenLevel = -1)
	{
		int buildingLevel = (int)level;
		if(specificKitchenLevel != -1) { buildingLevel = specificKitchenLevel; }
		int heroLevel = (int)profile.lordLevel;
		if(specificLordLevel != -1) { heroLevel = specificLordLevel; }

		float baseStorage = 150;
		float multiplier = doubleMaxFoodStorage ? 2 : 1;
		float buildingContribution = 75 * (buildingLevel - 1);
		float heroContribution = 5 * (heroLevel - 1);
		
		// Cap is (150 + 75 per kitchen level above 1 + 5 per lord level above 1), times 2 when
		// doubled. For example, kitchen 3 and lord 5 give 150 + 150 + 20 = 320, or 640 doubled.
		// Passing -1 uses the current levels, and other values preview a different level.
		return (int)((baseStorage + buildingContribution + heroContribution) * multiplier);
	}
	
	public int FoodPerMeal(int specificKitchenLevel = -1) {
		if(specificKitchenLevel == -1) {
			// For example, level 4 gives 5 + 3*3 = 14 food per meal.
			return 5 + ((int)level - 1) * 3;
		} else {
			return 5 + (specificKitchenLevel - 1) * 3;
		}
	}
	
	public float BreakBetweenMeals()
	{
		return data.def.formulas.gameConstants.timeBetweenMeals;
	}
	
	/****************************************************************************************/
	/* UPGRADING                                   */
	/****************************************************************************************/
	
	public delegate void LevelChangedEventHandler();
	public event LevelChangedEventHandler MaxFoodStorageChangedEvent;
	
	public int GetLordLevelRequiredToUpgrade()
	{
		// larderStorageUpgrades is indexed by the current level, so entry n describes the step
		// from n to n+1. At max level, int.MaxValue makes the requirement unreachable.
		if(IsMaxLevel()) { return int.MaxValue; }
		else { return data.def.formulas.larderStorageUpgrades[(int)level].keeperLevelRequired; }
	}
	
	public bool CanUpgrade()
	{
		return Secure.PlayerProfile.Instance.lordLevel >= GetLordLevelRequiredToUpgrade();
	}
	
	public int GetUpgradeCost()
	{
		if(IsMaxLevel()) { return int.MaxValue; }
		else { return data.def.formulas.larderStorageUpgrades[(int)level].cost; }
	}
	
	public bool IsMaxLevel()
	{
		return level >= MaxFeastHallLevel;
	}
	
	public void Upgrade()
	{
		if(IsMaxLevel()) { Debug.LogWarning("Trying to upgrade fully upgraded feast hall."); return; }
		
		// Analytics gets the cost and the new level before the level actually changes.
		AnalyticsManager.singleton.levelUpFeastHall(GetUpgradeCost(), (int)level + 1);
		Secure.PlayerProfile.Instance.quests.LevelUpFeastHall();
		
		level += 1;

		// After leveling, every feast whose unlock level is now met is made ready at once,
		// including feasts still waiting on a timer.
		RefreshFeasts();
		
		if (MaxFoodStorageChangedEvent != null) { MaxFoodStorageChangedEvent(); }
	}
	
	void RefreshFeasts()
	{
		for(int i = 0; i < feasts.Count; i++)
		{
			if(feasts[i].IsUnlocked())
			{
				feasts[i].ReadyNow();
			}
		}
	}
	
	/****************************************************************************************/
	/* UPDATING                                    */
	/****************************************************************************************/
	
	// FOR UPDATING FEASTS' TIME UNTIL SERVED
	public void Update()
	{
		// MAX FOOD - softlock time from added food until breaks over
		if(food >= this.GetFoodStorageSize())
		{
			// While full, the break timer is held at now, so the first refill comes a full break
			// after food drops below the cap.
			lastMealTime = TimeUtils.ServerTimeUTC;
		}
		else
		{
			// NORMAL - add foods accordingly to pass away (empty) time
			float breaksBetweenMeals = this.BreakBetweenMeals();
			if((lastMealTime + TimeSpan.FromSeconds(breaksBetweenMeals)) <= TimeUtils.ServerTimeUTC)
			{
				TimeSpan deltaTime = TimeUtils.ServerTimeUTC - lastMealTime;
				// Only whole breaks count, and lastMealTime advances by exactly those, so leftover
				// time carries to the next check. For example, 60-second breaks and 150 seconds
				// elapsed give 2 meals and move the clock 120 seconds. AddFood still caps the
				// result at storage size.
				int numBreaks = (int)(deltaTime.TotalSeconds / breaksBetweenMeals);
				this.AddFood(numBreaks * FoodPerMeal());
				lastMealTime = lastMealTime.AddSeconds((breaksBetweenMeals * numBreaks));
				Secure.PlayerProfile.Instance.Save();
			}
		}

		foreach(Feast feast in feasts)
		{
			feast.Update();
		}

		// chickens
		if (dailyChickens < MaxChickens)
		{
			// Regains at most one chicken per check, and the next wait starts from now rather than
			// from the previous deadline.
			if (TimeUtils.ServerTimeUTC > dailyChickensResetTime)
			{
				dailyChickensResetTime = TimeUtils.ServerTimeUTC + TimeSpan.FromSeconds(ChickenRespawnTimeSecs);
				dailyChickens++;
			}
		}
	}
	
	public TimeSpan GetTimeUntilNextMeal()
	{
		// Negative once a break has passed but Update has not yet credited it.
		return (lastMealTime + TimeSpan.FromSeconds(this.BreakBetweenMeals())) - TimeUtils.ServerTimeUTC;
	}
	
	/****************************************************************************************/
	/* ADD/SUBTRACT                                */
	/****************************************************************************************/
	
	public delegate void FoodChangedEventHandler(int newFoodAmount, int change);
	public event FoodChangedEventHandler FoodChangedEvent;
	public void AddFood(int amount, bool ignoreFoodStorageCap = false)
	{
		if(amount <= 0)
		{
			Debug.LogWarning("Warning Profile: AddFood() amount is 0 or less, why are you calling this function?");
			return;
		}
		
		if(!ignoreFoodStorageCap)
		{
			int maxFoodStorage = GetFoodStorageSize();
			// Without the override, food is clamped to the cap; for example, cap 320 and food 300
			// plus 50 gives 320. The event still reports the requested amount, not the amount
			// actually added.
			if(food >= maxFoodStorage) { return; }		// NO ROOM FOR INCREASE, IGNORE
			
			// ADD FOOD TO MAX CAP, NO OVERFLOW!
			if(food + amount >= maxFoodStorage) { food = (ObscuredInt)maxFoodStorage; }
			else { food += amount; }
		}
		else
		{
			food += amount;
		}
		
		if(FoodChangedEvent != null) { FoodChangedEvent(food, amount); }
	}

	public void SubtractFood(int amount)
	{
		if(amount <= 0)
		{
			Debug.LogWarning("Warning Profile: SubtractFood() amount is 0 or less, why are you calling this function?");
			return;
		}
		
		// if our food falls below the max food softlock we'll reset the lastMealTime
		int maxFoodStorage = GetFoodStorageSize();
		// Dropping from at or above the cap to below it restarts the break timer now, so the first
		// refill comes one full break later.
		if(food >= maxFoodStorage && food - amount < maxFoodStorage)
		{
			lastMealTime = TimeUtils.ServerTimeUTC;
		}
		
		food -= amount;
		
		// Negative food is logged and kept, and no change event is raised in that case.
		if(food < 0) { Debug.LogWarning("Warning Profile: SubtractFood() Food has gone below 0! Have you forgotten to check how much food you have before trying to take it away?"); return; }
		if(FoodChangedEvent != null) { FoodChangedEvent(food, -amount); }
	}
	
	public int GetMissingFood()
	{
		// Negative when food is above the cap, for example after AddFood with the cap ignored.
		return this.GetFoodStorageSize() - (int)this.food;
	}

	public Feast GetFeast(FeastType feastType)
	{
		// Indexes by the enum's int value, so the list must hold one feast per type in creation
		// order.
		return feasts[(int)feastType];
	}

	#region Meta Tinkering
	public void SetDoubleMaxFoodStorage(bool value)
	{
		// Only changes the flag and raises the event; food already above a now smaller cap is
		// kept.
		doubleMaxFoodStorage = value;
		if (MaxFoodStorageChangedEvent != null)
		{
			MaxFoodStorageChangedEvent();
		}
	}

	public void FireMaxFoodStorageChangedEvent()
	{
		if (MaxFoodStorageChangedEvent != null)
		{
			MaxFoodStorageChangedEvent();
		}
	}
	#endregion
}
