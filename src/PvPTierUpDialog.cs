/*
 * Announces each PvP battle tier the player has reached but not yet seen, one tier per enter and
 * exit animation. The seen-tier counter is raised by one and saved before each tier is shown.
 * After each exit animation, OnAnimFinished checks whether another unseen tier remains and either
 * shows it or hides the dialog.
 */
using UnityEngine;
using TMPro;

public class PvPTierUpDialog : Menu 
{
	public TextMeshProUGUI labelTxt;
	public TextMeshProUGUI descTxt;

	public Animator menuAnimator;
	bool exitAnimPlaying;

	public TextMeshProUGUI lblTitle;
	public TextMeshProUGUI lblOk;
	
	public void Open()
	{
		lblTitle.text = Localization.Instance.GetText ("PvPTierUpDlg.Title");
		lblOk.text = Localization.Instance.GetText ("ConfirmDlg.OkBtn");

		BattleTierData data = DataAsset.Instance.def.formulas.GetBattleTierData (Secure.PlayerProfile.Instance.lordLevel);
		// Comparing the seen counter with the tier for the current lord level means nothing opens
		// when there is nothing new to show.
		if (Secure.PlayerProfile.Instance.heroBattleData.battleTierSeen >= data.tierNumber)
			return;

		Show ();
		ShowTierUp ();
	}

	public void ShowTierUp()
	{
		menuAnimator.SetTrigger ("Enter");

		// The counter steps by one and is saved at once, so a tier counts as seen as soon as it is
		// shown.
		Secure.PlayerProfile.Instance.heroBattleData.battleTierSeen++;
		Secure.PlayerProfile.Instance.Save (false);

		BattleTierData data = DataAsset.Instance.def.formulas.GetBattleTier (Secure.PlayerProfile.Instance.heroBattleData.battleTierSeen );
		labelTxt.text = Localization.Instance.GetFormatedText("PvPTierUpDlg.ReachedTier", "Tier", data.tierNumber.ToString());
		string str = Localization.Instance.GetText (data.locCode);
		// The localized description may contain "[X]", which is replaced with the tier number.
		str = str.Replace ("[X]", data.tierNumber.ToString ());
		descTxt.text = str;
	}

	public void DialogClicked()
	{
		SoundManager.PlaySFX (AudioEffectType.UI_CLICK1);

		// Clicks are ignored while the exit animation runs, so "Exit" is not triggered twice.
		if (exitAnimPlaying)
			return;
		
		menuAnimator.SetTrigger ("Exit");
		exitAnimPlaying = true;
	}

	public void OnAnimFinished()
	{
		exitAnimPlaying = false;

		BattleTierData data = DataAsset.Instance.def.formulas.GetBattleTierData (Secure.PlayerProfile.Instance.lordLevel);
		// For example, with 3 tiers seen and the current tier at 5, tier 4 is shown, then tier 5,
		// and then the dialog hides.
		if (Secure.PlayerProfile.Instance.heroBattleData.battleTierSeen < data.tierNumber)
			ShowTierUp ();
		else
			Hide ();
	}

}
