/*
 * Holds only a reference to an input field for a number of days and has no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class DailyRewardsDebugPanel : MonoBehaviour
{
    public InputField daysInput;
}
