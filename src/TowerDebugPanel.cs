/*
 * Holds one input field reference, timerInput.
 */
using UnityEngine;
using UnityEngine.UI;

public class TowerDebugPanel : MonoBehaviour {
    public InputField timerInput;
}
