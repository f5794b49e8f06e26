/*
 * Shows one mail in a dialog and lets the player collect its reward or delete it. Open records the
 * view with the mailbox, fills in the texts and calls UpdateVis, which picks the panel height and
 * which buttons to show from whether the mail has loot and whether that loot is already applied.
 * Collecting hands the mail to the mailbox and re-runs UpdateVis. Deleting removes the mail and
 * hides the dialog.
 */
using UnityEngine;

using TMPro;
using UnityEngine.UI;

using Secure;

public class MailDialog : Menu
{
	public TextMeshProUGUI					headingTxt;
	public TextMeshProUGUI					messageTxt;
	public Button 							collectBtn;
	public Button 							deleteBtn;
	public Button 							backBtn;
	public GameObject 						rewardObj;
	public GameObject 						collectedObj;
	public BRewardItemsPanel				rewardItemsPanel;
	public GameObject						mainPanel;
	public int								[] mainPanelVertSizes;
	
	public TextMeshProUGUI					lblReward;
	public TextMeshProUGUI					lblCollect;

	private BaseMail						mail;

	void Awake ()
	{	
		lblReward.text = Localization.Instance.GetText("Quests.MailViewDlg.Reward");
		lblCollect.text = Localization.Instance.GetText("Quests.MailViewDlg.CollectBtn");

		backBtn.onClick.AddListener(BackClicked);
		deleteBtn.onClick.AddListener(DeleteClicked);
		collectBtn.onClick.AddListener(CollectClicked);
	}

	public void Open (BaseMail mail)
	{
		Show();

		this.mail = mail;
		PlayerProfile.Instance.mailbox.ViewMail(mail);

		headingTxt.text = mail.heading;
		messageTxt.text = mail.message;

		UpdateVis();
	}

	public void UpdateVis ()
	{
		// Delete is turned back on first, so only an uncollected reward can hide it below.
		deleteBtn.gameObject.SetActive(true);

		if (mail.HasLoot())
		{
			//adjust size of backing panel
			RectTransform rect = mainPanel.GetComponent<RectTransform>();
			// mainPanelVertSizes[0] is the height for mail with loot and [1] the height without,
			// so the array needs at least two entries.
			rect.sizeDelta = new Vector2(rect.sizeDelta.x, mainPanelVertSizes[0]); 

			rewardObj.SetActive(true);
			rewardItemsPanel.DisplayRewards(mail.lootSet);
			rewardItemsPanel.SkipAnimation();

			if (mail.rewardApplied)
			{
				collectBtn.gameObject.SetActive(false);
				collectedObj.SetActive(true);
			}
			else
			{
				collectBtn.gameObject.SetActive(true);
				// The player can't delete mail until its reward is collected.
				deleteBtn.gameObject.SetActive(false);
				collectedObj.SetActive(false);
			}
		}
		else
		{
			rewardObj.SetActive(false);

			//adjust size of backing panel
			RectTransform rect = mainPanel.GetComponent<RectTransform>();
			rect.sizeDelta = new Vector2(rect.sizeDelta.x, mainPanelVertSizes[1]); 
		}
	}

	public override void BackClicked ()
	{
		Hide();
	}

	void DeleteClicked()
	{
		PlayerProfile.Instance.mailbox.DeleteMail(mail);

		Hide();
	}

	void CollectClicked()
	{
		PlayerProfile.Instance.mailbox.ApplyMail(mail);

		// Redraws from the mail's rewardApplied state after ApplyMail, so the collect button and
		// collected marker reflect the result.
		UpdateVis();
	}

}
