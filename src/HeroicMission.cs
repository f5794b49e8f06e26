/*
 * Runs one heroic mission slot through its states. Assigning a hero moves it from Unassigned to
 * InProgress, with a finish time scaled by the hero's rarity. Update or FinishNow then moves it to
 * ReadyForCollection. RewardCollected moves it to Collected or, if a daily reset came while the
 * hero was out, straight to a fresh Unassigned mission. Loot and area definitions are resolved by
 * InitDataDef and are not saved, so InitDataDef must run after loading. Each status change calls
 * CheckNotify, and a local notification keyed by loot type tracks the hero's return.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using Renromex.Framework.Notifications;
using Renromex.Framework.Utils;
using Newtonsoft.Json;

[System.Serializable]
public class HeroicMission : Collectable
{
	public HeroicMissionStatus status;
	/// <summary>
	/// -1 marks that no area has been picked yet; the owning collection replaces values of zero or
	/// below with a random area.
	/// </summary>
	public int missionAreaID = -1;
	/// <summary>
	/// Set by the daily reset while a hero is still out, so collecting the reward starts a new
	/// mission instead of marking the slot Collected.
	/// </summary>
	public bool newDayRollOver;
	public HeroicLootType lootType;
	public DateTime finishTime;
	
	public UnitCode heroAssigned;
	
	[NonSerialized]
	[JsonIgnore]
	public HeroicLootDef lootDef;

	[NonSerialized]
	[JsonIgnore]
	public HeroicMissionAreaDef areaDef;	// Public for Client Code
	
	[NonSerialized]
	[JsonIgnore]
	private Secure.PlayerProfile profile;
	
	[NonSerialized]
	[JsonIgnore]
	DataAsset data;
	
	public void InitDataDef(DataAsset data, Secure.PlayerProfile profile)
	{
		this.profile = profile;
		this.data = data;
		this.lootDef = data.def.heroicData.GetHeroicLoot(lootType);
		this.areaDef = data.def.heroicData.GetHeroicMissionArea(missionAreaID);
		RefreshNotification();
	}
	
	public TimeSpan GetTimeToComplete(Rarity heroRarity) {
		// Base loot minutes times the rarity's multiplier from game constants, indexed by the
		// rarity's int value. For example, 120 minutes with a 0.5 multiplier gives one hour.
		TimeSpan rarityMod = TimeSpan.FromMinutes(lootDef.timeToComplete * DataAsset.Instance.def.formulas.gameConstants.heroicMissionHeroRarityTimeMod[(int)heroRarity]);

		return rarityMod;
	}
	
	public void AssignHeroToMission(Hero hero)
	{
		// Both guards only log and leave the mission untouched, so callers must check status and
		// the hero slot themselves.
		if(status != HeroicMissionStatus.Unassigned)
		{
			Debug.LogWarning("Assigning a hero to a mission that is not status: Unassigned!");
			return;
		}
		if(heroAssigned != UnitCode.None)
		{
			Debug.LogWarning("Assigning a hero to a mission that already has a hero assigned!");
			return;
		}
		
		heroAssigned = hero.unitCode;
		finishTime = TimeUtils.ServerTimeUTC + GetTimeToComplete(hero.Rarity);

		
		status = HeroicMissionStatus.InProgress;
		CheckNotify();
		// RefreshNotification only schedules for InProgress, so it must run after the status
		// change above.
		RefreshNotification(true);

		if (areaDef != null && hero != null)
		{
			AnalyticsManager.singleton.StartExploring(areaDef.locCode, hero, areaDef.lootType.ToString(), missionAreaID);
		}
	}
	
	private void RefreshNotification(bool onClaim = false)
	{
		if(profile.GetFeatureUnlock(FeatureUnlockType.HeroicMissions).unlocked)
		{
			if(status == HeroicMissionStatus.InProgress)
			{
				double seconds = GetTimeUntilCompletetion().TotalSeconds;
				// The delay must be positive and fit in the int the scheduler takes.
				if(seconds > 0 && seconds < int.MaxValue)
				{
					string msg = Localization.Instance.GetFormatedText("HeroicMissionsDlg.HeroReturnedMessage", new string[2]{ "HeroName", "MissionName" }, new string[2]{HeroTypeR.GetString(heroAssigned), areaDef.ItemName});
					
					// The key depends only on loot type, so it matches the cancel in FinishNow and
					// the ReduceTimer in DeductFromFinishTime for this slot.
					NKDontDestroySingleton<NotificationHelper>.getSingleton().ScheduleNotification("HeroicMissions" + lootType,
					                                                                               Localization.Instance.GetText("HeroicMissionsDlg.HeroReturnedTitle"),
					                                                                               msg,
					                                                                               (int)seconds,
					                                                                               _notifyOnClaim: onClaim);
				}
			}
		}
	}

	
	public void Update()
	{
		if(status == HeroicMissionStatus.InProgress)
		{
			if(TimeUtils.ServerTimeUTC >= finishTime)
			{
				FinishNow();
				// Persists the status change as soon as the mission completes on its own.
				profile.Save(false);
			}
		}
	}

	public delegate void HeroicMissionReadyForCollectionEventHandler();
	public event HeroicMissionReadyForCollectionEventHandler HeroicMissionReadyForCollectionEvent;

	public void FinishNow () {
		status = HeroicMissionStatus.ReadyForCollection;
		CheckNotify();
		if (HeroicMissionReadyForCollectionEvent != null) {
			HeroicMissionReadyForCollectionEvent();
		}

		NKDontDestroySingleton<NotificationHelper>.getSingleton().CancelNotification("HeroicMissions" + lootType);

		AnalyticsManager.singleton.EndExploring(this.missionAreaID, this.lootType);
	}

	
	public TimeSpan GetTimeUntilCompletetion()
	{
		// Clamped at zero, so callers never see a negative span once the mission is due.
		if(TimeUtils.ServerTimeUTC >= finishTime)
		{
			return TimeSpan.FromSeconds(0);
		}
		return finishTime - TimeUtils.ServerTimeUTC;
	}
	
	public void DeductFromFinishTime (int value) {
		finishTime = finishTime.AddMinutes(-value);

		NKDontDestroySingleton<NotificationHelper>.getSingleton().ReduceTimer("HeroicMissions" + lootType, TimeSpan.FromMinutes(value));
	}
	
	public int GetCostToFinishNow()
	{
		// Uses the same pricing as feasts. Because remaining time is clamped at zero, a mission
		// that is already due costs nothing.
		int remainingMins = Mathf.CeilToInt((float)this.GetTimeUntilCompletetion().TotalMinutes);
		int lastMins = lootDef.lastMinuteCount>remainingMins ? remainingMins : lootDef.lastMinuteCount;
		int nonLastMins = remainingMins - lastMins;
		return Mathf.RoundToInt(lastMins * lootDef.gemsToOpenPerLastMinutes + nonLastMins * lootDef.gemsToOpenPerMinute);
	}
	
	public LootSet GetReward()
	{
		// Whether the assigned hero is preferred for this area is passed to the loot definition,
		// which decides the reward.
		return lootDef.GetReward(heroAssigned, areaDef.IsPreferredHero(heroAssigned));
	}

	public LootSet GetReward(UnitCode forHero)
	{
		// Lets callers preview the reward for any hero, not only the assigned one.
		return lootDef.GetReward(forHero, areaDef.IsPreferredHero(forHero));
	}

	public void RewardCollected()
	{
		heroAssigned = UnitCode.None;

		// Each collection adds one to the collection-wide pending completion count.
		profile.heroicMissions.pendingMissionsComplete++;

		if (newDayRollOver) {
			AssignNewMission();
		}
		else {
			status = HeroicMissionStatus.Collected;
			CheckNotify();
		}
	}

	public void AssignNewMission(DataDefAsset def = null) {
		if (def == null)
		{
			def = DataAsset.Instance.def;
		}

		// Picks a new random area of the same loot type. The def parameter lets Reset pass the
		// definitions it already holds.
		missionAreaID = def.heroicData.GetRandomHeroicMissionAreaForType(lootType).uid;

		this.areaDef = def.heroicData.GetHeroicMissionArea(missionAreaID);
		status = HeroicMissionStatus.Unassigned;
		newDayRollOver = false;
		heroAssigned = UnitCode.None;

		CheckNotify();
	}
	public bool IsUnlocked()
	{
		return profile.heroicMissions.points >= lootDef.pointsToUnlock;
	}
	
	bool WillBeUnlocked()
	{
		// Includes pending points, so a slot's badge can show before those points move into
		// points.
		return (profile.heroicMissions.points + profile.heroicMissions.pendingPoints >= lootDef.pointsToUnlock);
	}

	public override bool NotifyCondition()
	{
		// && binds tighter than ||. ReadyForCollection therefore notifies even while the feature
		// is locked, whereas an Unassigned slot needs the feature unlocked and enough points,
		// including pending ones.
		return profile.GetFeatureUnlock(FeatureUnlockType.HeroicMissions).unlocked && status == HeroicMissionStatus.Unassigned && WillBeUnlocked() || status == HeroicMissionStatus.ReadyForCollection;
	}
}
