/*
 * Holds an upgrade's ordered level entries and, for each level, its gold cost, quantity and the
 * localization keys for its name and description.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class UpgradeDef 
{
    public string locCode;
    public UpgradeType upgradeType;
    public List<UpgradeLevelDef> upgradeLevels;

    /// <summary>
    /// Levels beyond the list stay at the last entry; for example, with 3 entries, level 5 returns
    /// index 2. A negative level, or an empty list, makes the List indexer throw.
    /// </summary>
    public UpgradeLevelDef GetUpgradeLevel(int level)
    {
        if (level >= upgradeLevels.Count)
        {
            return upgradeLevels[upgradeLevels.Count - 1];
        }
        else
        {
            return upgradeLevels[level];
        }
    }
}


[Serializable]
public class UpgradeLevelDef
{
    public string locCode;
    
    public string NameLoc
    {
        get
        {
            // For example, locCode "Armor" gives "Upgrade.Armor.Name", the key that Name passes to
            // Localization.
            return "Upgrade." + locCode + ".Name";
        }

    }

    public string Name
    {
        get
        {
            return Localization.Instance.GetText(NameLoc);
        }
    }

    public string DescriptionLoc
    {
        get
        {
            return "Upgrade." + locCode + ".Description";
        }
    }

    public string Description
    {
        get
        {
            return Localization.Instance.GetText(DescriptionLoc);
        }

    }

    public int goldCost;
    public int qty;
}
