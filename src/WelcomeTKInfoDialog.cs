/*
 * Runs the welcome dialog, whose pages are changed by animator triggers. Awake fills every label
 * with localized text and connects the two buttons. "Let's go" fires the Start trigger and OK
 * fires End, and the animator then calls OnEndAnimationFinished to hide the menu.
 */
using UnityEngine;

public class WelcomeTKInfoDialog : Menu {
	//Main
	public UnityEngine.UI.Button okBtn;
	public UnityEngine.UI.Button letsGoBtn;
	public Animator welcomeAnimator;
	public TMPro.TextMeshProUGUI lblInfo1;
	public TMPro.TextMeshProUGUI lblInfo2;
	public TMPro.TextMeshProUGUI lblInfo3;

	//Page 2
	public TMPro.TextMeshProUGUI lblUnlockMsg1;
	public TMPro.TextMeshProUGUI lblUnlockMsg2;
	public TMPro.TextMeshProUGUI lblUnlockOkBtn; 

	//Page 3
	public TMPro.TextMeshProUGUI lblGoBtn;
	public TMPro.TextMeshProUGUI lblWelcome;

	/// <summary>
	/// Labels are filled once here, before the dialog is shown.
	/// </summary>
	void Awake () {
		lblInfo1.text = Localization.Instance.GetText ("WelcomeDlg.Info1");
		lblInfo2.text = Localization.Instance.GetText ("WelcomeDlg.Info2");
		lblInfo3.text = Localization.Instance.GetText ("WelcomeDlg.Info3");
		lblGoBtn.text = Localization.Instance.GetText ("WelcomeDlg.GoBtn");
		lblWelcome.text = Localization.Instance.GetText ("WelcomeDlg.Welcome");
		// The levels are passed as strings into the TowerLevel and KeeperLevel placeholders.
		lblUnlockMsg1.text = Localization.Instance.GetFormatedText ("WelcomeDlg.UnlockMsg1", "TowerLevel", "10");
		lblUnlockMsg2.text = Localization.Instance.GetFormatedText ("WelcomeDlg.UnlockMsg2", "KeeperLevel", "12");
		lblUnlockOkBtn.text = Localization.Instance.GetText ("WelcomeDlg.UnlockOkBtn");

		// Listeners are added once per instance, since Awake runs only once.
		letsGoBtn.onClick.AddListener (LetsGoClicked);
		okBtn.onClick.AddListener (OkClicked);
	}

	public void Open() {
		Show ();
	}

	private void LetsGoClicked() {
		SoundManager.PlaySFX (AudioEffectType.UI_CLICK1, 1f);
		welcomeAnimator.SetTrigger ("Start");
	}

	private void OkClicked() {
		SoundManager.PlaySFX (AudioEffectType.UI_CLICK1, 1f);
		welcomeAnimator.SetTrigger ("End");
	}

	//this method is called from the animator
	public void OnEndAnimationFinished() { Hide (); }
	/// <summary>
	/// Called from animation events to play the sound that an event names.
	/// </summary>
	public void PlayAudio(AudioEffectType type) { SoundManager.PlaySFX (type, 1f); } 

}
