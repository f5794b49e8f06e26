/// <summary>
/// Unit kinds; Hero is zero, so it is the default value.
/// </summary>
public enum UnitType
{
    Hero = 0,
    Monster = 1,
    Defense = 2,
    Summon = 3, // summoned during a battle (BTeamModel leaves them out of the zombie summons)
}
