/// <summary>
/// Whether a multiplayer invitation is for a real-time or turn-based match.
/// </summary>
public enum GP_InvitationType {
    INVITATION_TYPE_REAL_TIME  = 0,
    INVITATION_TYPE_TURN_BASED = 1
}
