/*
 * Holds references to two input fields and defines no behaviour.
 */
using UnityEngine;

public class GuildsDebugPanel : MonoBehaviour
{
	public UnityEngine.UI.InputField maxMembersInput;

	public UnityEngine.UI.InputField guildIDInput;
}
