/// <summary>
/// States a multiplayer relay reports through its StateDelegate; no script names a value.
/// </summary>
public enum BMultiplayerState
{
}
