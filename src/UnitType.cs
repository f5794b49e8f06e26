/// <summary>
/// Three unit kinds; Hero is zero, so it is the default value.
/// </summary>
public enum UnitType
{
    Hero = 0,
    Monster = 1,
    Defense = 2,
}
