/// <summary>
/// Event recorded with a turn; written as a byte in replays and turn messages.
/// </summary>
public enum BTurnDataEvent
{
    None,
    StageTimeUpTriggered,
    DoubleDamage,
    Quit,
    Disconnected,
    Error,
    SyncError,
}
