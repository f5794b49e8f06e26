namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents a custom in-app purchase that triggered a reactive in-app
    /// purchase event.
    /// </summary>
    public interface ICustomInAppPurchase
    {
        /// <summary>
        /// Gets the product ID.
        /// </summary>
        /// <value>The product ID.</value>
        string ProductId { get; }

        /// <summary>
        /// Records the resolution of the in-app purchase.
        /// </summary>
        /// <param name="resolution">
        /// The result of processing the result of the in-app purchase.
        /// </param>
        void RecordResolution(PurchaseResolutionType resolution);
    }
}
