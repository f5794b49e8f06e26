namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents the gender targeting options for an ad.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Ads will not be gender targeted.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Ads will be targeted at male users.
        /// </summary>
        Male = 1,

        /// <summary>
        /// Ads will be targeted at female users.
        /// </summary>
        Female = 2,
    }
}
