/*
 * A debug panel with a cached game event and two input fields, and no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using Renromex.Framework.Utils;
using Secure;
using TMPro;

public class WizardsTowerDebugPanel : MonoBehaviour
{

	GameEvent currentGameEvent;
	
	public InputField txtFloorsCleared;
	public InputField txtClaimedCount;
	
	
}
