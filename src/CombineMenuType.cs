/// <summary>
/// Combine menu tabs; also stored as a number in booster loot.
/// </summary>
public enum CombineMenuType
{
    Weapons,
    Armor,
    Monsters,
    Defenses,
}
