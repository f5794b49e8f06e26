/*
 * Hands out daily treasure chests, one per eligible campaign, and rebuilds the set once the server
 * clock passes the stored reset time. Update drives the daily redraw through DistributeChests,
 * which needs the profile stored by InitDefault or Validate. The lookups and ClaimChest then read
 * and shrink the list. Each DailyChest keeps its live LootSet out of saves and mirrors it into
 * storedLoot, and serialization callbacks convert between the two in both directions.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using Secure;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class DailyChests
{
    [NonSerialized, JsonIgnore]
    private PlayerProfile profile;

    /// <summary>
    /// DateTime.MinValue marks an unset reset time, which Validate replaces with the next midnight.
    /// </summary>
    public DateTime dailyChestResetTime = DateTime.MinValue;
    
    public List<DailyChest> dailyChests;

    public DailyChests()
    {
    }

    public void InitDefault(DataAsset data, PlayerProfile profile)
    {
        this.profile = profile;

        dailyChestResetTime = TimeUtils.GetNextMidnightDateTime();
        dailyChests = new List<DailyChest>();
    }

    public void Validate(DataAsset data, PlayerProfile profile)
    {
        this.profile = profile;
        if (dailyChestResetTime == DateTime.MinValue)
        {
            dailyChestResetTime = TimeUtils.GetNextMidnightDateTime();
        }

        if (dailyChests == null)
        {
            dailyChests = new List<DailyChest>();
        }

        // Rerolls loot for any chest whose loot came back empty after loading, using that chest's
        // own adventure, mode and hero.
        foreach (DailyChest c in dailyChests)
        {
            if (c.lootSet != null && c.lootSet.loot.Count > 0)
            {
                continue;
            }

            AdventureDef adventureDef = data.def.GetAdventure(c.adventureId);
            c.RollLoot(adventureDef, c.mode, profile);
        }
    }

    private void DistributeChests()
    {
        // Clearing first drops yesterday's unclaimed chests, so each redraw starts from nothing.
        dailyChests.Clear();
        foreach (CampaignData campaignData in profile.validCampaignData)
        {
            if (campaignData.IsEvent == true)
            {
                continue;
            }
            List<AdventureData> validAdventures = new List<AdventureData>();

            foreach (AdventureData adventureData in campaignData.adventureData)
            {
                // Only adventures cleared on Normal qualify, and a campaign with none of them gets
                // no chest.
                if(adventureData.IsModeCompleted(Difficulty.Normal) == false)
                {
                    continue;
                }

                validAdventures.Add(adventureData);
            }

            if (validAdventures.Count <= 0)
            {
                continue;
            }

            AdventureData randomAd = validAdventures[(int)(UnityEngine.Random.value * validAdventures.Count)];

            List<Difficulty> validModes = new List<Difficulty>();
            // Normal is always offered, while Hard and Extreme join only when cleared on this
            // adventure; each mode present has an equal chance.
            validModes.Add(Difficulty.Normal);

            if (randomAd.IsModeCompleted(Difficulty.Hard) == true)
            {
                validModes.Add(Difficulty.Hard);
            }

            if (randomAd.IsModeCompleted(Difficulty.Extreme) == true)
            {
                validModes.Add(Difficulty.Extreme);
            }

            Difficulty chosenMode = validModes[(int)(UnityEngine.Random.value * validModes.Count)];

            DailyChest chest = new DailyChest();
            chest.campaignId = campaignData.campaignID;
            chest.adventureId = randomAd.adventureID;
            chest.mode = chosenMode;
            // unitCode must be set before RollLoot, which adds a soul stone for this hero.
            chest.unitCode = profile.heroes[UnityEngine.Random.Range(0, profile.heroes.Count)].unitCode;

            chest.RollLoot(randomAd.adventureDef, chosenMode, profile);

            dailyChests.Add(chest);
        }
    }

    public void Update()
    {
        if(TimeUtils.ServerTimeUTC > dailyChestResetTime)
        {
            DistributeChests();

            // Resets to the next midnight instead of adding a day, so several missed days still
            // produce a single redraw.
            dailyChestResetTime = TimeUtils.GetNextMidnightDateTime();
            profile.Save();
        }
    }

    public DailyChest GetChestForCampaign(int campaignId)
    {
        for (int i = 0; i < dailyChests.Count; ++i)
        {
            DailyChest chest = dailyChests[i];
            if (chest.campaignId == campaignId)
            {
                return chest;
            }
        }
        return null;
    }

    public DailyChest GetChestForAdventure(int adventureId)
    {
        for (int i = 0; i < dailyChests.Count; ++i)
        {
            DailyChest chest = dailyChests[i];
            if (chest.adventureId == adventureId)
            {
                return chest;
            }
        }
        return null;
    }

    public DailyChest GetChestForMode(int adventureId, Difficulty mode)
    {
        for (int i = 0; i < dailyChests.Count; ++i)
        {
            DailyChest chest = dailyChests[i];
            // Stops at the first chest for the adventure, and if that chest's mode differs it
            // returns null without looking further.
            if (chest.adventureId == adventureId)
            {
                if (chest.mode == mode)
                {
                    return chest;
                }

                return null;
            }
        }

        return null;
    }

    public void ClaimChest(int adventureId, Difficulty mode)
    {
        for (int i = 0; i < dailyChests.Count; ++i)
        {
            DailyChest chest = dailyChests[i];
            if (chest.adventureId == adventureId && chest.mode == mode)
            {
                // Returning right after Remove keeps the loop from running over the changed list.
                dailyChests.Remove(chest);
                return;
            }
        }

        Debug.LogWarning("Claim Chest called but no chest found for passed in adventureId and mode");
    }

    public void DEBUGRefreshDailyQuests()
    {
        DistributeChests();
    }
}

[Serializable]
public class DailyChest : ISerializationCallbackReceiver
{
    public int campaignId = -1;
    public int adventureId = -1;
    public Difficulty mode;
    /// <summary>
    /// Serialized form of lootSet, refreshed before each save and read back after each load.
    /// </summary>
    public List<LootDef> storedLoot;
    [NonSerialized, XmlIgnore, JsonIgnore]
    public LootSet lootSet;
    public UnitCode unitCode = UnitCode.Fighter;

    /// <summary>
    /// These attribute hooks let .NET and Json.NET serialization run the same conversion that
    /// Unity's ISerializationCallbackReceiver triggers.
    /// </summary>
    [OnSerializing]
    private void CallOnBeforeSerialize(StreamingContext context)
    {
        OnBeforeSerialize();
    }

    [OnDeserialized]
    private void CallOnAfterDeserialize(StreamingContext context)
    {
        OnAfterDeserialize();
    }

    public void OnBeforeSerialize()
    {
        // A missing loot set is saved as an empty one, so ConvertToLootDefs always has a set to
        // read.
        if (lootSet == null)
        {
            this.lootSet = new LootSet(true, AnalyticsManager.LootSources.DailyChest);
        }
        this.storedLoot = this.lootSet.ConvertToLootDefs();
    }
    public void OnAfterDeserialize()
    {
        this.lootSet = new LootSet(true, AnalyticsManager.LootSources.DailyChest);
        this.lootSet.AddRewardDefs(this.storedLoot);
    }

    public void CheckLoot()
    {
        // Tops up a chest with 10 guild marks when the player is in a guild, adding them only if
        // none are present so repeated calls don't stack.
        if (PlayerProfile.Instance.guildData.IsInGuild() == true)
        {
            bool containsGuildMarks = false;
            foreach (ILoot loot in lootSet.loot)
            {
                if (loot is LootGuildMarks)
                {
                    containsGuildMarks = true;
                    break;
                }
            }

            if (containsGuildMarks == false)
            {
                lootSet.AddGuildMarks(10);
            }
        }
    }

    public void RollLoot(AdventureDef adventureDef, Difficulty difficulty, PlayerProfile profile)
    {
        // Builds three random adventure rewards and one soul stone for unitCode, adds 10 guild
        // marks when in a guild, then converts the set with the daily treasure chest config before
        // storing it.
        LootSet lootSet = new LootSet(true, AnalyticsManager.LootSources.DailyChest);
        lootSet.AddRandomAdventureLoot(3);
        lootSet.AddSoulStone(unitCode, 1);

        if (profile.guildData.IsInGuild() == true)
        {
            lootSet.AddGuildMarks(10);
        }

        this.lootSet = lootSet.Convert(LootSetConvertConfig.CreateDailyTreasureChest());
    }
}
