/*
 * Pairs a rarity with a weight, so it can be used in WeightRoll through IWeight.
 */
using System;
using UnityEngine;

[Serializable]
public class RarityWeight : IWeight
{
    public Rarity rarity;
    public float weight;

    public float Weight
    {
        get { return weight; }
        set { weight = value; }
    }

    /// <summary>
    /// Returns a separate object, so normalizing the copy leaves the original weight unchanged.
    /// </summary>
    public RarityWeight Clone()
    {
        return new RarityWeight
        {
            rarity = this.rarity,
            weight = this.weight
        };
    }
}
