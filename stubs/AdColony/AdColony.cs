// Stand-in for the AdColony Unity plugin (AdColony): as a test zone does, every configured zone has a video ready,
// and a shown video is watched to the end: OnVideoFinished for a video ad, OnV4VCResult (success) for a rewarded
// one, on the next engine frame. The reward's currency name and amount are set on AdColony's servers, so none are
// known here: they come as "" and 0.
using System.Collections.Generic;
using UnityEngine;

public static class AdColony
{
    public delegate void VideoFinishedDelegate(bool ad_was_shown);
    public delegate void V4VCResultDelegate(bool success, string name, int amount);

    static readonly HashSet<string> zones = new HashSet<string>();

    public static event VideoFinishedDelegate OnVideoFinished;
    public static event V4VCResultDelegate OnV4VCResult;

    public static void Configure(string app_version, string app_id, params string[] zone_ids)
    {
        zones.UnionWith(zone_ids);
    }

    public static bool IsVideoAvailable(string zone_id) { return zones.Contains(zone_id); }

    public static bool IsV4VCAvailable(string zone_id) { return zones.Contains(zone_id); }

    public static bool ShowVideoAd(string zone_id)
    {
        if (!IsVideoAvailable(zone_id)) return false;
        Debug.Log("AdColony: video " + zone_id + " watched");
        EngineLoop.Post(() => { if (OnVideoFinished != null) OnVideoFinished(true); });
        return true;
    }

    public static bool ShowV4VC(bool popup_result, string zone_id)
    {
        if (!IsV4VCAvailable(zone_id)) return false;
        Debug.Log("AdColony: rewarded video " + zone_id + " watched");
        EngineLoop.Post(() => { if (OnV4VCResult != null) OnV4VCResult(true, "", 0); });
        return true;
    }
}
