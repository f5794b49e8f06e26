/*
 * Stores a player's saved progress for one adventure as a list of per-difficulty records. It
 * answers completion, chest, unlock and prerequisite queries by finding the record for a
 * difficulty. InitDataDef attaches the static adventure definition after loading and makes sure
 * there is one record for each reward difficulty in the definition, keeping saved completion
 * flags. A query for a difficulty with no record returns false or "NOT FOUND" instead of throwing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Secure;
using Newtonsoft.Json;
using System.Xml.Serialization;

[System.Serializable]
public class AdventureData
{
    public int adventureID;

    public List<AdventureModeData> modeData;

    [NonSerialized]
    [JsonIgnore]
    [XmlIgnore]
    public AdventureDef adventureDef;


    public AdventureData() { }

    public void InitDataDef(AdventureDef advDef)
    {
        adventureDef = advDef;
        adventureID = advDef.advId;

        // A fresh save has no list yet; saved records are kept and only re-linked to their
        // definitions.
        if (modeData == null)
        {
            modeData = new List<AdventureModeData>();
        }

        foreach (AdventureRewardDef adventureRewardDef in advDef.rewards)
        {
            bool found = false;
            foreach (AdventureModeData modeData in modeData)
            {
                if (modeData.mode == adventureRewardDef.difficulty)
                {
                    modeData.InitDataDef(adventureRewardDef, adventureDef.GetPreReq(adventureRewardDef.difficulty));
                    found = true;
                    break;
                }
            }

            // A difficulty with no saved record gets a new one, which is incomplete by default.
            if (!found)
            {
                AdventureModeData tempModeData = new AdventureModeData();
                tempModeData.InitDataDef(adventureRewardDef, adventureDef.GetPreReq(adventureRewardDef.difficulty));
                modeData.Add(tempModeData);
            }
        }
    }

    [JsonIgnore]
    [XmlIgnore]
    public string AdventureName
    {
        get { return adventureDef.AdventureName; }
    }

    [XmlIgnore]
    [JsonIgnore]
    public string Description
    {
        get { return adventureDef.Description; }
    }

    public void CompleteMode(Difficulty mode)
    {
        foreach(AdventureModeData modeData in modeData)
        {
            if(modeData.mode == mode)
            {
                modeData.completed = true;
                return;
            }
        }

        // Completing a difficulty that has no record only logs an error; nothing is stored.
        Debug.LogError("Mode/Diff data not found for adventure id: " + adventureID + " when trying to set complete on that mode");
    }

    public bool IsModeCompleted(Difficulty mode )
    {
        foreach(AdventureModeData modeData in modeData)
        {
            if (modeData.mode == mode)
            {
                return modeData.completed;
            }
        }

        return false;
    }

    public bool ResetModeData() {
        foreach (AdventureModeData modeData in modeData) {
            modeData.completed = false;
        }
        // Clears every completion flag and always returns false.
        return false;
    }

    public bool IsChestAvailable(Difficulty mode)
    {
        foreach (AdventureModeData modeData in modeData)
        {
            if (modeData.mode == mode)
            {
                // The record decides: a chest needs the difficulty to be uncompleted and unlocked.
                return modeData.IsChestAvailable();
            }
        }

        return false;
    }

    public bool IsUnlocked(Difficulty mode)
    {
        foreach(AdventureModeData modeData in modeData)
        {
            if(modeData.mode == mode)
            {
                return modeData.IsUnlocked();
            }
        }

        return false;
    }

    public string GetPreReqStr(Difficulty mode)
    {
        foreach (AdventureModeData modeData in modeData)
        {
            if (modeData.mode == mode)
            {
                return modeData.GetPreReqStr();
            }
        }

        return "NOT FOUND";
    }

}
