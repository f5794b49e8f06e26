/*
 * Holds enemy loot drop settings: RollDropType picks a drop type by cumulative chance, and RollQty
 * sizes the drop from monster level, scaling by a gold multiplier only for gold.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EnemyLootDropChanceDef
{
	public EnemyLootDropType type;
	public float chance;
}

[Serializable]
public class EnemyLootDropFormulaDef
{
	public List<EnemyLootDropChanceDef> dropChance;
	public float displayDuration;
	public float flashDuration;

	public EnemyLootDropType RollDropType ()
	{
		float rand = UnityEngine.Random.Range (0f, 1f);
		float totalChance = 0;
		foreach (var drop in dropChance) {
			totalChance += drop.chance;
			if (rand < totalChance)
				return drop.type;
		}
		// Reached when the chances sum to less than the roll; an empty list throws here.
		return dropChance [dropChance.Count - 1].type;
	}

	public int RollQty (EnemyLootDropType dropType,
	                    int monsterLevel,
	                    float monsterGoldMult)
	{
		if (dropType == EnemyLootDropType.Gold) {
			// Example: level 4 with multiplier 1 gives sqrt(64 / 4) = 4; a non-gold drop at level
			// 5 gives sqrt(125 / 5) = 5.
			return Mathf.CeilToInt (Mathf.Sqrt (Mathf.Pow (monsterLevel, 3) * monsterGoldMult / 4));
		} else {
			return Mathf.CeilToInt (Mathf.Sqrt (Mathf.Pow (monsterLevel, 3) / 5));
		}
	}
}
