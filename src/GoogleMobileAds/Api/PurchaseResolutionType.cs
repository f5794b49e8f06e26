namespace GoogleMobileAds.Api
{
    /// <summary>
    /// An enumeration that represents the resolution of an in-app purchase.
    /// </summary>
    public enum PurchaseResolutionType
    {
        /// <summary>
        /// An error occurred that prevented you from processing the in-app purchase.
        /// </summary>
        Failure = 0x00,

        /// <summary>
        /// The in-app purchase was processed and the item was granted.
        /// </summary>
        Success = 0x01,

        /// <summary>
        /// The user has cancelled the in-app purchase.
        /// </summary>
        Cancelled = 0x02,

        /// <summary>
        /// The product ID was invalid, and the in-app purchase was not made.
        /// </summary>
        InvalidProduct = 0x03,
    }
}
