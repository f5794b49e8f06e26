public enum EffectModelParamType
{
    RandomEffect,
    Undodgeable,
    IncreaseCritHitChance,
    IncreaseStunnedDamage,
    MoreDamageIfHPLessThan_hp,
    MoreDamageIfHPLessThan_hpOfAttacker,
    MoreDamageIfHPLessThan_damage,
    Penetration,
    IncreaseDamageByTargetsArmorPercent,
    RefrectDamage,
    VampireHeal,
    DealDamageForEachBuffRemoved,
}
