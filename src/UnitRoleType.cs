/// <summary>
/// Role category for a unit, with None as the zero default value.
/// </summary>
public enum UnitRoleType
{
    None = 0,
    DamageDealer = 1,
    Tank = 2,
    Support = 3,
    Healer = 4,
    Warrior = 5,
}
