/*
 * Holds three serialized lists of heroic-mission definitions and finds entries by linear search:
 * points and loot by their type enum, and mission areas by uid or at random within a loot type.
 * Each lookup returns the first match, so a duplicate type or uid hides any later entry with the
 * same key, and a lookup with no match returns null.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class HeroicData
{
    public List<HeroicPointsDef> heroicPoints;
    public List<HeroicLootDef> heroicLoot;
    public List<HeroicMissionAreaDef> heroicMissionAreas;

    public HeroicData()
    {
    }

    public HeroicPointsDef GetHeroicPoints(HeroicPointsType type)
    {
        foreach (var def in heroicPoints)
        {
            if (def.pointType == type)
            {
                return def;
            }
        }
        return null;
    }

    public HeroicLootDef GetHeroicLoot(HeroicLootType type)
    {
        foreach (var def in heroicLoot)
        {
            if (def.lootType == type)
            {
                return def;
            }
        }
        return null;
    }

    public HeroicMissionAreaDef GetHeroicMissionArea(int id)
    {
        foreach (var def in heroicMissionAreas)
        {
            if (def.uid == id)
            {
                return def;
            }
        }
        return null;
    }

    //should only be called after checking if the area is repetable
    public HeroicMissionAreaDef GetRandomHeroicMissionAreaForType(HeroicLootType type, int excludeID = -1)
    {
        List<HeroicMissionAreaDef> mails = new List<HeroicMissionAreaDef>();
        foreach (var def in heroicMissionAreas)
        {
            if (def.lootType == type && def.uid != excludeID)
            {
                mails.Add(def);
            }
        }

        // Random.Range with int arguments excludes the upper bound, so the index is always in
        // range while candidates exist. If the list is empty, because no area has this loot type
        // or the only one is excluded, the index is out of range and the List indexer throws.
        return mails[UnityEngine.Random.Range(0, mails.Count)];
    }

}
