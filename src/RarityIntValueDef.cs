/*
 * Serialized pairing of a rarity with an integer value.
 */
using UnityEngine;

[System.Serializable]
public class RarityIntValueDef
{
    public Rarity rarity;
    public int value;
    public RarityIntValueDef()
    {
    }
}
