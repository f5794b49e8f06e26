/*
 * An empty debug panel component with no fields or behaviour.
 */
using UnityEngine;

using TMPro;
using UnityEngine.UI;

public class QuestMailDebugPanel : MonoBehaviour
{

}
