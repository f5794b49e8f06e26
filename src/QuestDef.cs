/*
 * Defines a quest: its localization keys built from locCode, its unlock data, a keeper XP reward
 * scaled by profile levels, and tests a party must pass. Loot is used at runtime as a LootSet but
 * is serialized as the storedLoot list. The Unity callbacks and the .NET
 * OnSerializing/OnDeserialized hooks both call the same two methods, so every serialization path
 * keeps the two forms in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using System.Xml.Serialization;
using System.Runtime.Serialization;

[Serializable]
public class QuestDef : ISerializationCallbackReceiver
{
    public string locCode;

    public QuestCode questCode;
    public bool enabled;
    public bool dailyQuest = false;

    public string gameCenterID;
    public string googlePlayID;
    public int nkID;

    public QuestCode preReqQuestCode;

    public int requiredLordLevel;

    public QuestCondition condition;
    public List<int> conditionParams;

    public List<UnitCode> units;
    public List<LootDef> storedLoot;

    /// <summary>
    /// This set is left out of every serializer; it is rebuilt from storedLoot after each load.
    /// </summary>
    [NonSerialized]
    [XmlIgnore]
    [JsonIgnore]
    public LootSet lootSet;

    public float keeperValue = 0;

    public Rarity rarity = Rarity.None;

    public string QuestNameLoc
    {
        get
        {
            return "Quest." + locCode + ".TaskName";
        }
    }

    public string QuestName
    {
        get
        {
            return Localization.Instance.GetText(QuestNameLoc);
        }
    }

    public string DescriptionLoc
    {
        get
        {
            return "Quest." + locCode + ".Description";
        }
    }

    public string Description
    {
        get
        {
            return Localization.Instance.GetText(DescriptionLoc);
        }
    }

    /// <summary>
    /// For example, lordLevel 4, 3 tower floors and keeperValue 2.5 give 30. With 0 floors the
    /// multiplier is 1. A keeperValue of 0 or less returns 0 before the profile is read.
    /// </summary>
    public int CalcKeeperXP()
    {
        if (keeperValue <= 0)
        {
            return 0;
        }

        float towerMulti = Secure.PlayerProfile.Instance.tower.floors.Count;
        if (towerMulti < 1)
        {
            towerMulti = 1;
        }

        float lordMulti = (int)Secure.PlayerProfile.Instance.lordLevel;

        float bonusKeeperXp = lordMulti * towerMulti * keeperValue;
        return Mathf.CeilToInt(bonusKeeperXp);
    }

    [OnSerializing]
    void CallOnBeforeSerialize(StreamingContext context)
    {
        this.OnBeforeSerialize();
    }

    [OnDeserialized]
    private void CallOnAfterDeserialize(StreamingContext context)
    {
        this.OnAfterDeserialize();
    }

    /// <summary>
    /// A missing set is replaced with an empty one, so storedLoot is always rewritten from a set.
    /// </summary>
    public void OnBeforeSerialize()
    {
        if (this.lootSet == null)
        {
            this.lootSet = new LootSet(true, AnalyticsManager.LootSources.Quest);
        }

        this.storedLoot = this.lootSet.ConvertToLootDefs();
    }

    /// <summary>
    /// Replaces any existing lootSet with a fresh set built from storedLoot.
    /// </summary>
    public void OnAfterDeserialize()
    {
        this.lootSet = new LootSet(true, AnalyticsManager.LootSources.Quest);
        lootSet.AddRewardDefs(this.storedLoot);
    }

    /// <summary>
    /// Builds from storedLoot rather than lootSet, so it misses any lootSet changes made since the
    /// last serialize.
    /// </summary>
    public LootSet CloneLootSet()
    {
        LootSet cloned = new LootSet(true, AnalyticsManager.LootSources.Quest);
        cloned.AddRewardDefs(this.storedLoot);
        return cloned;
    }

    public string FormatRewardMessage()
    {
        return "TODO: replace with icons";
    }

    /// <summary>
    /// An empty units list passes any party. Otherwise at least one member's unitCode must appear
    /// in the list.
    /// </summary>
    public bool PassesPartyUnitTest(List<TeamMemberDef> party)
    {
        if (this.units.Count == 0)
        {
            return true;
        }

        foreach (TeamMemberDef member in party)
        {
            if (this.units.Contains(member.unitCode))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// With Rarity.None any party passes. Otherwise at least one member must have that rarity.
    /// </summary>
    public bool PassesPartyRarityTest(List<TeamMemberDef> party)
    {
        if (this.rarity == Rarity.None)
        {
            return true;
        }

        foreach (TeamMemberDef member in party)
        {
            if (this.rarity == member.unitAsset.rarity)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Both tests must pass, but different members may satisfy each one.
    /// </summary>
    public bool PassesPartyTest(List<TeamMemberDef> party)
    {
        return PassesPartyUnitTest(party) && PassesPartyRarityTest(party);
    }
}
