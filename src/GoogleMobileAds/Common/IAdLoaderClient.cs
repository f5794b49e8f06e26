/*
 * Internal contract for loading native ads: LoadAd returns nothing, so the outcome reaches
 * subscribers only through the failure event or the custom-template loaded event.
 */
namespace GoogleMobileAds.Common
{
    using GoogleMobileAds.Api;
    using System;

    // Represents a type that is responsible for loading native ads.
    internal interface IAdLoaderClient
    {
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<CustomNativeEventArgs>
            OnCustomNativeTemplateAdLoaded;

        void LoadAd(AdRequest request);
    }
}
