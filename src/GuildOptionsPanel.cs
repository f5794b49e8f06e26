/*
 * Runs the guild options menu, whose buttons depend on the viewer's role: a leader can change the
 * status, a pending applicant can cancel the join request, and any other member can leave. Open
 * must be called to show the menu, because it stores the guild that the handlers act on. Server
 * calls go through the guild's LeaveGuild or ChangeInfo, and SetWholeMenuProcessing locks the
 * whole canvas and shows a spinner until the callback returns. Leaving asks for confirmation on
 * the shared confirm dialog, and subscribes to its yes and no events for that one prompt only.
 */
using Renromex.LiNK.DataModels;
using UnityEngine;
using UnityEngine.UI;

using TMPro;

using Secure;
using Renromex.Framework.Utils;

public class GuildOptionsPanel : Menu {

	//========================================
	// INTERFACE
	//========================================

	public Button backBtn;
	public GameObject changeStatusObj;
	public TextMeshProUGUI statusTxt;
	public Button changeStatusBtn;
	public Button leaveGuildBtn;
	public Button cancelJoinBtn;

	public GameObject fullMenuSpinner;

	//========================================
	// CONTAINED STATE
	//========================================

	Guild myGuild;
	GuildMember me;

	//========================================
	// TEXT OBJECTS
	//========================================

	public TextMeshProUGUI lblTitle, lblLeaveGuildBtn, lblCancelJoinRequest,
	lblChangeStatus, lblGuildStatus;

	//========================================
	// INIT
	//========================================
	
	void Awake() {
		
		lblTitle.text = Localization.Instance.GetText ("GuildOptionsDlg.Title");
		lblLeaveGuildBtn.text = Localization.Instance.GetText ("GuildOptionsDlg.LeaveGuildBtn");
		lblCancelJoinRequest.text = Localization.Instance.GetText ("GuildOptionsDlg.CancelJoinRequest");
		lblChangeStatus.text = Localization.Instance.GetText ("GuildOptionsDlg.ChangeStatus");
		lblGuildStatus.text = Localization.Instance.GetText ("GuildOptionsDlg.GuildStatus");

		backBtn.onClick.AddListener(BackClicked);
		changeStatusBtn.onClick.AddListener(ChangeStatusClicked);
		leaveGuildBtn.onClick.AddListener(LeaveGuildClicked);
		cancelJoinBtn.onClick.AddListener (CancelJoinClicked);

	}

	//========================================
	// PUBLIC FUNCTIONS
	//========================================

	public override void BackClicked () {
		Close ();
	}

	public void Open(Guild myGuild, GuildMember me) {
		this.myGuild = myGuild;
		Show ();
		// Every option is hidden first, so reopening for a different role leaves no earlier role's
		// controls showing; exactly one branch below turns one back on.
		changeStatusObj.SetActive (false);
		leaveGuildBtn.gameObject.SetActive (false);
		cancelJoinBtn.gameObject.SetActive (false);
		fullMenuSpinner.gameObject.SetActive (false);
		if (me.IsLeader ()) {
			changeStatusObj.SetActive (true);
			statusTxt.text = myGuild.GetStatusStr ();
		} else if (me.IsJoinPending ()) {
			cancelJoinBtn.gameObject.SetActive (true);
		} else {
			leaveGuildBtn.gameObject.SetActive (true);
		}

	}

	public void SetWholeMenuProcessing(bool value) {
		// This needs a CanvasGroup on the same object; making it non-interactable blocks every
		// button in the menu while a request is pending.
		GetComponent<CanvasGroup> ().interactable = !value;
		fullMenuSpinner.SetActive (value);
	}
	
	//========================================
	// PRIVATE FUNCTIONS
	//========================================

	void Close() {
		Hide ();
	}

	void LeaveGuildClicked() {
		// The confirm dialog is shared, so both handlers are added for this prompt only and
		// removed by whichever of ConfirmLeaveGuild or CancelLeaveGuild runs. Without that, a
		// later unrelated yes could leave the guild.
		Menus.Instance.confirmDialog.YesClickedEvent += ConfirmLeaveGuild;
		Menus.Instance.confirmDialog.NoClickedEvent += CancelLeaveGuild;

		string msg = Localization.Instance.GetText ("GuildOptionsDlg.ConfirmLeave");
		// Only a player who has left a guild before is told about the wait to rejoin; 24 is passed
		// as the Time value.
		if (PlayerProfile.Instance.guildData.guildLeaveCount > 0) {
			msg += "\n" + Localization.Instance.GetFormatedText ( "GuildOptionsDlg.ConfirmLeaveRejoinTime", "Time", 24.ToString() );
		}
		Menus.Instance.confirmDialog.ShowYesNo ( msg );
	}

