/*
 * Shows a guild's tagline in an editable field and lets only a leader change it. Init must run
 * before the panel is used, because it stores the guild and decides whether editing is allowed;
 * Update then reveals the accept and cancel buttons once the field gains focus. Accept sends the
 * new text through the guild's ChangeInfo with the current status. Cancel, an empty or filtered
 * entry, or disabling the panel mid-edit puts back the stored tagline, cut to 128 characters.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GuildMessagePanel : MonoBehaviour {

	public InputField inputField;
	public GameObject spinner;
	public Button acceptBtn;
	public Button cancelBtn;
	public Button editBtn;

	private Guild guild;
	private bool canModify;

	void Awake () {
		acceptBtn.onClick.AddListener(AcceptClicked);
		cancelBtn.onClick.AddListener(CancelClicked);
		editBtn.onClick.AddListener (EditClicked);

		spinner.SetActive (false);
		acceptBtn.gameObject.SetActive(false);
		cancelBtn.gameObject.SetActive(false);
		inputField.text = "...";
	}
	
	public void Init(Guild guild, GuildMember you) {
		this.guild = guild;
		inputField.text = guild.tagline;
		// A tagline longer than 128 characters is shown cut to its first 128, so a 200-character
		// tagline shows characters 0 to 127.
		if (guild.tagline.Length > 128) {
			inputField.text = guild.tagline.Substring (0, 128);
		}
		// A null member can never edit, so the field stays read-only and the edit button stays
		// hidden.
		canModify = you != null && you.IsLeader();
		inputField.interactable = canModify;
		editBtn.gameObject.SetActive (canModify);
	}

	void Update () {

		if (!canModify)
			return;

		if (inputField.isFocused) {
			acceptBtn.gameObject.SetActive(true);
			cancelBtn.gameObject.SetActive(true);
		}
	}

	void OnDisable() {
		// Cancel is visible only during an edit, so disabling the panel throws away an unconfirmed
		// change instead of leaving it in the field.
		if ( cancelBtn.IsActive()) {
			CancelClicked();
		}
	}

	void AcceptClicked() {
		ChangeMessage ();
		acceptBtn.gameObject.SetActive(false);
		cancelBtn.gameObject.SetActive(false);
	}

	void CancelClicked() {
		inputField.text = guild.tagline;
		if (guild.tagline.Length > 128) {
			inputField.text = guild.tagline.Substring (0, 128);
		}
		acceptBtn.gameObject.SetActive(false);
		cancelBtn.gameObject.SetActive(false);
	}

	void EditClicked() {
		inputField.ActivateInputField ();
	}

	void ChangeMessage() {
		if (inputField.text == string.Empty || ProfanityFilter.Instance.Contains(inputField.text)) {
			inputField.text = guild.tagline;
			if (guild.tagline.Length > 128) {
				inputField.text = guild.tagline.Substring (0, 128);
			}
			return;
		}
		spinner.SetActive (true);
		inputField.interactable = false;
		// The field stays locked until the callback returns, whether or not the request failed; on
		// failure the typed text stays in the field.
		guild.ChangeInfo(guild.status, inputField.text, error => {
			if (error != null) {
				Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("GuildMenuControllerDlg.Error"));
				Debug.LogWarning("Error changing info, error: " + error);
			}
			spinner.SetActive (false);
			inputField.interactable = true;
		});
	}
}
