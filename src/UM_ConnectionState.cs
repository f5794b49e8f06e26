/// <summary>
/// Enum representing GameServices Connection state
/// </summary>
public enum UM_ConnectionState {
    /// <summary>
    /// Default Value
    /// </summary>
	UNDEFINED		= 0,
    /// <summary>
    /// GameServices Connection In Progress
    /// </summary>
	CONNECTING		= 1,
    /// <summary>
    /// GameServices Connected 
    /// </summary>
	CONNECTED		= 2,
    /// <summary>
    /// Game Services not Connected
    /// </summary>
	DISCONNECTED	= 3
	
}
