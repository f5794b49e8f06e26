/*
 * Holds the input field used to enter a potion amount.
 */
using UnityEngine;
using UnityEngine.UI;

public class PotionDebugPanel : MonoBehaviour 
{
	public InputField PotionAmountInput;
}
