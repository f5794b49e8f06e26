/*
 * A component with no members; BUIControllerView keeps a reference to it as its debug panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class BUIDebugPanel : MonoBehaviour 
{
}
