/// <summary>
/// Keys of the override settings DEUnit writes; None (0) closes the list, as DEUnit writes a 0 byte last.
/// </summary>
public enum DEUnitKey
{
    None,
    skin,
    movement,
    soulSkillCooldown,
    initiative,
    goldMult,
    maxHP,
    attack,
    defense,
    dodgeChance,
    soulSkillCost,
    resist,
    tintColor,
    weaponCode,
    armorCode,
    isBoss,
    starLevel,
}
