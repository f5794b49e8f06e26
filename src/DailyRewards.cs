/*
 * Tracks a login-reward streak tied to the active daily-reward event, with one claim per server
 * day up to MAX_DAYS. CheckEvent caches the event and restarts the streak whenever its id changes.
 * HasDailyReward runs that check before testing availability, while ClaimDailyReward advances the
 * streak without checking, so callers test HasDailyReward first.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using Secure;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class DailyRewards
{
    public const int MAX_DAYS = 24;

    public string currentEventID;
    public int daysInARow;
    public DateTime nextDayTime;

    [NonSerialized, JsonIgnore]
    private SKUDailyRewardEvent currentMonthEvent;

    [NonSerialized, JsonIgnore]
    private PlayerProfile profile;

    public DailyRewards()
    {
        
    }

    public void Validate(PlayerProfile profile)
    {
        this.profile = profile;
    }

    public void CheckEvent()
    {
        if (currentMonthEvent == null || !currentMonthEvent.IsActive())
        {
            List<SKUEvent> monthlyEvents = SKUSettings.Instance.GetEvents(SKUEventType.DailyRewards, true);
            if (monthlyEvents.Count > 0)
            {
                // When several events are active, the first one returned is used.
                this.currentMonthEvent = (SKUDailyRewardEvent)monthlyEvents[0];
            }
            else
            {
                this.currentMonthEvent = null;
            }
        }

        if(currentMonthEvent == null)
        {
            return;
        }

        if (this.currentEventID != this.currentMonthEvent.id)
        {
            this.currentEventID = this.currentMonthEvent.id;
            // A new event id restarts the streak at zero and makes the first reward claimable at
            // once.
            this.daysInARow = 0;
            this.nextDayTime = TimeUtils.ServerTimeUTC;
        }
    }

    public bool HasDailyReward()
    {
        this.CheckEvent();
        return this.currentMonthEvent != null && TimeUtils.ServerTimeUTC >= this.nextDayTime && !this.IsComplete();
    }

    public bool IsComplete()
    {
        return this.daysInARow >= DailyRewards.MAX_DAYS;
    }

    public void ClaimDailyReward()
    {
        ++this.daysInARow;
        // Waiting for the next midnight rather than a full day means a claim late in one day can
        // be followed early the next.
        this.nextDayTime = TimeUtils.GetNextMidnightDateTime();
    }
}
