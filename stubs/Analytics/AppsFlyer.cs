// Stand-in for the AppsFlyer Unity SDK (AppsFlyer): there is no AppsFlyer service here, so its calls are written
// to the log.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key) { Debug.Log("AppsFlyer: setAppsFlyerKey " + key); }

    public static void setAppID(string appleAppId) { Debug.Log("AppsFlyer: setAppID " + appleAppId); }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        Debug.Log("AppsFlyer: trackRichEvent " + eventName + " {" + string.Join(", ", eventValues.Select(p => p.Key + "=" + p.Value)) + "}");
    }
}
