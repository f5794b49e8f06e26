/*
 * Shows pending feature unlocks one at a time: Open sets the OK label and, if the profile returns
 * an unlock, shows the menu and fills title, message and image. Showing an unlock marks it seen,
 * grants starting potions for the Potions type and saves the profile. A click starts the Exit
 * animation once; OnAnimFinished then shows the next unlock in the same dialog, or hides the menu
 * and may open daily rewards.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class FeatureUnlockedDialog : Menu {

	public TextMeshProUGUI titleTxt;
	public TextMeshProUGUI messageTxt;
	public Image unlockedImg;
	public Animator menuAnimator;

	private bool exitAnimPlaying;


	// Localized texts.
	public TextMeshProUGUI lblOk;

	public void Open() {
		// The label is set before the null check, so it is filled even when nothing is shown.
		lblOk.text = Localization.Instance.GetText("ConfirmDlg.OkBtn");
		FeatureUnlock fu = Secure.PlayerProfile.Instance.GetUnseenFeatureUnlock();
		if (fu == null) {
			return;
		}
		Show ();
		SoundManager.PlaySFX(AudioEffectType.UI_UNSELECT1, 1.0f);
		ShowUnlock(fu);
	}

	private void ShowUnlock(FeatureUnlock fu) {
		menuAnimator.SetTrigger("Enter");
		titleTxt.text = Localization.Instance.GetFormatedText("FeatureUnlock.FeatureName", "FeatureName", GetFeatureTitle(fu));
		messageTxt.text = GetFeatureMessage(fu);
		unlockedImg.sprite = GetFeatureImg(fu.featureType);
		fu.seen = true;
		if (fu.featureType == FeatureUnlockType.Potions) {
			Secure.PlayerProfile.Instance.GiveStartingPotions();
		}
		Secure.PlayerProfile.Instance.Save();
	}

	public void DialogClicked() {
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1, 1.0f);
		// The click sound plays on every click, but Exit triggers only once until OnAnimFinished
		// clears the flag.
		if (exitAnimPlaying) {
			return;
		}
		menuAnimator.SetTrigger("Exit");
		exitAnimPlaying = true;
		SoundManager.PlaySFX(AudioEffectType.UI_UNSELECT1);
	}

	public void OnAnimFinished() {
		exitAnimPlaying = false;
		FeatureUnlock fu = Secure.PlayerProfile.Instance.GetUnseenFeatureUnlock();
		if (fu != null) {
			ShowUnlock(fu);
		}
		else {
			// Daily rewards open only if that dialog is not already stacked, the feature is
			// unlocked and a reward is available.
			if (!Menus.Instance.IsMenuInStack("DailyRewardsDialog") && Secure.PlayerProfile.Instance.GetFeatureUnlock(FeatureUnlockType.DailyReward).unlocked && Secure.PlayerProfile.Instance.dailyRewards.HasDailyReward()) {
					Menus.Instance.dailyRewardsDialog.Open();
			}
			Hide();
		}
	}

	private string GetFeatureMessage(FeatureUnlock featureUnlock) {
		string description = string.Empty;
		Localization L = Localization.Instance;
		description = L.GetText("FeatureUnlockDialog." + featureUnlock.featureType);
		// An extraData above 1 picks a numbered key, e.g. Potions with 2 gives
		// "FeatureUnlockDialog.Potions2".
		if (featureUnlock.extraData > 1) {
			description = L.GetText("FeatureUnlockDialog." + featureUnlock.featureType + featureUnlock.extraData);
		}
		return description;
	}

	private string GetFeatureTitle(FeatureUnlock featureUnlock) {
		string description = string.Empty;
		Localization L = Localization.Instance;
		description = L.GetText("FeatureUnlockDialog." + featureUnlock.featureType + ".Title");
		if (featureUnlock.extraData > 1) {
			description = L.GetText("FeatureUnlockDialog." + featureUnlock.featureType + featureUnlock.extraData + ".Title");
		}
		return description;
	}

	private Sprite GetFeatureImg(FeatureUnlockType featureType) {
		// The enum's integer value indexes the sprite array, so its entries must follow the enum
		// order.
		return DataAsset.Instance.def.globalAssets.mainMenuUnlockSprites[(int)featureType];
	}

	private void SetMainMenuBtnGlow(FeatureUnlockType featureType) {
		foreach(MainMenuBtnMob mainmenuBtn in Menus.Instance.mainMenu.GetMainMenuBtns()) {
			if (mainmenuBtn.featureUnlockType == featureType && mainmenuBtn.glowObj != null) {
				mainmenuBtn.glowObj.SetActive(true);
			}
		}
	}
}
