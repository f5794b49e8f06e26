/*
 * Holds the player's heroic mission progress. Points unlock loot tiers, pending points are added
 * by feasts, and completed-mission counts lead to a mega reward. There are three mission slots,
 * one for each loot type index 0 to 2. InitDefault builds fresh state, and InitDataDef, after
 * loading, rebuilds missing slots, fills in missing areas and caches the tier definitions. Update
 * runs a reset once server time passes missionResetTime: it zeroes points, rerolls idle missions
 * and flags busy ones to reroll after collection, then ticks every mission. If the feature is
 * still locked, InitDataDef subscribes to the profile's unlock event so the same reset runs when
 * it unlocks.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using Newtonsoft.Json;

[System.Serializable]
public class HeroicMissions
{
	/// <summary>
	/// Raised by AddPendingPoints. HeroicMission.WillBeUnlocked counts it alongside points, but
	/// IsUnlocked does not.
	/// </summary>
	public ObscuredInt    pendingPoints;
	public ObscuredInt    points;
	public ObscuredInt    pendingMissionsComplete;
	public ObscuredInt    missionsComplete;
	public List<HeroicMission>    missions;

	[System.NonSerialized]
	[JsonIgnore]
	DataAsset data;

	[System.NonSerialized]
	[JsonIgnore]
	private HeroicLootDef bronzeLootDef;

	[System.NonSerialized]
	[JsonIgnore]
	private HeroicLootDef silverLootDef;

	[System.NonSerialized]
	[JsonIgnore]
	private HeroicLootDef goldLootDef;

	[System.NonSerialized]
	[JsonIgnore]
    private HeroicLootDef megaLootDef;

	/// <summary>
	/// MinValue means never set; both init paths replace it with the next midnight.
	/// </summary>
	public DateTime missionResetTime = DateTime.MinValue;

	public void InitDefault(DataAsset data)
	{
		this.data = data;
		
		// Hub
		this.pendingPoints = 0;
		
		// Points
		this.points = 0;
		
		this.missionsComplete = 0;
		
		// Missions
		this.missions = new List<HeroicMission>();
		// Only loot types 0 to 2 get a slot; the mega tier has no mission and is reached through
		// missionsComplete.
		for(int i=0; i<3; i++)
		{
			HeroicMission mission = new HeroicMission();
			this.missions.Add(mission);
			mission.lootType			= (HeroicLootType)i;
			mission.missionAreaID	= data.def.heroicData.GetRandomHeroicMissionAreaForType(mission.lootType).uid;
			mission.isNew = false;
		}

		// FTUX show the feature
		missionResetTime = TimeUtils.GetNextMidnightDateTime();
	}
	
	public void InitDataDef(DataAsset data, Secure.PlayerProfile profile)
	{
		this.data = data;
		
		this.bronzeLootDef = data.def.heroicData.GetHeroicLoot(HeroicLootType.Small);
		this.silverLootDef = data.def.heroicData.GetHeroicLoot(HeroicLootType.Medium);
		this.goldLootDef = data.def.heroicData.GetHeroicLoot(HeroicLootType.Large);
		this.megaLootDef = data.def.heroicData.GetHeroicLoot(HeroicLootType.Mega);

		// Make sure we have 3 missions
		if (this.missions == null || this.missions.Count != 3)
		{
			// A null or wrongly sized list is replaced whole, so any saved slot state in it is
			// dropped.
			this.missions = new List<HeroicMission>();
			for(int i=0; i<3; i++)
			{
				HeroicMission mission = new HeroicMission();
				this.missions.Add(mission);
				mission.lootType			= (HeroicLootType)i;
				mission.isNew = false;
			}
		}

		foreach(HeroicMission mission in missions)
		{
			// New slots from the rebuild above, and saved slots with zero or below, get a random
			// area before InitDataDef resolves it.
			if (mission.missionAreaID <= 0)
			{
				mission.missionAreaID = data.def.heroicData.GetRandomHeroicMissionAreaForType(mission.lootType).uid;
			}
			mission.InitDataDef(data, profile);

			// Computed after InitDataDef, because NotifyCondition reads the profile and
			// definitions that call sets.
			mission.isNew = mission.NotifyCondition();
		}

		if (missionResetTime == DateTime.MinValue)
		{
			missionResetTime = TimeUtils.GetNextMidnightDateTime();
		}
		if (!profile.GetFeatureUnlock(FeatureUnlockType.HeroicMissions, 0).unlocked)
		{
			profile.FeatureUnlockedEvent += FeatureUnlocked;
		}
	}

	void FeatureUnlocked(FeatureUnlockType featureType)
	{
		if (featureType != FeatureUnlockType.HeroicMissions) { return; }

		// Unsubscribes so the reset runs only on the first HeroicMissions unlock.
		Secure.PlayerProfile.Instance.FeatureUnlockedEvent -= FeatureUnlocked;

		Reset();
	}

	public void AddPendingPoints(int amount)
	{
		pendingPoints += amount;
		
		// Pending points can change WillBeUnlocked, so all three badges are rechecked; this
		// indexes slots 0 to 2 directly and needs the list to hold three.
		missions[0].CheckNotify();
		missions[1].CheckNotify();
		missions[2].CheckNotify();
	}


	public delegate void HeroicMissionUnlockedEventHandler(HeroicLootType type);
	public event HeroicMissionUnlockedEventHandler HeroicMissionUnlockedEvent;

	public void AddPoints(int amount)
	{
		points += amount;

		// Compares the totals before and after the add to detect a threshold crossing. The else-if
		// chain raises at most one event per call, for the lowest tier crossed. For example, with
		// thresholds 10 and 30, going from 5 to 35 raises only Small.
		if ((int)points - amount < bronzeLootDef.pointsToUnlock && (int)points >= bronzeLootDef.pointsToUnlock)
		{
			if (HeroicMissionUnlockedEvent != null) { HeroicMissionUnlockedEvent(HeroicLootType.Small); }
		}
		else if ((int)points - amount < silverLootDef.pointsToUnlock && (int)points >= silverLootDef.pointsToUnlock)
		{
			if (HeroicMissionUnlockedEvent != null) { HeroicMissionUnlockedEvent(HeroicLootType.Medium); }
		}
		else if ((int)points - amount < goldLootDef.pointsToUnlock && (int)points >= goldLootDef.pointsToUnlock)
		{
			if (HeroicMissionUnlockedEvent != null) { HeroicMissionUnlockedEvent(HeroicLootType.Large); }
		}
	}

	public float GetBronzePerc() {
		return  ((float)points / (float)bronzeLootDef.pointsToUnlock);
	}

	public float GetSilverPerc() {
		// Measures progress between the bronze and silver thresholds; for example, bronze 10,
		// silver 30 and 20 points give 0.5. Results are not clamped, so they are negative before
		// the span starts and above 1 after it ends.
		return  ((float)points - (float)bronzeLootDef.pointsToUnlock) / (float)(silverLootDef.pointsToUnlock - bronzeLootDef.pointsToUnlock);
	}

	public float GetGoldPerc() {
		return  ((float)points - (float)silverLootDef.pointsToUnlock) / (float)(goldLootDef.pointsToUnlock - silverLootDef.pointsToUnlock);
	}


	public delegate void HeroicMissionResetEventHandler();
	public event HeroicMissionResetEventHandler HeroicMissionResetEvent;
	
	public bool IsHeroOnMission(UnitCode unitCode)
	{
		foreach (HeroicMission mission in missions)
		{
			if(mission.heroAssigned == unitCode && mission.status == HeroicMissionStatus.InProgress)
			{
				return true;
			}
		}
		return false;
	}

	public HeroicMission GetMissionHeroIsOn(UnitCode unitCode)
	{
		foreach (HeroicMission mission in missions)
		{
			if(mission.heroAssigned == unitCode)
			{
				return mission;
			}
		}
		return null;
	}

	private void Reset()
	{
		this.pendingPoints = 0;
		this.points = 0;

		foreach(HeroicMission mission in missions)
		{
			// Idle, collected or hero-less slots get a new area now. Slots with a hero out are
			// only flagged, so RewardCollected rerolls them later.
			if (mission.status == HeroicMissionStatus.Unassigned || mission.status == HeroicMissionStatus.Collected || mission.heroAssigned == UnitCode.None) {
				// assign new mission 

				mission.AssignNewMission(data.def);

				continue;
			}

			mission.newDayRollOver = true;
		}

		if(HeroicMissionResetEvent != null) { HeroicMissionResetEvent(); }
	}

	public void Update()
	{
		if(TimeUtils.ServerTimeUTC > missionResetTime)
		{
			// The next reset time is set before Reset and Save, so the saved profile already holds
			// it.
			this.missionResetTime = TimeUtils.GetNextMidnightDateTime();
			this.Reset();
			Secure.PlayerProfile.Instance.Save();
		}

		foreach(HeroicMission mission in missions)
		{
			mission.Update();
		}
	}

	public TimeSpan GetTimeUntilHeroicMissionReset()
	{
		return (this.missionResetTime - TimeUtils.ServerTimeUTC);
	}

	public void AddMissionCompletes(int amount) {
		missionsComplete += amount;
	}

	public bool IsMegaRewardAvailable() {
		return missionsComplete >= megaLootDef.pointsToUnlock;
	}
	public void MegaRewardCollected() {
		// Moves any excess beyond the threshold into the pending count; for example, 7 completions
		// against a threshold of 5 add 2 to pending and leave 0.
		missionsComplete -= megaLootDef.pointsToUnlock;
		pendingMissionsComplete = pendingMissionsComplete + missionsComplete;
		missionsComplete = 0;
	}

	public int GetPointsToUnlockMega() {
		return megaLootDef.pointsToUnlock;
	}

	public LootSet GetMegaReward() {
		// The mega reward is tied to no hero, so no hero and no preferred bonus are passed.
		return megaLootDef.GetReward(UnitCode.None, false);
	}
}
