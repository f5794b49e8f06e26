/*
 * Tower (PvP raid) settings from the game data: how often a hosted tower pays out, and the per-level
 * and per-stage rates that turn the defender levels and stages of a raid into trophies, gold,
 * random loot drops and the strength shown for a tower. Each result is the rate times the count,
 * rounded to the nearest whole number.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TowerDef
{
    public const int MillisPerDay = 24 * 60 * 60 * 1000;

    public int rewardIntervalSecs;

    public float attackWinTrophiesPerLevel;
    public float attackLossTrophiesPerLevel;
    public float defendWinTrophiesPerLevel;
    public float defendLossTrophiesPerLevel;
    public float attackWinGoldPerLevel;
    public float attackLossGoldPerLevel;
    public float randomDropsPerStage;
    public float strengthPerLevel;

    public int GetTotalLevels(List<Unit> units)
    {
        int levels = 0;
        foreach (Unit unit in units)
        {
            levels += unit.level;
        }
        return levels;
    }

    public int CalcAttackTowerTrophies(int defenderLevels, bool attackerWon)
    {
        return Mathf.RoundToInt(defenderLevels * (attackerWon ? attackWinTrophiesPerLevel : attackLossTrophiesPerLevel));
    }

    public int CalcDefendTowerTrophies(int defenderLevels, bool defenderWon)
    {
        return Mathf.RoundToInt(defenderLevels * (defenderWon ? defendWinTrophiesPerLevel : defendLossTrophiesPerLevel));
    }

    public int CalcAttackTowerGold(int defenderLevels, bool attackerWon)
    {
        return Mathf.RoundToInt(defenderLevels * (attackerWon ? attackWinGoldPerLevel : attackLossGoldPerLevel));
    }

    public int CalcAttackTowerRandomDrops(int stagesWon)
    {
        return Mathf.RoundToInt(stagesWon * randomDropsPerStage);
    }

    public int CalcAttackTowerStrength(int defenderLevels)
    {
        return Mathf.RoundToInt(defenderLevels * strengthPerLevel);
    }
}
