/// <summary>
/// Who may join a guild: anyone at once (Open), anyone after the leader's approval
/// (OpenWithApproval), or no one (CLOSED).
/// </summary>
public enum GuildStatus
{
	Open = 0,
	OpenWithApproval = 1,
	CLOSED = 2
}
