/*
 * A list row that shows a mail's heading, message, unread marker and any reward items. Its View
 * button opens the shared mail dialog for that mail.
 */
using UnityEngine;

using TMPro;
using UnityEngine.UI;

using Secure;

public class MailPane : BaseRecordPane
{
	public TextMeshProUGUI				headingTxt;
	public TextMeshProUGUI				messageTxt;
	public Button 						viewBtn;
	public TextMeshProUGUI				lblView;
	public BRewardItemsPanel			rewardItemsPanel;
	public GameObject					unreadNotification;
	
	private BaseMail					mail;

	void Awake ()
	{
		lblView.text = Localization.Instance.GetText("Quests.MailDlg.ViewBtn");

		viewBtn.onClick.AddListener(ViewClicked);
	}

	public override void Display (object data, int recordIndex)
	{
		// The record scroller passes untyped data, so it must be a BaseMail here.
		Init((data as BaseMail));
	}

	public void Init (BaseMail mail)
	{
		this.mail = mail;

		headingTxt.text = mail.heading;
		messageTxt.text = mail.message;

		// The pool size is set before UpdateVis asks the panel to display rewards.
		rewardItemsPanel.poolSize = 8;

		UpdateVis();
	}

	public void UpdateVis ()
	{
		// The unread marker stays on until the mail is marked viewed.
		unreadNotification.SetActive(!mail.viewed);
		
		if (mail.HasLoot())
		{
			rewardItemsPanel.gameObject.SetActive(true);
			rewardItemsPanel.DisplayRewards(mail.lootSet);
			rewardItemsPanel.SkipAnimation();
		}
		else
		{
			rewardItemsPanel.gameObject.SetActive(false);
		}
	}

	void ViewClicked()
	{
		Menus.Instance.mailDialog.Open(mail);
	}
}
