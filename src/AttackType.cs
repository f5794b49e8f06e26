public enum AttackType
{
    None,
    Ranged,
    Buff,
    Debuff,
    Melee,
    Any,
}
