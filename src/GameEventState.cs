/// <summary>
/// Game event lifecycle, from active through completion to award assignment.
/// </summary>
public enum GameEventState
{
    Active,
    Completed,
    AwardAssigned
}
