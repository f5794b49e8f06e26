/// <summary>
/// Rarity chance profiles for mystery potions; Base is the zero default.
/// </summary>
public enum MysteryPotionRartiyChanceType
{
    Base,
    IncreasedRareChance,
    IncreasedSuperRareChance,
    IncreasedEpicChance
}
