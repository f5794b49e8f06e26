/*
 * Only in Catacombs mode, shows the current catacomb ruleset's localized name and description.
 * When the dialog's animation ends, EndAnimation asks the game controller to start the battle
 * intro.
 */
using Secure;
using TMPro;
using UnityEngine;

public class BCatacombsDialog : MonoBehaviour
{
	private BGameControllerView gameController;
	public TextMeshProUGUI lblHeading;
	public TextMeshProUGUI lblDetails;

	public void Show()
	{
		// EndAnimation reuses this cached controller, so Show must run first.
		gameController = FindObjectOfType<BGameControllerView>();
		if (gameController.gameMode != GameMode.Catacombs)
		{
			return;
		}
		gameObject.SetActive(true);
		CatacombRuleset ruleset = PlayerProfile.Instance.GetCatacombRuleset();
		lblHeading.text = ruleset.LocName();
		lblDetails.text = ruleset.LocDesc();
	}

	public void EndAnimation()
	{
		gameController.ShowBattleIntroTxtStartCoroutine();
	}
	
}
