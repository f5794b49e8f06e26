/*
 * Implements IAdHelper with no ad network. Every ad reports ready, and each show calls back at
 * once with success, including full reward for rewarded videos.
 */
using System;
using Renromex.Framework.Ads;
using UnityEngine;

public class EditorAdHelper : MonoBehaviour, IAdHelper {
    public void Init() {
    }

    public  bool IsInterstitialReady() {
        return true;
    }

    public bool IsRewardedReady() {
        return true;
    }

    public void ShowInterstitial(Action<bool> callback) {
        callback(true);
    }

    public void ShowRewarded(Action<bool,bool> callback) {
        callback(true,true);
    }
}
