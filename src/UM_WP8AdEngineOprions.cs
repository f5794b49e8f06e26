/// <summary>
/// Unified Mobile WP8 Ad Engine Oprions 
/// </summary>
public enum UM_WP8AdEngineOprions {

    /// <summary>
    /// Google Mobile Ad Sdk
    /// </summary>
	GoogleMobileAd	= 0

}
