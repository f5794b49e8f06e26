/// <summary>
/// Damage types; None is 0, the unset value (BDealDamageCommand falls back when a damage type is 0).
/// </summary>
public enum DamageType
{
    None,
    Physical,
    Fire,
    Cold,
    Lightning,
    Poison,
    Light,
    Shadow,
    Stun,
    TrueDamage,
    Elements,
    PhysicalAndElements,
    All,
    Magic,
    AllResistances,
}
