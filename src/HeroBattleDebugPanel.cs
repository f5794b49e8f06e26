/*
 * Holds inspector references to input fields for hero battle values such as valor, guild marks,
 * keys, chests and tickets, and defines no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class HeroBattleDebugPanel : MonoBehaviour {

	public InputField valorInput;
	public InputField prestigeInput;
	public InputField guildMarksInput;
	public InputField battleKeysInput;
	public InputField battleChestCommonInput;
	public InputField battleChestRareInput;
	public InputField battleChestEpicInput;
	public InputField battleTicketInput;
	public InputField battleTicketTimerInput;

}
