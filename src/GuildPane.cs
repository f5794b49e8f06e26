/*
 * Fills one row of a guild list from a Guild and reports clicks to listeners through
 * GuildPaneClickedEvent. Init must run before any click, because the event passes the stored
 * guild. All three buttons raise the same event, so the subscriber decides how a click is handled.
 */
using Renromex.LiNK.DataModels;
using Secure;
using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class GuildPane : MonoBehaviour {
	
	public delegate void GuildPaneClickedHandler (GuildPane pane, Guild guild);

	//========================================
	// INTERFACE
	//========================================

	public TextMeshProUGUI nameTxt;
	public TextMeshProUGUI trophiesTxt;
	public TextMeshProUGUI membersTxt;
	public Button applyBtn;
	public Button joinBtn;
	public Button viewBtn;
	public Image backgroundImg;
	public Color[] backgroundColors;
	public GameObject fancyObj;
	public TextMeshProUGUI lblView, lblJoin, lblApply;

	public event GuildPaneClickedHandler GuildPaneClickedEvent;

	//========================================
	// CONTAINED STATE
	//========================================

	Guild guild;

	//========================================
	// INIT
	//========================================
	
	void Awake () {

		// The three labels are set together, and only when lblView is assigned, so a pane may
		// leave all of them out.
		if (lblView != null) {
			lblView.text = Localization.Instance.GetText ("GuildsDlg.Member.ViewBtn");
			lblJoin.text = Localization.Instance.GetText ("GuildsDlg.Member.JoinBtn");
			lblApply.text = Localization.Instance.GetText ("GuildsDlg.Member.ApplyBtn");
		}

		applyBtn.onClick.AddListener (ViewClicked);
		joinBtn.onClick.AddListener (ViewClicked);
		viewBtn.onClick.AddListener (ViewClicked);
	}
	
	public void Init(Guild guild, int topPosition = -1) {
		this.guild = guild;
		applyBtn.gameObject.SetActive(false);
		joinBtn.gameObject.SetActive(false);
		// Join or apply appears only for a player with no guild who is looking at a guild that is
		// not full; a closed guild shows neither.
		if (PlayerProfile.Instance.guildData.guildID == null && !guild.IsFull()) {
			if (guild.status == GuildStatus.Open) {
				joinBtn.gameObject.SetActive(true);
			}
			else if (guild.status == GuildStatus.OpenWithApproval) {
				applyBtn.gameObject.SetActive(true);
			}
		}
		
		nameTxt.text = guild.name;
		trophiesTxt.text = guild.prestige.ToString("N0");
		membersTxt.text = guild.numMembers + "/" + guild.maxMembers;
		fancyObj.SetActive (false);
		// The player's own guild uses colour 4, and ranks 1 to 3 use colours 1 to 3, so
		// backgroundColors needs at least five entries. The default of -1, or any other rank, uses
		// colour 0. For example, topPosition 2 for another guild gives colour 2 with the
		// highlight.
		if (guild.guildID == PlayerProfile.Instance.guildData.guildID) {
			backgroundImg.color = backgroundColors[4];
			fancyObj.SetActive (true);
		} else if (topPosition > 0 && topPosition < 4) {
			backgroundImg.color = backgroundColors[topPosition];
			fancyObj.SetActive (true);
		} else {
			backgroundImg.color = backgroundColors[0];
		}
	}

	//========================================
	// EVENT/CALLBACK HANDLERS
	//========================================

	void ViewClicked () {
		if (GuildPaneClickedEvent != null) {
			GuildPaneClickedEvent (this, guild);
		}
	}
}
