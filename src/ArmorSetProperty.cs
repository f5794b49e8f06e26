public enum ArmorSetProperty
{
    PierceResist,
    DamageAndHealth,
    ChanceReduceCooldowns,
    SlashResist,
}
