/*
 * Soul level table for heroes, where each row gives the stones and cost for that level, a skill
 * level cap and stat bonuses. Level n maps to row n - 1, so the getters for a single level index
 * soulLevel - 1, while the totals sum the first soulLevel rows. Each stat bonus comes in two
 * forms: the plain getter returns the row for the given level alone, and the Accumulated one adds
 * up every row up to it.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class SoulStoneLevelDef
{
    public int soulLevel;
    public int stonesToLevel;
    public int costToLevel;
    public int skillLevelCap;
    public int bonusHP;
    public int bonusAttack;
    public int bonusDefence;

    public SoulStoneLevelDef()
    {
    }
}

[System.Serializable]
public class SoulStoneDef
{
    public List<SoulStoneLevelDef> soulStoneLevelData;

    public SoulStoneDef()
    {
    }

    public int GetSoulStonesForSoulLevel(int soulLevel)
    {
        return soulStoneLevelData[soulLevel - 1].stonesToLevel;
    }

    /// <summary>
    /// Adds stonesToLevel for levels 1 through soulLevel. Rows of 10, 20 and 50 give 30 for level
    /// 2. A soulLevel beyond the table makes the indexer throw.
    /// </summary>
    public int GetSoulStonesToGetToSoulLevel(int soulLevel)
    {
        int total = 0;
        for (int i = 0; i < soulLevel; i++)
        {
            total += soulStoneLevelData[i].stonesToLevel;
        }
        return total;
    }

    public int GetTotalSoulStonesToMaxSoulLevel()
    {
        int total = 0;
        for (int i = 0, count = soulStoneLevelData.Count; i < count; i++)
        {
            total += soulStoneLevelData[i].stonesToLevel;
        }
        return total;
    }

    public int GetCostForSoulLevel(int soulLevel)
    {
        return soulStoneLevelData[soulLevel-1].costToLevel;
    }

    public int GetSkillLevelCapForSoulLevel(int soulLevel)
    {
        return soulStoneLevelData[soulLevel-1].skillLevelCap;
    }

    /// <summary>
    /// The row count is the highest soul level.
    /// </summary>
    public int MaxSoulLevel
    {
        get { return soulStoneLevelData.Count; }
    }

    /// <summary>
    /// The loop overwrites rather than adds, so the result is only the bonusHP of row soulLevel -
    /// 1, or 0 at level 0.
    /// </summary>
    public int GetSoulBonusHP(int soulLevel)
    {
        int bonusHP = 0;
        for (int i = 0; i < soulLevel; i++)
        {
            bonusHP = soulStoneLevelData[i].bonusHP;
        }
        return bonusHP;
    }

    public int GetAccumulatedSoulBonusHP(int soulLevel)
    {
        int bonusHP = 0;
        for (int i = 0; i < soulLevel; i++)
        {
            bonusHP += soulStoneLevelData[i].bonusHP;
        }
        return bonusHP;
    }

    public int GetSoulBonusAttack(int soulLevel)
    {
        int bonusAttack = 0;
        for (int i = 0; i < soulLevel; i++)
        {
            bonusAttack = soulStoneLevelData[i].bonusAttack;
        }
        return bonusAttack;
    }

    public int GetAccumulatedSoulBonusAttack(int soulLevel)
    {
        int bonusAttack = 0;
        for (int i = 0; i < soulLevel; i++)
        {
            bonusAttack += soulStoneLevelData[i].bonusAttack;
        }
        return bonusAttack;
    }

    public int GetSoulBonusDefence(int soulLevel)
    {
        int bonusDefence = 0;
        for (int i = 0; i < soulLevel; i++)
        {
            bonusDefence = soulStoneLevelData[i].bonusDefence;
        }
        return bonusDefence;
    }

    public int GetAccumulatedSoulBonusDefence(int soulLevel)
    {
        int bonusDefence = 0;
        for (int i = 0; i < soulLevel; i++)
        {
            bonusDefence += soulStoneLevelData[i].bonusDefence;
        }
        return bonusDefence;
    }

    /// <summary>
    /// Sell values are fixed per rarity in code, apart from the table. None and any rarity not
    /// listed sell for 0.
    /// </summary>
    public static int GetSoulStoneSellValue(Rarity rarity)
    {
        if (rarity == Rarity.Common) return 125;
        else if (rarity == Rarity.Uncommon) return 250;
        else if (rarity == Rarity.Rare) return 1250;
        else if (rarity == Rarity.SuperRare) return 2500;
        else if (rarity == Rarity.Epic) return 6250;
        else if (rarity == Rarity.None) return 0;
        return 0;
    }
}
