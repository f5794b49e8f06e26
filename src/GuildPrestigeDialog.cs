/*
 * Shows an explanatory popup about either guild prestige or guild marks, chosen by the type passed
 * to Open. Open stores the type, shows the menu and plays a sound, then fills every text and icon
 * for that type from localization and the matching sprite list. The OK button plays a sound and
 * sets the animator's Hide trigger, while BackClicked hides the menu directly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class GuildPrestigeDialog : Menu {

	//========================================
	// INTERFACE
	//========================================

	public Button okBtn;

	public Animator guildPrestigeAnimator;

	public TextMeshProUGUI headerTxt;
	public TextMeshProUGUI h2Txt;
	public TextMeshProUGUI p1Txt;
	public TextMeshProUGUI p2Txt;
	public TextMeshProUGUI p3Txt;
	public TextMeshProUGUI footerTxt;

	public Image mainIcon;
	public Image smallIcon1;
	public Image smallIcon2;
	public Image smallIcon3;

	public List<Sprite> prestigeSprites;
	public List<Sprite> markSprites;

	//========================================
	// TEXT OBJECTS
	//========================================

	public TextMeshProUGUI lblOkBtn;

	//========================================
	// CONTAINED STATE
	//========================================

	GuildDialogType type;

	//========================================
	// INIT
	//========================================
	
	void Awake() {
		okBtn.onClick.AddListener (OkClicked);
	}

	public void Open(GuildDialogType type) {
		this.type = type;
		Show ();
		SoundManager.PlaySFX (AudioEffectType.UI_STINGER1, 1.0f);
		DisplayVis ();
	}

	public void OkClicked () {
		SoundManager.PlaySFX (AudioEffectType.UI_UNSELECT1, 1.0f);
		// Unlike BackClicked, this does not call Hide itself; it only sets the animator trigger.
		guildPrestigeAnimator.SetTrigger ("Hide");
	}

	//========================================
	// OVERRIDE
	//========================================
	
	public override void BackClicked() {
		Hide ();
	}

	//========================================
	// PRIVATE FUNCTIONS
	//========================================

	void DisplayVis() {

		Localization lookup = Localization.Instance;

		lblOkBtn.text = lookup.GetText ("ConfirmDlg.OkBtn");

		// Each case reads indexes 0 to 3 of its sprite list, so both lists need at least four
		// sprites. A type outside these two cases keeps the earlier texts and icons, and only the
		// OK label is refreshed.
		switch (type) {
		case GuildDialogType.GuildPrestige:
			headerTxt.text = lookup.GetText ("GuildPrestigeDlg.Title");
			h2Txt.text = lookup.GetText ("GuildPrestigeDlg.Message");
			p1Txt.text = lookup.GetText ("GuildPrestigeDlg.Tip1");
			p2Txt.text = lookup.GetText ("GuildPrestigeDlg.Tip2");
			p3Txt.text = lookup.GetText ("GuildPrestigeDlg.Tip3");
			footerTxt.text = lookup.GetText ("GuildPrestigeDlg.Footer");
			mainIcon.sprite = prestigeSprites [0];
			smallIcon1.sprite = prestigeSprites [1];
			smallIcon2.sprite = prestigeSprites [2];
			smallIcon3.sprite = prestigeSprites [3];
			break;
		case GuildDialogType.GuildMarks:
			headerTxt.text = lookup.GetText ("GuildMarksDlg.Title");
			h2Txt.text = lookup.GetText ("GuildMarksDlg.Message");
			p1Txt.text = lookup.GetText ("GuildMarksDlg.Tip1");
			p2Txt.text = lookup.GetText ("GuildMarksDlg.Tip2");
			p3Txt.text = lookup.GetText ("GuildMarksDlg.Tip3");
			footerTxt.text = lookup.GetText ("GuildMarksDlg.Footer");
			mainIcon.sprite = markSprites [0];
			smallIcon1.sprite = markSprites [1];
			smallIcon2.sprite = markSprites [2];
			smallIcon3.sprite = markSprites [3];
			break;
		}
	}
}
