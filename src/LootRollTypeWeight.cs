/*
 * Pairs a loot roll type with a weight, so it can be used in WeightRoll through IWeight.
 */
using System;

/* Supports custom editor */
[Serializable]
public class LootRollTypeWeight : IWeight
{
    public LootRollType lootRollType;
    public float weight;

    public float Weight
    {
        get { return weight; }
        set { weight = value; }
    }
}
