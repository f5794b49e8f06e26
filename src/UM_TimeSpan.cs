/// <summary>
/// Enumeration for different time spans within leaderboard
/// </summary>
public enum UM_TimeSpan {
    /// <summary>
    /// Scoped to day with date requested
    /// </summary>
	TODAY			= 0,
    /// <summary>
    /// Scoped  a week with date requested
    /// </summary>
	WEEK			= 1,
    /// <summary>
    /// Leaderboard shows scores from any time
    /// </summary>
	ALL_TIME		= 2

}
