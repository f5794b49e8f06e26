/*
 * Kinds of floating hit text shown for combat outcomes.
 */
using UnityEngine;

public enum HitTextFloatType
{
    StandardHit,
    DeBuff,
    Buff,
    Heal,
    TrueDamage,
    UseSkill,
    Dodge,
    Counter,
    DefyDeath,
    SubCrit,
    SubCritTrueDamage,
    WallBlocked
}
