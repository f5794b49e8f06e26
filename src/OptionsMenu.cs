/*
 * Drives the options dialog: Awake fills each label from Localization once, wires the three
 * buttons and loads the flag icon for the current language. Each enable subscribes to the LiNK
 * new-account event and decides which account panel and whether the played-before button show;
 * each disable removes that handler. Open shows the menu, writes the build line and copies the
 * stored volumes into the sliders. The volume handlers write the slider value to the player
 * profile, save it and pass it to SoundManager.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Renromex.Framework.Utils;
using Secure;
using Renromex.LiNK;
using Renromex;

public class OptionsMenu : Menu {

	public Text buildInfoTxt;
	public Slider soundSlider;
	public Slider musicSlider;
	public Button showCombatActionsBtn;
	public TextMeshProUGUI showCombatActionsTxt;
	public GameObject LoggedIn;
	public GameObject LogIn;
	public GameObject iVePlayedBeforeButton;
	public Button showTipsBtn;
	public Button showLanguagesBtn;

	// Localized texts.
	public TextMeshProUGUI lblTitle;
	public TextMeshProUGUI lblSoundVolume;
	public TextMeshProUGUI lblMusicVolume;
	public TextMeshProUGUI lblShowCombatActions;
	public TextMeshProUGUI lblProfileSupport;
	public TextMeshProUGUI lblBackupData;
	public TextMeshProUGUI lblGameTips;
	public TextMeshProUGUI lblLanguage;
	public TextMeshProUGUI lblPlayedBeforeBtn;
	public TextMeshProUGUI lblLoggedIn;
	public TextMeshProUGUI lblNotLoggedIn;
	public TextMeshProUGUI lblBackupFailed;
	public TextMeshProUGUI lblUploading;
	public TextMeshProUGUI lblBackedUp;
	public Image languageIcon;

	/// <summary>
	/// Runs once, so labels and the flag icon keep the language active at load; e.g.
	/// currentLanguage "en" loads the sprite at "Flags/flag-en".
	/// </summary>
	void Awake () {
		// Set the localized texts.
		Localization L = Localization.Instance;
		lblTitle.text = L.GetText("OptionsDlg.Title");
		lblSoundVolume.text = L.GetText("OptionsDlg.SoundVolume");
		lblMusicVolume.text = L.GetText("OptionsDlg.MusicVolume");
		lblShowCombatActions.text = L.GetText("OptionsDlg.ShowCombatActions");
		lblProfileSupport.text = L.GetText("OptionsDlg.ProfileSupport");
		lblBackupData.text = L.GetText("OptionsDlg.BackupData");
		lblGameTips.text = L.GetText("OptionsDlg.GameTips");
		lblPlayedBeforeBtn.text = L.GetText("OptionsDlg.PlayedBeforeBtn");
		lblLoggedIn.text = L.GetText("OptionsDlg.LoggedIn");
		lblNotLoggedIn.text = L.GetText("OptionsDlg.NotLoggedIn");
		lblBackupFailed.text = L.GetText("OptionsDlg.BackupFailed");
		lblUploading.text = L.GetText("OptionsDlg.Uploading");
		lblBackedUp.text = L.GetText("OptionsDlg.BackedUp");
		lblLanguage.text = L.GetText("OptionsDlg.LanguageBtn");

		// Sets the toggle's caption before any click so it shows the stored setting from the
		// start.
		UpdateShowCombatActionsText();
		showCombatActionsBtn.onClick.AddListener(ShowCombatActionsClicked);
		showTipsBtn.onClick.AddListener(ShowTipsClicked);
		showLanguagesBtn.onClick.AddListener(ShowLanguagesClicked);
		languageIcon.sprite = ResourcesHelper.Load<Sprite>("Flags/flag-" + PlayerProfile.Instance.currentLanguage);
	}

	void OnEnable() {
		// Paired with the removal in OnDisable, so reopening the menu never stacks a second
		// handler.
		TKProfileService.getSingleton().Player.LiNKAccountController.NewLiNKAccountEvent += LoggedInEvent;

		// Exactly one of the two account panels is active: the logged-in one when an account
		// exists.
		if (TKProfileService.getSingleton().Player.LiNKAccount != null) {
			LoggedIn.SetActive(true);
			LogIn.SetActive(false);
		}
		else {
			LoggedIn.SetActive(false);
			LogIn.SetActive(true);
		}

		// The played-before button appears only when all four hold: empty player data, no LiNK
		// account, and neither onKong nor onNK set.
		if (string.IsNullOrEmpty(TKProfileService.getSingleton().Player.Data) && TKProfileService.getSingleton().Player.LiNKAccount == null && !TKProfileService.onKong && !TKProfileService.onNK) {
			iVePlayedBeforeButton.SetActive(true);
		}
		else {
			iVePlayedBeforeButton.SetActive(false);
		}
	}

	void OnDisable() {
		TKProfileService.getSingleton().Player.LiNKAccountController.NewLiNKAccountEvent -= LoggedInEvent;
	}

	/// <summary>
	/// Switches to the logged-in panel when an account arrives while the menu is enabled; the
	/// account itself is not read.
	/// </summary>
	private void LoggedInEvent(LiNKAccount newAccount) {
		LoggedIn.SetActive(true);
		LogIn.SetActive(false);
	}

	public override void BackClicked() {
		Hide();
	}

	public void Open() {
		Show ();
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK2, 1.0f);
		// E.g. BuildVersion "1.4" and buildNumber 52 give "BUILD: v1.4 #52".
		buildInfoTxt.text = "BUILD: v" + BuildInfoSettings.Instance.BuildVersion + " #" + BuildInfoSettings.Instance.buildNumber;
		UpdateAudioSliders();
	}

	private void ShowCombatActionsClicked() {
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK2, 1.0f);
		// Flips the stored flag, then refreshes the caption to match.
		if (PlayerProfile.Instance.options.showCombatActions) {
			PlayerProfile.Instance.options.showCombatActions = false;
		}
		else {
			PlayerProfile.Instance.options.showCombatActions = true;
		}
		UpdateShowCombatActionsText();
	}

	private void UpdateShowCombatActionsText() {
		if (PlayerProfile.Instance.options.showCombatActions) {
			showCombatActionsTxt.text = Localization.Instance.GetText("OptionsDlg.ShowCombatActions.OnBtn");
		}
		else {
			showCombatActionsTxt.text = Localization.Instance.GetText("OptionsDlg.ShowCombatActions.OffBtn");
		}
	}

	private void ShowTipsClicked() {
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1, 1.0f);
		Menus.Instance.gameTipsDialog.Open();
	}

	private void ShowLanguagesClicked() {
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1, 1.0f);
		Menus.Instance.languagePickDialog.Open();
	}

	public void UpdateAudioSliders() {
		musicSlider.value = PlayerProfile.Instance.musicVolume;
		soundSlider.value = PlayerProfile.Instance.soundVolume;
	}

	public void SetMusicVol() {
		// Stores the slider value, saves the profile and then applies it, so each call both
		// persists and sets the music volume.
		PlayerProfile.Instance.musicVolume = musicSlider.value;
		PlayerProfile.Instance.Save();
		SoundManager.SetMusicVolume(musicSlider.value);
	}

	public void SetSoundVol() {
		PlayerProfile.Instance.soundVolume = soundSlider.value;
		PlayerProfile.Instance.Save();
		SoundManager.SetSFXVolume(soundSlider.value);
	}
}
