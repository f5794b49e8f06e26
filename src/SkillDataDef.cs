/*
 * Skill XP tables: each row holds one XP total per rarity for a skill level. GetXPToLevel
 * subtracts one row from another, so it gives the XP needed between two levels rather than a
 * total.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class SkillLevelDesc
{
    public int xpToLevelCommon;
    public int xpToLevelUncommon;
    public int xpToLevelRare;
    public int xpToLevelSuperRare;
    public int xpToLevelEpic;

    public SkillLevelDesc()
    {
    }
}

[System.Serializable]
public class SkillDataDef
{
    public List<SkillLevelDesc> skillLevelData;

    public SkillDataDef()
    {
    }

    public int MaxSkillLevel()
    {
        return skillLevelData.Count;
    }

    public void Init()
    {
        skillLevelData = new List<SkillLevelDesc>();
    }

    /// <summary>
    /// Levels past the table are clamped to the last row. The default prevLevel of -1 compares with
    /// the row just below, so level must be at least 1. Common values of 100 and 250 at rows 1 and
    /// 2 give 150 for level 2. A rarity not listed returns int.MaxValue.
    /// </summary>
    public int GetXPToLevel(int level, Rarity rarity, int prevLevel = -1)
    {
        if (level >= skillLevelData.Count)
        {
            level = skillLevelData.Count - 1;
        }

        SkillLevelDesc levelDesc = skillLevelData[level];
        SkillLevelDesc prevLevelDesc;
        if (prevLevel == -1)
        {
            prevLevelDesc = skillLevelData[level - 1];
        }
        else
        {
            prevLevelDesc = skillLevelData[prevLevel];
        }

        switch (rarity)
        {
            case Rarity.Common:
                return levelDesc.xpToLevelCommon - prevLevelDesc.xpToLevelCommon;
            case Rarity.Uncommon:
                return levelDesc.xpToLevelUncommon - prevLevelDesc.xpToLevelUncommon;
            case Rarity.Rare:
                return levelDesc.xpToLevelRare - prevLevelDesc.xpToLevelRare;
            case Rarity.SuperRare:
                return levelDesc.xpToLevelSuperRare - prevLevelDesc.xpToLevelSuperRare;
            case Rarity.Epic:
                return levelDesc.xpToLevelEpic - prevLevelDesc.xpToLevelEpic;
            default:
                return int.MaxValue;
        }
    }
}
