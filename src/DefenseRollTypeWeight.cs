/*
 * Pairs a defense roll type with a weight, so it can be used in WeightRoll through IWeight. A
 * parser maps two exact, case-sensitive labels to that type; any other text logs an error and
 * gives Defense.
 */
using System;
using UnityEngine;

[Serializable]
public class DefenseRollTypeWeight : IWeight
{
    public DefenseRollType defenseRollType;
    public float weight;

    public float Weight
    {
        get { return weight; }
        set { weight = value; }
    }
}

public class DefenseRollTypeParser
{
    public static DefenseRollType Parse(string data)
    {
        if (data == "Defense")
        {
            return DefenseRollType.Defense;

        }

        if (data == "Defense Recipe")
        {
            return DefenseRollType.DefenseRecipe;

        }

        Debug.LogError("Type error " + data);
        return DefenseRollType.Defense;
    }
}
