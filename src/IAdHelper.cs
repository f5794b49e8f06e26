/*
 * Contract for a rewarded and interstitial ad provider; callers check the matching ready method
 * before showing, and each show call reports its outcome through a callback rather than a return
 * value.
 */
using System;

public interface IAdHelper
{
    /// <summary>
    /// Initialize if not done so already.
    /// </summary>
    void Init();

    /// <summary>
    /// Whether an interstitial ad is ready for presentation.
    /// </summary>
    /// <returns><c>true</c> if ready; otherwise, <c>false</c>.</returns>
    bool IsInterstitialReady();


    /// <summary>
    /// Whether a rewarded video is ready for presentation.
    /// </summary>
    /// <returns><c>true</c> if ready; otherwise, <c>false</c>.</returns>
    bool IsRewardedReady();

    void ShowRewarded(Action<bool, bool> callback); // bool1 rewarded, bool2 closed.

    void ShowInterstitial(Action<bool> callback);
}
