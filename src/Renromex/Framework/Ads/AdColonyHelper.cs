/*
 * Adapts the AdColony plugin to the IAdHelper interface for interstitial and rewarded videos. Init
 * configures the plugin and subscribes to its finish and reward events, so it must run before any
 * Show call. Each Show stores the caller's callback, and the matching plugin event invokes it once
 * and clears it.
 */
using System;
using Renromex;
using Renromex.NKAds;
using Renromex.NKAds.Motivators;
using UnityEngine;

namespace Renromex.Framework.Ads
{
public class AdColonyHelper : MonoBehaviour, IAdHelper {
    Action<bool> _interstitialCallback;
    Action<bool,bool> _v4vcCallback;

    string appID = "YOUR_ADCOLONY_APP_ID";
    string appV = "1.0";
    string interstitialID = "YOUR_INTERSTITIAL_ZONE_ID";
    string rewardedID = "YOUR_REWARDED_ZONE_ID";

	public void Init () {	
        AdColony.Configure(appV, appID, interstitialID, rewardedID);
        AdColony.OnVideoFinished += OnVideoFinished;
        AdColony.OnV4VCResult += OnV4VCResult;
	}

    #region Interstitials

    public bool IsInterstitialReady() {
        return AdColony.IsVideoAvailable(interstitialID);
    }

    /// <summary>
    /// If no video is available, the callback gets false at once. Otherwise OnVideoFinished later
    /// reports true, whatever ad_was_shown says.
    /// </summary>
    public void ShowInterstitial(Action<bool> callback) {
        _interstitialCallback = callback;
        if (AdColony.IsVideoAvailable (interstitialID)) {
            Debug.Log ("Play AdColony Video");
            AdColony.ShowVideoAd (interstitialID);
        } else {
            Debug.Log ("Video Not Available");
            if (_interstitialCallback != null) {
                _interstitialCallback (false);
                _interstitialCallback = null;
            }
        }
    }

    #endregion

    #region V4VC

    public bool IsRewardedReady() {
        return AdColony.IsV4VCAvailable(rewardedID);
    }
    
    /// <summary>
    /// Unlike the interstitial path, the callback is stored only when a video actually plays.
    /// </summary>
    public void ShowRewarded(Action<bool,bool> callback) {
        if (AdColony.IsV4VCAvailable (rewardedID)) {
            Debug.Log(string.Format("Play V4VC Video {0}", rewardedID));
            _v4vcCallback = callback;
            AdColony.ShowV4VC (false, rewardedID);
        } else {
            Debug.Log (string.Format("V4VC is Not Available {0}", rewardedID));
            callback(false, false);
        }
    }

    #endregion

    //Shared Callbacks
    void OnVideoFinished(bool ad_was_shown) {
        Debug.Log(String.Format("On Video Finished {0}", ad_was_shown));
        if (_interstitialCallback != null) {
            _interstitialCallback (true);
            _interstitialCallback = null;
        }
	}

    void OnV4VCResult(bool success, string name, int amount) {
        Debug.Log(String.Format("On V4VCResult {0} {1} {2}", success, name, amount));
        // Both arguments carry the plugin's success flag, so a successful view counts as both
        // finished and rewarded.
        _v4vcCallback(success, success);
        _v4vcCallback = null;
	}


}

}
