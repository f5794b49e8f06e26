/// <summary>
/// Gear bonus properties; None is 0, what BuffPropertyTypeParser gives for an empty name.
/// </summary>
public enum BuffPropertyType
{
    None,
    ArmorPercent,
    Damage,
    Health,
    ReduceCooldownChance,
    ReduceCooldownDuration,
    PhysicalDamage,
    Heal,
    Spell,
    LowerResistance,
    CritChance,
    IgnoreArmorPercent,
    GainLifeOnPhysicalHit,
}
