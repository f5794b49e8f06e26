/*
 * Rolls a gold amount from the adventure level. For example, level 10, reduce 4 and a roll of 2
 * give 8. The floor is 1. With multiplier 3 and a randomizer roll of 3 the result is 8×3+3 = 27,
 * rounded up.
 */
using System;
using UnityEngine;

[Serializable]
public class GoldRollDef
{
    public float reduce;
    public Dice dieRoll;
    public float multiplier;
    public Dice dieRandomizer;

    public int Roll(int adventurelevel)
    {
        float part1 = adventurelevel - this.reduce + this.dieRoll.Roll();
        part1 = Mathf.Max(1, part1);
        float part2 = (part1 * this.multiplier) + this.dieRandomizer.Roll();
        return Mathf.CeilToInt(part2);
    }
}
