/// <summary>
/// Enumeration for possible collection withing leaderboard
/// </summary>
public enum UM_CollectionType {
    /// <summary>
    /// Scoped to friend leaderboard only
    /// </summary>
	FRIENDS				= 0,

    /// <summary>
    /// Globale Leaderbord across all players
    /// </summary>
	GLOBAL				= 1
	
}
