/*
 * Pairs a treasure chest type with the recipe drop chance that recipe rolling uses.
 */
using System;

[Serializable]
public class RecipeDropChanceDef
{
    public TreasureChestType type;
    public float chance;
}
