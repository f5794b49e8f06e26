namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents a handler for reacting to the result of an in-app purchase
    /// initiated from an ad.
    /// </summary>
    public interface IDefaultInAppPurchaseProcessor
    {
        /// <summary>
        /// Processes the completed in-app purchase initiated from an ad.
        /// </summary>
        /// <param name="result">
        /// The in-app purchase result to process.
        /// </param>
        void ProcessCompletedInAppPurchase(IInAppPurchaseResult result);

        /// <summary>
        /// Indicates if Google mobile ads can purchase the item with the product Id.
        /// </summary>
        /// <returns><c>true</c>, Google mobile ads can start the purchase flow for the product, <c>false</c> otherwise.</returns>
        /// <param name="sku">Product identifier.</param>
        bool IsValidPurchase(string sku);

        /// <summary>
        /// Returns the android public key to use to purchase from Google mobile ads
        /// </summary>
        /// <value>The Android public key.</value>
        string AndroidPublicKey { get; }
    }
}
