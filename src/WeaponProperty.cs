/// <summary>
/// Weapon effect kinds; None is -1, so default(WeaponProperty) is Physical, not None.
/// </summary>
public enum WeaponProperty
{
    None = -1,
    Physical = 0,
    Heal = 1,
    Spell = 2,
    SpellDamage = 3,
    LowerResistance = 4,
    CritChance = 5,
    IgnoreArmorPercent = 6,
    GainLifeOnPhysicalHit = 7,
}
