/*
 * Keeps one persistent object that checks network reachability about every 4 seconds. It records
 * the moment the state changes from online to offline, so OfflineTime can report how long the
 * device has been offline. Create must be called once to start the checks; the static flag makes
 * repeated calls do nothing.
 */
using UnityEngine;
using System.Collections;

public class InternetConnectivity : MonoBehaviour {

    public static string addressToPing = "8.8.8.8";

    public static bool created = false;
    public static void Create()
    {
        if (created) { return; }

        GameObject go = new GameObject();
        go.name = "InternetConnectivity";
        DontDestroyOnLoad(go);
        go.AddComponent<InternetConnectivity>();
        created = true;
    }
    /// <summary>
    /// Cached state updated only by the coroutine, and read by OfflineTime. It starts as true, so
    /// OfflineTime reports 0 until a check finds no connection.
    /// </summary>
    static bool online = true;
    /// <summary>
    /// Reads reachability directly on each access, independent of the coroutine's cached state.
    /// </summary>
    public static bool Online
    {
        get
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }
    }

    /// <summary>
    /// MaxValue means no online-to-offline transition has been seen yet.
    /// </summary>
    public static System.DateTime offlineSince = System.DateTime.MaxValue;
    void Awake () {
        StartCoroutine(CheckConnection());
	}
	
    IEnumerator CheckConnection()
    {
        while(true)
        {
            var startPingTime = System.DateTime.Now;

            bool nowOnline = online;
            nowOnline = Application.internetReachability != NetworkReachability.NotReachable;
            // The timestamp is taken only on the online-to-offline edge, so it holds the start of
            // the current outage.
            if (online && !nowOnline)
                offlineSince = System.DateTime.Now;
            online = nowOnline;

            // Subtracts the time this check took, to keep about a 4-second period.
            yield return new WaitForSeconds( 4f - (float)(System.DateTime.Now-startPingTime).TotalSeconds);
        }
    }

    /// <summary>
    /// Returns seconds since the connection was lost. It returns 0 while online or before any
    /// outage has been recorded.
    /// </summary>
    public static double OfflineTime()
    {
        if (online)
            return 0;
        if (offlineSince == System.DateTime.MaxValue)
            return 0;

        return (System.DateTime.Now-offlineSince).TotalSeconds;
    }
}
