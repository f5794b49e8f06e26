/// <summary>
/// Kinds of game event reward; Undefined is first, so it is the default.
/// </summary>
public enum GameEventRewardType
{
    Undefined,
    Completed,
    Milestone,
    Instant,
}
