/*
 * Adapts Google Mobile Ads to the IAdHelper interface. The rewarded video uses the shared
 * RewardBasedVideoAd instance and tracks its life cycle in _rewardedStatus. Init subscribes to its
 * events and starts loading, the ad's events move the status, and Update delivers the result once
 * the ad has closed and then reloads. Interstitials are one-shot objects, destroyed and replaced
 * after closing or failing to load; one still loading is left to finish. Init must run before the
 * other public methods.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;

namespace Renromex.Framework.Ads
{
public class AdMobHelper : MonoBehaviour, IAdHelper {

    string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
    string rewardedUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/YYYYYYYYYY";

    InterstitialAd _interstitial;
    RewardBasedVideoAd _rewardBasedVideo;
    Action<bool, bool> _v4vcCallback;
    bool _rewarded;
    Action<bool> _interstitialCallback;

    RewardedVideoStatus _rewardedStatus = RewardedVideoStatus.Idle;

    /// <summary>
    /// Builds a fresh, parameterless request on every access.
    /// </summary>
    AdRequest _request {
        get {
            return new AdRequest.Builder().Build();
        }
    }

    /// <summary>
    /// Also restarts loading after a failed load, so polling readiness doubles as a retry, though
    /// that same call still returns false.
    /// </summary>
    public bool IsRewardedReady() {
        if (_rewardedStatus == RewardedVideoStatus.FailedToLoad) {
            LoadRewarded();
        }

        return _rewardBasedVideo != null && _rewardBasedVideo.IsLoaded();
    }
    public void Init() {
        _rewardBasedVideo = RewardBasedVideoAd.Instance;
        _rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        _rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        _rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        _rewardBasedVideo.OnAdRewarded += HandleReward;
        LoadRewarded();
        LoadInterstitial();
	}

    void LoadRewarded() {
        // Clears the reward flag even when it returns early because an ad is already loaded or
        // loading.
        _rewarded = false;

        if (_rewardedStatus == RewardedVideoStatus.Loaded || _rewardedStatus == RewardedVideoStatus.Loading) {
            return;
        }

        _rewardedStatus = RewardedVideoStatus.Loading;
        _rewardBasedVideo.LoadAd(_request, rewardedUnitId);
    }

    /// <summary>
    /// With no loaded ad, the callback gets (false, false) at once. A reload starts only after a
    /// failed load, and a load still in progress is left alone.
    /// </summary>
    public void ShowRewarded(Action<bool, bool> callback) {
        _v4vcCallback = callback;
        if (_rewardBasedVideo.IsLoaded()) {      
            _rewarded = false;
            _rewardBasedVideo.Show();
            _rewardedStatus = RewardedVideoStatus.Showing;
        } else {
            if (_rewardedStatus == RewardedVideoStatus.FailedToLoad) {
                LoadRewarded();
            }
            _v4vcCallback(false, false);
            _v4vcCallback = null;
        }
    }

    #region AdMob Callbacks

    /// <summary>
    /// Only records the reward; Update reports it together with the close.
    /// </summary>
    void HandleReward(object sender, GoogleMobileAds.Api.Reward e) {
        Debug.Log(string.Format("Admob REWARDED"));
        _rewarded = true;
    }

    void HandleRewardBasedVideoLoaded(object sender, EventArgs e)
    {
        Debug.Log(string.Format("Rewarded Video Loaded"));
        _rewardedStatus = RewardedVideoStatus.Loaded;
    }

    void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        Debug.Log(string.Format("Rewarded Video Failed {0}", e.Message));
        _rewardedStatus = RewardedVideoStatus.FailedToLoad;
    }
    /// <summary>
    /// The callback is not invoked here. Marking the status Finished hands delivery to the next
    /// Update call.
    /// </summary>
    void HandleRewardBasedVideoClosed(object sender, EventArgs args) {

        Debug.Log(string.Format("Play Admob V4VC Closed"));

        _rewardedStatus = RewardedVideoStatus.Finished;
    }

    /// <summary>
    /// For a watched ad, Show sets Showing, OnAdRewarded sets _rewarded, and OnAdClosed sets
    /// Finished. This frame then passes (true, _rewarded), returns to Idle and loads the next ad.
    /// Closing the ad early gives (true, false).
    /// </summary>
    void Update() {
        if (_rewardedStatus == RewardedVideoStatus.Finished) {
            _v4vcCallback(true, _rewarded);
            _v4vcCallback = null;

            _rewardedStatus = RewardedVideoStatus.Idle;

            LoadRewarded();
        }   
    }

    #endregion

    #region Interstitial

    /// <summary>
    /// With no interstitial (none yet, or the last failed to load) a new load is started, so a false
    /// result here always comes with a request in flight.
    /// </summary>
    public bool IsInterstitialReady() {
        if (_interstitial != null && _interstitial.IsLoaded()) {
            return true;
        }

        if (_interstitial == null) {
            LoadInterstitial();
        }
        return false;
    }

    void LoadInterstitial() {
        _interstitial = new InterstitialAd(adUnitId);
        _interstitial.OnAdClosed += HandleOnInterstitialClosed;
        _interstitial.OnAdFailedToLoad += HandleOnInterstitialFailedToLoad;
        _interstitial.LoadAd(_request);
    }

    public void ShowInterstitial(Action<bool> callback) {
        _interstitialCallback = callback;

        if (_interstitial != null && _interstitial.IsLoaded()) {
            Debug.Log ("Play AdMob initerstitial Video");
            _interstitial.Show ();

        } else {
            if (_interstitial == null) {
                LoadInterstitial();
            }
            _interstitialCallback (false);
            _interstitialCallback = null;
        }
    }

    void TidyUpInterstitial() {
        if (_interstitial != null) {
            _interstitial.OnAdClosed -= HandleOnInterstitialClosed;
            _interstitial.OnAdFailedToLoad -= HandleOnInterstitialFailedToLoad;
            _interstitial.Destroy();
            _interstitial = null;
        }
    }
    #endregion

    #region Interstitial Callbacks

    /// <summary>
    /// Tears down the closed ad and starts the next load before reporting true to the caller.
    /// </summary>
    void HandleOnInterstitialClosed(object sender, EventArgs args) {

        Debug.Log(String.Format("On Video Finished {0}",args));
        TidyUpInterstitial();
        LoadInterstitial();
        _interstitialCallback (true);
        _interstitialCallback = null;
    }

    void HandleOnInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs e) {
        Debug.Log(string.Format("Interstitial Failed {0}", e.Message));
        TidyUpInterstitial();
    }

    #endregion


    /// <summary>
    /// Idle is the resting state between a delivered result and the next load. LoadRewarded skips a
    /// new request only while the status is Loaded or Loading.
    /// </summary>
    enum RewardedVideoStatus {
        Loading,
        FailedToLoad,
        Finished,
        Loaded,
        Showing,
        Idle
    }
}
}
