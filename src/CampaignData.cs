/*
 * A player's saved progress for one campaign: its adventures' progress (AdventureData) and the
 * last adventure chosen on its map. InitDataDef binds the campaign definition after loading and
 * makes sure each adventure of the definition has a record, keeping saved progress. Event
 * campaigns also hold the running event (skuEvent, not saved) and the id of the event their
 * progress belongs to.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Xml.Serialization;
using Secure;

[Serializable]
public class CampaignData
{
    public int campaignID;
    public List<AdventureData> adventureData;
    public int lastSelectedAdvID = -1;
    public bool hasUnlockBeenSeen;
    public string eventID;

    [NonSerialized]
    [JsonIgnore]
    [XmlIgnore]
    public CampaignAsset campaignDef;

    [NonSerialized]
    [JsonIgnore]
    [XmlIgnore]
    public SKUEvent skuEvent;

    public CampaignData() { }

    public void InitDataDef(CampaignAsset campDef)
    {
        campaignDef = campDef;
        campaignID = campDef.id;

        if (adventureData == null)
        {
            adventureData = new List<AdventureData>();
        }

        // Records follow the definition's adventure order; saved records are reused by id.
        List<AdventureData> ordered = new List<AdventureData>();
        foreach (AdventureDef advDef in campDef.adventures)
        {
            AdventureData adv = adventureData.Find((a) => { return a.adventureID == advDef.advId; });
            if (adv == null)
            {
                adv = new AdventureData();
            }
            adv.InitDataDef(advDef);
            ordered.Add(adv);
        }
        adventureData = ordered;
    }

    [JsonIgnore]
    [XmlIgnore]
    public string CampaignName
    {
        get { return campaignDef.CampaignName; }
    }

    [JsonIgnore]
    [XmlIgnore]
    public bool IsEvent
    {
        get { return campaignDef.isEvent; }
    }

    /// <summary>
    /// A normal campaign is always there; an event campaign only while its event runs.
    /// </summary>
    public bool IsAvailable()
    {
        return !IsEvent || skuEvent != null;
    }

    /// <summary>
    /// Unlocked when the first adventure is unlocked on Normal (its prerequisite adventure is done);
    /// a dynamic campaign also needs its minimum keeper level.
    /// </summary>
    public bool IsCampaignUnlocked()
    {
        DynamicCampaignAsset dynamicCampaign = campaignDef as DynamicCampaignAsset;
        if (dynamicCampaign != null && (int)PlayerProfile.Instance.lordLevel < dynamicCampaign.minKeeperLevel)
        {
            return false;
        }
        return adventureData.Count > 0 && adventureData[0].IsUnlocked(Difficulty.Normal);
    }

    public string GetLockedReason()
    {
        return campaignDef.PreReq;
    }

    public bool IsChestAvailable(Difficulty diff)
    {
        foreach (AdventureData adv in adventureData)
        {
            if (adv.IsChestAvailable(diff))
            {
                return true;
            }
        }
        return false;
    }

    public bool IsCompleteOnDifficulty(Difficulty diff)
    {
        foreach (AdventureData adv in adventureData)
        {
            if (!adv.IsModeCompleted(diff))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Clears the completion of every adventure, for a new run of the campaign's event.
    /// </summary>
    public void WipeCampaign()
    {
        foreach (AdventureData adv in adventureData)
        {
            adv.ResetModeData();
        }
    }
}
