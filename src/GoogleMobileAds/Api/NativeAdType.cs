namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Specifies which native template to use to render a native adaptation ad.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// Uses the custom template passed to the bridge.
        /// </summary>
        CustomTemplate = 0,
    }
}
