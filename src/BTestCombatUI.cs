/*
 * Persistent IMGUI menu that picks a combat test by group and test index and launches it. Awake
 * links the test tree and keeps the first instance alive across scene loads; StartTest hands the
 * chosen BTest to SessionData and loads the NewBattle scene. OnGUI scales all drawing from a 640
 * by 400 layout to the screen.
 */
using UnityEngine;
using Renromex.Framework.Utils;

public class BTestCombatUI : MonoBehaviour
{
    public static BTestCombatUI instance = null;
    public DataAsset dataAsset;
    public BTestCombat testCombat;
    public int selectedGroupIndex = 0;
    public int selectedTestIndex = 0;
    private float originalWidth = 640F; // define here the original resolution
    private float originalHeight = 400F; // you can modify it to your needs
    private Vector3 scale;
    string[] toolbarStrings = new string[]{ "Groups", "Tests", "Running Test" };
    private int tabIndex = 0;

    public void Awake()
    {
        // Linking runs on every instance before the singleton check, so each copy's tests can
        // resolve their groups; only the first copy becomes instance and survives scene changes.
        testCombat.Link();
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
        }
    }

    public void StartTest ()
    {
        // Relinks in case the lists changed since Awake; both indices must be in range or the list
        // lookups throw.
        testCombat.Link();
        BTestGroup group = testCombat.testGroups[selectedGroupIndex];
        BTest test = group.tests[selectedTestIndex];
        SessionData.Instance.StartTestAdventure(test);
        NKDontDestroySingleton<SceneLoadHelper>.getSingleton().LoadLevel("NewBattle", true, false);
    }

    void OnGUI ()
    {
        // Compute a scale value based on current width
        scale.x = Screen.width / originalWidth; // calculate hor scale
        // Example: a 1280 by 800 screen gives scale (2, 2, 1), so the 640 by 400 layout fills it.
        scale.y = Screen.height / originalHeight;
        scale.z = 1f;

        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, scale); // substitute matrix - only scale is altered from standard

        GUILayout.BeginVertical(new GUIStyle(GUI.skin.label) { margin = new RectOffset(20, 20, 20, 20) });
        tabIndex = GUILayout.Toolbar(tabIndex, toolbarStrings);
        if (tabIndex == 0)
        {
            DrawGroups();
        }
        GUILayout.EndVertical();
    }

    private void DrawGroups ()
    {
    }
}
