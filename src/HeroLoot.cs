/*
 * Tracks one hero's loot spot: which adventure and difficulty hold it, whether it can be claimed,
 * and when it returns after a claim. InitDataDef must provide the profile and data asset before
 * LootClaimed, ReadyNow or GetCostToFinishNow run. Claiming clears the location and starts a timer
 * taken from data.def.heroLoot. Update is called repeatedly and calls ReadyNow once the timer has
 * passed. ReadyNow asks the owning HeroLoots to pick a new location and raises HeroLootReadyEvent.
 * GetCostToFinishNow prices skipping the remaining wait in gems.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

using Secure;

[Serializable]
public class HeroLoot
{
    public UnitCode heroType = UnitCode.Fighter;
    public bool isAvailable = true;
    /// <summary>
    /// -1 and Difficulty.None mark a loot with no location; HeroLoots treats either one as needing
    /// a new spot.
    /// </summary>
    public int adventureId = -1;
    public int adventureLevel = -1;
    public Difficulty diff = Difficulty.None;
    public DateTime resetTime;

    [NonSerialized]
    [JsonIgnore]
    private PlayerProfile profile;
    [NonSerialized]
    [JsonIgnore]
    private DataAsset data;

    public delegate void HeroLootReadyEventHandler();
    public event HeroLootReadyEventHandler HeroLootReadyEvent;

    public HeroLoot() { }

    public void InitDataDef(PlayerProfile profile, DataAsset data)
    {
        this.profile = profile;
        this.data = data;
    }

    public void LootClaimed()
    {
        isAvailable = false;

        if (data == null)
        {
            Debug.LogError("Data is null!!");
        }

        if (data.def == null)
        {
            Debug.LogError("Datadef is null!!");
        }

        if (data.def.heroLoot == null)
        {
            Debug.LogError("Datadef.heroLoot is null!!");
        }

        resetTime = TimeUtils.ServerTimeUTC + TimeSpan.FromMinutes(data.def.heroLoot.resetTimeMins);

        // The location is cleared, but heroType and adventureLevel stay. ReadyNow picks a new
        // spot.
        adventureId = -1;
        diff = Difficulty.None;
    }

    public TimeSpan GetTimeUntilReady()
    {
        // Negative once resetTime has passed.
        TimeSpan timeSpan = resetTime - TimeUtils.ServerTimeUTC;
        return timeSpan;
    }

    public void SetResetTime(int value)
    {
        // Adds minutes; a negative value shortens the wait.
        resetTime = resetTime.AddMinutes(value);
    }

    public void Update()
    {
        // The isAvailable check keeps ReadyNow from running again on later updates.
        if (!isAvailable && TimeUtils.ServerTimeUTC >= resetTime)
        {
            ReadyNow();
        }
    }

    public void ReadyNow()
    {
        isAvailable = true;

        profile.heroLoots.PickNewLocationForLoot(this);

        if (HeroLootReadyEvent != null)
        {
            HeroLootReadyEvent();
        }
    }

    public int GetCostToFinishNow()
    {
        // Partial minutes round up, so 90 seconds left counts as 2 minutes.
        int totalMinutes = Mathf.CeilToInt((float)GetTimeUntilReady().TotalMinutes);

        int lastMinutes = 0;
        int firstMinutes = 0;

        // The last lastMinuteCount minutes of the wait use their own rate and the rest use the
        // per-minute rate. For example, 30 minutes left with lastMinuteCount 10 gives 10 minutes
        // at gemsToOpenPerLastMinutes and 20 at gemsToOpenPerMinute, each part rounded up.
        if (data.def.heroLoot.lastMinuteCount > totalMinutes)
        {
            lastMinutes = totalMinutes;
            firstMinutes = 0;
        }
        else
        {
            lastMinutes = data.def.heroLoot.lastMinuteCount;

            firstMinutes = totalMinutes - lastMinutes;
        }

        int cost = Mathf.CeilToInt(lastMinutes * data.def.heroLoot.gemsToOpenPerLastMinutes) +
                    Mathf.CeilToInt(firstMinutes * data.def.heroLoot.gemsToOpenPerMinute);

        Rarity rarity = profile.GetHero(heroType).Rarity;

        // Scaled by the hero's rarity multiplier, indexed by the Rarity value as int, then rounded
        // to the nearest whole number.
        cost = Mathf.RoundToInt(cost * data.def.heroLoot.heroRarityMultiplier[(int)rarity]);

        return cost;
    }

}
