/*
 * Holds one serializable battle tier's settings and its chest chance table, and rolls a chest from
 * that table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class BattleTierData
{
	public int tierNumber;
	// Level cap for this tier
	public int maxLevel;
	public int goldCost;
	public string locCode;

	public int numOfBattleTeams;

    public List<BattleTierChestChanceData> chestChances;


    public BattleTierChestChanceData RollChest()
    {
        float chanceRolled = 0;
        float value = UnityEngine.Random.Range(0f, 1f);

        // Chances are summed as the loop runs. With chances 0.5 and 0.3, a roll of 0.6 returns the
        // second entry, and a roll of 0.9 passes every entry and returns null.
        foreach(BattleTierChestChanceData chestData in chestChances)
        {
            chanceRolled += chestData.chance;
            if (value < chanceRolled)
            {
                return chestData;
            }
        }
        return null;

    }
}
