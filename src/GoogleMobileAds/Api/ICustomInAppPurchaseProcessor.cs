namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents a handler for reacting to custom in-app purchases.
    /// </summary>
    public interface ICustomInAppPurchaseProcessor
    {
        /// <summary>
        /// Process the completed in app purchase.
        /// </summary>
        /// <param name="purchase">
        /// The purchase.
        /// </param>
        void ProcessInAppPurchase(ICustomInAppPurchase purchase);
    }
}
