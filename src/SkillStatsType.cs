/// <summary>
/// Stat increases a skill can apply, numbered from IncArmor (0) to IncTrueDamageChance (19);
/// inserting an entry earlier renumbers every later one.
/// </summary>
public enum SkillStatsType
{
    IncArmor,
    IncDamage,
    IncRes,
    IncHealth,
    IncFireRes,
    IncShadowRes,
    IncDefense,
    IncDodge,
    IncAttack,
    IncPoisonRes,
    IncIceRes,
    IncStunRes,
    PartyIncRes, //Party Guard for centurion
    IncPhysicalDamage,
    IncInitiative,
    IncLightingRes,
    IncLightRes,
    IncTP,
    IncGold,
    IncTrueDamageChance,
}
