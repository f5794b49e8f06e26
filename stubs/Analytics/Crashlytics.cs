// Stand-in for Fabric Crashlytics (Fabric.Crashlytics.Crashlytics): there is no crash reporting service here.
// SetKeyValue is written to the log. Log gets nothing new to write: the game hands it the log's own messages (from
// Application.logMessageReceived), so writing them to the log again would loop.
using UnityEngine;

namespace Fabric.Crashlytics
{
    public static class Crashlytics
    {
        public static void Log(string message) { }

        public static void SetKeyValue(string key, string value) { Debug.Log("Crashlytics: " + key + " = " + value); }
    }
}
