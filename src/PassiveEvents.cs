/*
 * Keeps a progress record for each passive event, keyed by event id and created on first lookup.
 * Validate stores the profile and drops records created more than 90 days before the current
 * server time. UsedResource adds spent amounts to the active event's score, but only once quests
 * are unlocked. GetClaimableRewardCount counts rewards past the last claimed one whose thresholds
 * the score meets.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class PassiveEvents
{
    public List<PassiveEventData> eventData;

    /// <summary>
    /// Skipped by both Unity and Json serialization and set only by Validate, which must run before
    /// UsedResource.
    /// </summary>
    [NonSerialized]
    [Newtonsoft.Json.JsonIgnore]
    Secure.PlayerProfile profile;

    public PassiveEvents()
    {
    }

    public void Validate(Secure.PlayerProfile profile)
    {
        this.profile = profile;

        if (eventData == null)
            eventData = new List<PassiveEventData>();

        // Cleanup outdated events
        for (int i = 0; i < eventData.Count; i++)
        {
            PassiveEventData data = eventData[i];
            if (data.createdDate + TimeSpan.FromDays(90) < TimeUtils.ServerTimeUTC)
            {
                // Stepping i back after RemoveAt stops the next record, now moved into this index,
                // from being skipped.
                eventData.RemoveAt(i);
                i--;
            }
        }
    }

    public void UsedResource(PassiveEventType type, int amount)
    {
        if (!profile.GetFeatureUnlock(FeatureUnlockType.Quests).unlocked)
            return;

        SKUPassiveEvent evnt = SKUSettings.Instance.GetActivePassiveEvent(type);
        if (evnt != null)
        {
            // Looking up the record creates it on first use, so the score builds up from zero.
            PassiveEventData data = GetDataForEvent(evnt);
            data.score += amount;

            profile.CollectableChanged();
        }
    }

    public PassiveEventData GetDataForEvent(SKUEvent evnt)
    {
        foreach (PassiveEventData data in eventData)
        {
            if (data.eventID == evnt.id)
                return data;
        }

        PassiveEventData newData = new PassiveEventData();
        newData.eventID = evnt.id;
        newData.createdDate = TimeUtils.ServerTimeUTC;
        eventData.Add(newData);

        return newData;
    }

    public int GetClaimableRewardCount(PassiveEventType type)
    {
        SKUPassiveEvent evnt = SKUSettings.Instance.GetActivePassiveEvent(type);
        if (evnt == null)
            return 0;

        SKUPassiveEventRewardSet rewardSet = evnt.GetRewardSet();
        if (rewardSet == null)
            return 0;

        PassiveEventData data = GetDataForEvent(evnt);

        int count = 0;
        // Starts just past the last claimed index. Example: with claimed index 0, thresholds 10,
        // 20 and 30, and a score of 25, indices 1 and 2 are checked, only 20 is met, and the count
        // is 1.
        for(int i=data.claimedItemIndex+1; i<rewardSet.rewards.Count; i++)
        {
            SKUPassiveEventReward reward = rewardSet.rewards[i];
            if (data.score >= reward.threshold)
            {
                count++;
            }
        }
        return count;
    }
}

[System.Serializable]
public class PassiveEventData
{
    public string eventID;
    public System.DateTime createdDate;
    public int score;
    /// <summary>
    /// -1 means no reward has been claimed yet, so counting starts at index 0.
    /// </summary>
    public int claimedItemIndex = -1;

    public PassiveEventData() 
    {
    }
}
