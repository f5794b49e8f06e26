namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents a complete in-app purchase.
    /// </summary>
    public interface IInAppPurchaseResult
    {
        /// <summary>
        /// Gets the product ID.
        /// </summary>
        /// <value>The product ID.</value>
        string ProductId { get; }

        /// <summary>
        /// Finishes the in in-app purchase and records that your app has
        /// granted the entitlement.
        /// </summary>
        void FinishPurchase();
    }
}
