// Stand-in for Unity-Logs-Viewer's in-game log window (Reporter, Reporter.Log): nothing is drawn here, so the
// window has nothing to draw and no log list to clear.
using UnityEngine;

public class Reporter : MonoBehaviour
{
    public class Log { }

    public static void ResetAutoOpenOnError() { }

    public void OnGUIDraw() { }
}
