/*
 * Pairs a skill scroll roll type with a weight, so it can be used in WeightRoll through IWeight.
 */
using System;
using UnityEngine;

[Serializable]
public class SkillScrollRollWeight : IWeight
{
    public SkillScrollRollType skillScrollRollType;
    public float weight;

    public float Weight
    {
        get { return weight; }
        set { weight = value; }
    }
}
