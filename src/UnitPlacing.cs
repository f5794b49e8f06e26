/// <summary>
/// Placement preference for a unit; Either is zero and therefore the default.
/// </summary>
public enum UnitPlacing
{
    Either = 0,
    Front = 1,
    Back = 2,
}
