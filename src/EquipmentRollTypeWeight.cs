/*
 * Pairs an equipment roll type with a weight, so it can be used in WeightRoll through IWeight.
 */
using System;
using UnityEngine;

[Serializable]
public class EquipmentRollTypeWeight : IWeight
{
    public EquipmentRollType equipmentRollType;
    public float weight;

    public float Weight
    {
        get { return weight; }
        set { weight = value; }
    }
}
