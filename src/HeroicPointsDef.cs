/*
 * Serialized pairing of a heroic points type with its point amount.
 */
using UnityEngine;

[System.Serializable]
public class HeroicPointsDef
{
    public HeroicPointsType pointType;
    public int points;

    public HeroicPointsDef()
    {
    }
}
