/*
 * The quests hub menu with three panes, for daily quests, standard quests and mail. Each pane gets
 * its title and tab on Awake, on Open and whenever the player returns from a child menu. Back
 * clears the pane background sprites before hiding the menu.
 */
using UnityEngine;

using TMPro;
using UnityEngine.UI;

using Secure;

public class Quests2Menu : Menu
{
	public QuestsPane 			dailyQuestsPane;
	public QuestsPane 			standardQuestsPane;
	public QuestsPane 			mailQuestsPane;
	public Button 				backBtn;
	public TextMeshProUGUI 		lblHeading;

	void Awake ()
	{
		lblHeading.text = Localization.Instance.GetText("Quests.MainDlg.Title");

		backBtn.onClick.AddListener(BackClicked);

		UpdatePaneVis();
	}

	public void Open ()
	{
		Show();

		SoundManager.PlaySFX(AudioEffectType.UI_OPENQUESTS);

		UpdatePaneVis();
	}

	public override void ReturnShow (Menu menuReturnedFrom)
	{
		UpdatePaneVis();
	}

	void UpdatePaneVis ()
	{
		// The returned list is not used.
		PlayerProfile.Instance.quests.GetStandardQuests();

		dailyQuestsPane.Init(Localization.Instance.GetText("Quests.DailyTasksDlg.Title"), QuestMenuTab.Daily);
		standardQuestsPane.Init(Localization.Instance.GetText("Quests.QuestsDlg.Title"), QuestMenuTab.Standard);
		mailQuestsPane.Init(Localization.Instance.GetText("Quests.MailDlg.Title"), QuestMenuTab.Mail);
	}

	public override void BackClicked ()
	{
		// TidyUp nulls each pane's background sprite. The next Init reloads it because the sprite
		// is then null.
		dailyQuestsPane.TidyUp();
		standardQuestsPane.TidyUp();
		mailQuestsPane.TidyUp();

		Hide();
	}
}