	void ConfirmLeaveGuild () {
		Menus.Instance.confirmDialog.YesClickedEvent -= ConfirmLeaveGuild;
		Menus.Instance.confirmDialog.NoClickedEvent -= CancelLeaveGuild;
		SetWholeMenuProcessing (true);
		myGuild.LeaveGuild (error => {
			SetWholeMenuProcessing (false);
			if (error) {
				Menus.Instance.confirmDialog.ShowOk (Localization.Instance.GetText ("GuildOptionsDlg.Error"));
			} else {
				// On success the chat gets a left-guild event naming the player, and the local
				// guild data is cleared before the menu closes and the players view is refreshed.
				GuildChatController.Instance.SendEventMessage ( GuildEventMessageType.LeftGuild, NKDontDestroySingleton<TKProfileService>.getSingleton ().Player.LiNKAccount.ID, Localization.Instance.GetFormatedText ("GuildOptionsDlg.MemberLeftGuild", "MemberName", NKDontDestroySingleton<TKProfileService>.getSingleton ().Player.LiNKAccount.DisplayName) );

				PlayerProfile.Instance.guildData.LeaveGuild ();
				Close ();
				GuildController.Instance.RefreshPlayersView ();
				Menus.Instance.confirmDialog.ShowOk ( Localization.Instance.GetText ("GuildOptionsDlg.LeftGuild") );
			}
		});
	}

	void CancelLeaveGuild() {
		Menus.Instance.confirmDialog.YesClickedEvent -= ConfirmLeaveGuild;
		Menus.Instance.confirmDialog.NoClickedEvent -= CancelLeaveGuild;
	}

	void CancelJoinClicked () {
		SetWholeMenuProcessing(true);
		// Withdrawing a pending request uses the same leave call, but on success it only clears
		// the stored guild ID, sends no chat event and shows no message.
		myGuild.LeaveGuild (error => {
			SetWholeMenuProcessing(false);
			if (error) {
				Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("GuildOptionsDlg.Error"));
			} else {
				PlayerProfile.Instance.guildData.SetGuildID(null, false);
				Close ();
				GuildController.Instance.RefreshPlayersView();
			}
		});
	}

	void ChangeStatusClicked() {
		// Each option wraps one status value; the list shows join-by-request between open and
		// closed, not in the order the actions are declared.
		UnityEngine.Events.UnityAction openOpenAction = () => { StatusOptionChosen(GuildStatus.Open);};
		UnityEngine.Events.UnityAction closedOpenAction = () => { StatusOptionChosen(GuildStatus.CLOSED);};
		UnityEngine.Events.UnityAction requestJoinOpenAction = () => { StatusOptionChosen(GuildStatus.OpenWithApproval);};

		var multiOptions = new System.Collections.Generic.List<MultiOption>();
		multiOptions.Add (new MultiOption(Localization.Instance.GetText("GuildOptionsDlg.GuildStatus.Open"), openOpenAction));
		multiOptions.Add (new MultiOption(Localization.Instance.GetText("GuildOptionsDlg.GuildStatus.JoinByRequest"), requestJoinOpenAction));
		multiOptions.Add (new MultiOption(Localization.Instance.GetText("GuildOptionsDlg.GuildStatus.Closed"), closedOpenAction));

		Menus.Instance.multiOptionDialog.ShowForOptions( Localization.Instance.GetText("GuildOptionsDlg.ChangeGuildStatus"), multiOptions );
	}

	void StatusOptionChosen(GuildStatus statusChosen) {
		// Choosing the current status sends no request.
		if (statusChosen != myGuild.status) {
			SetWholeMenuProcessing(true);
			myGuild.ChangeInfo(statusChosen, myGuild.tagline, error => {
				if (error != null) {
					Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("GuildMenuControllerDlg.Error"));
					Debug.LogWarning("Error changing info, error: " + error);
				}
				// The status label is refreshed even after an error, so it shows whatever status
				// the guild object holds at that point.
				statusTxt.text = myGuild.GetStatusStr ();
				SetWholeMenuProcessing(false);
			});
		}
	}
}
