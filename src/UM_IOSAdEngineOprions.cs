/// <summary>
/// Enum for adveritiment engines 
/// </summary>
public enum UM_IOSAdEngineOprions {
    /// <summary>
    /// In-Plugin iAd Engine
    /// </summary>
	iAdAppNetwork		    = 0,
    /// <summary>
    /// Google Mobile Ad Engine
    /// </summary>
	GoogleMobileAd			= 1

}
