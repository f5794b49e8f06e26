/*
 * Tracks one feast slot. Eating it marks it unavailable and sets a reset time from the feast's
 * definition, and per-frame Update flips it back once server time reaches that time. A local
 * notification is scheduled for the reset and cancelled when the feast becomes ready. InitDataDef
 * must run before any other call, because the definition and profile it caches are not saved, and
 * every timing, cost and unlock method reads them. Availability and kitchen level together decide
 * the notify badge through NotifyCondition.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Renromex.Framework.Utils;
using Renromex.Framework.Notifications;
using Newtonsoft.Json;

[System.Serializable]
public class Feast : Collectable
{
	/**********************************************************/
	/********************** PUBLICS ***************************/
	/**********************************************************/
	
	public FeastType type;
	/// <summary>
	/// Absolute server-time UTC moment when the feast becomes available again; only meaningful
	/// while isAvailable is false.
	/// </summary>
	public DateTime resetTime;
	
	public bool isAvailable = true;
	
	
	/**********************************************************/
	/************************* LOGIC **************************/
	/**********************************************************/
	
	[NonSerialized]
	[JsonIgnore]
	private FeastDef feastDef;
	
	[NonSerialized]
	[JsonIgnore]
	private Secure.PlayerProfile profile;
	
	public void InitDataDef(DataAsset data, Secure.PlayerProfile profile)
	{
		this.profile = profile;
		// Looked up by type on every load, since the definition is not saved with the profile.
		this.feastDef = data.def.formulas.GetFeastData(type);
		RefreshNotification();
	}
	
	public void EatFeast()
	{
		Secure.PlayerProfile.Instance.quests.HostedFeast();
		
		isAvailable = false;
		// For example, a timeToComplete of 60 sets the reset one hour after the current server
		// time.
		resetTime = TimeUtils.ServerTimeUTC + TimeSpan.FromMinutes (feastDef.timeToComplete);

		int HeroicPointsPerFeast = DataAsset.Instance.def.heroicData.GetHeroicPoints(HeroicPointsType.CompleteFeast).points;
		Secure.PlayerProfile.Instance.heroicMissions.AddPendingPoints(HeroicPointsPerFeast);

		CheckNotify();
		// Passing true schedules the notification with its notify-on-claim flag set.
		RefreshNotification(true);

		AnalyticsManager.singleton.FeastConsumed(type.ToString());
	}
	
	private void RefreshNotification(bool onClaim = false)
	{
		if(profile.GetFeatureUnlock(FeatureUnlockType.FeastHall).unlocked)
		{
			double seconds = GetTimeUntilFeastReset().TotalSeconds;
			// Skips scheduling when the reset has already passed, or when the delay would not fit
			// in the int the scheduler takes.
			if(seconds > 0 && seconds < int.MaxValue)
			{
				string msg = Localization.Instance.GetFormatedText("Feast.Notification.Message", "Size", FeastTypeParser.GetString(type));
				
				NKDontDestroySingleton<NotificationHelper>.getSingleton().ScheduleNotification("Feast" + type.ToString(),
				                                                                               Localization.Instance.GetText("Feast.Notification.Title"),
				                                                                               msg,
				                                                                               (int)seconds,
				                                                                               _notifyOnClaim: onClaim);
			}
		}
	}
	
	public TimeSpan GetTimeUntilFeastReset()
	{
		return resetTime - TimeUtils.ServerTimeUTC;
	}
	
	public delegate void FeastAvailableEventHandler();
	public event FeastAvailableEventHandler FeastAvailableEvent;

	public void Update()
	{
		if(isAvailable == false)
		{
			if (TimeUtils.ServerTimeUTC >= resetTime)
			{
				ReadyNow();	
			}
		}
	}
	
	public void ReadyNow()
	{
		isAvailable = true;
		CheckNotify();
		// Listeners run after the flag and the badge have already been updated.
		if (FeastAvailableEvent != null) { FeastAvailableEvent(); }

		NKDontDestroySingleton<NotificationHelper>.getSingleton().CancelNotification("Feast" + type.ToString());
	}

	public void TakeTimeOffFeastReady(int mins)
	{
		resetTime -= TimeSpan.FromMinutes(mins);

		// Shortens the pending notification by the same amount, so it still fires at the new reset
		// time.
		NKDontDestroySingleton<NotificationHelper>.getSingleton().ReduceTimer("Feast" + type.ToString(), TimeSpan.FromMinutes(mins));
	
	}
	
	public int GetCostToFinishNow()
	{
		// Remaining time rounds up to whole minutes. Up to lastMinuteCount of them are priced at
		// the last-minute rate and the rest at the per-minute rate. For example, 10 minutes left,
		// lastMinuteCount 3, and rates 2 and 1 give 3*2 + 7*1 = 13.
		int remainingMins = Mathf.CeilToInt((float)this.GetTimeUntilFeastReset().TotalMinutes);
		int lastMins = feastDef.lastMinuteCount>remainingMins ? remainingMins : feastDef.lastMinuteCount;
		int nonLastMins = remainingMins - lastMins;
		return Mathf.RoundToInt(lastMins * feastDef.gemsToOpenPerLastMinutes + nonLastMins * feastDef.gemsToOpenPerMinute);
	}
	
	public bool IsUnlocked()
	{
		return profile.kitchen.level >= feastDef.unlockLevel;
	}
	
	public int GetUnlockLevel()
	{
		return feastDef.unlockLevel;
	}
	
	public int GetFeastCost()
	{
		// Cost grows linearly with kitchen level; for example, base 100 and 20 per level at level
		// 3 give 160.
		return feastDef.foodCostBase + (feastDef.foodCostPerLevel * (int)profile.kitchen.level);
	}
	
	public override bool NotifyCondition()
	{
		return isAvailable && IsUnlocked();
	}
}
