/// <summary>
/// Display states of a passive event pane; Claimed is the zero default.
/// </summary>
public enum PassiveEventPaneState
{
    Claimed,
    Claimable,
    InProgress,
    Locked
}
