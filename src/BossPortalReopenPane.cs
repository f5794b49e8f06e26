/*
 * Shows the reopen screen after the boss is beaten. Players contribute gold toward the next
 * stage's requirement, and once spent gold reaches it the pane asks the portal data to raise the
 * level, then has the owning menu reload. Display works out three contribution sizes and calls
 * UpdateGoldSpent, which redraws progress and starts the level increase when it is full. A
 * contribution runs as a chain of callbacks: refresh the data, check the stage hasn't moved past
 * SessionData.bossStage, upload the gold, subtract it locally, refresh again, redraw and post a
 * guild chat message.
 */
using Renromex.Framework.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BossPortalReopenPane : MonoBehaviour
{
	public TextMeshProUGUI lblStage;
	public TextMeshProUGUI lblReopenPortal;
	public TextMeshProUGUI lblContributeTitle;
	public TextMeshProUGUI lblContributeSubHeading;
	public TextMeshProUGUI lblGold;

	public TextMeshProUGUI lblContributeMin;
	public TextMeshProUGUI lblContributeMed;
	public TextMeshProUGUI lblContributeMax;
	public Button btnContributeMin;
	public Button btnContributeMed;
	public Button btnContributeMax;

	public Image sldGold;

	/// <summary>
	/// Supplied by BossPortalMenu through Display and shared with that menu.
	/// </summary>
	private BossPortalData portalData;
	public BossPortalMenu portalMenu;

	/// <summary>
	/// The next stage's gold requirement; the three amounts below are derived from it in Display.
	/// </summary>
	private int goldRequired;
	private int minGoldContribute;
	private int medGoldContribute;
	private int maxGoldContribute;

	/// <summary>
	/// The stage is shown one-based: bossStage 2 displays as stage 3, and the requirement is looked
	/// up for that next stage.
	/// </summary>
	public void Display(BossPortalData portalData)
	{
		this.portalData = portalData;

		this.lblStage.text = Localization.Instance.GetFormatedText("BossPortalDlg.ReopenStage", "Stage", (portalData.bossStage + 1).ToString());
		this.goldRequired = portalData.GetStageGoldRequired(portalData.bossStage + 1);
		// Fixed, rounded fractions of the requirement. With 10,000 required, the buttons offer
		// 1,250, 2,500 and 5,000.
		this.minGoldContribute = Mathf.RoundToInt(this.goldRequired * 0.125f);
		this.medGoldContribute = Mathf.RoundToInt(this.goldRequired * 0.25f);
		this.maxGoldContribute = Mathf.RoundToInt(this.goldRequired * 0.50f);

		this.UpdateGoldSpent();

		this.lblContributeMin.text = this.minGoldContribute.ToString("N0");
		this.lblContributeMed.text = this.medGoldContribute.ToString("N0");
		this.lblContributeMax.text = this.maxGoldContribute.ToString("N0");
		this.lblReopenPortal.text = Localization.Instance.GetText("BossPortalDlg.ReopenPortal");
		this.lblContributeTitle.text = Localization.Instance.GetText("BossPortalDlg.ContributeTitle");
		this.lblContributeSubHeading.text = Localization.Instance.GetText("BossPortalDlg.ContributeSubHeading");
	}
	/// <summary>
	/// Spending is clamped to the requirement so the fill stays between 0 and 1; for example, 7,500
	/// of 10,000 fills 0.75. Reaching the requirement hides the buttons and starts the level
	/// increase.
	/// </summary>
	private void UpdateGoldSpent()
	{
		int goldSpent = this.portalData.GetStageGoldSpent();

		if(goldSpent > this.goldRequired)
        {
			goldSpent = this.goldRequired;
        }

		this.sldGold.fillAmount = (float)goldSpent / (float)this.goldRequired;
		this.lblGold.text = goldSpent.ToString("N0") + "/" + this.goldRequired.ToString();

		bool stageOpen = goldSpent >= this.goldRequired;

		this.btnContributeMin.gameObject.SetActive(!stageOpen);
		this.btnContributeMed.gameObject.SetActive(!stageOpen);
		this.btnContributeMax.gameObject.SetActive(!stageOpen);

		if (stageOpen == true)
        {
			this.portalMenu.SetProcessing(true, Localization.Instance.GetText("BossPortalDlg.Reopening"));

			// On failure, an error is shown and the overlay cleared. On success, the menu reloads
			// its portal data and plays the reopen animation.
			this.portalData.TryToIncreaseLevel(SessionData.bossStage,delegate (bool valid)
			{
				if(valid == false)
                {
					Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("BossPortalDlg.ProcessingError"));
					this.portalMenu.SetProcessing(false);
					return;
                }

				this.portalMenu.Refresh();
				this.portalMenu.AnimateReopen();
			});

		}
	}
	/// <summary>
	/// With too little gold, only the overlay is cleared and nothing is spent.
	/// </summary>
	private void SpendGold(int gold)
    {
		this.portalMenu.SetProcessing(true, Localization.Instance.GetText("AttackTowerDlg.Processing"));

		if ((int)Secure.PlayerProfile.Instance.gold >= gold)
		{
			//Refresh the boss portal data first to ensure that the player has not opened it up already
			this.portalData.Refresh(delegate (bool valid)
			{
				if(valid == false)
                {
					Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("BossPortal.UnableToProcess", "Unable to process. Try again"));
					this.portalMenu.SetProcessing(false);
					return;
                }

				// SessionData.bossStage is the stage shown when the boss was loaded. A higher
				// stage after the refresh means the portal was reopened meanwhile, so no gold is
				// taken and the menu reloads.
				int startingStage = SessionData.bossStage;
				int endStage = this.portalData.bossStage;
				bool alreadyOpen = endStage > startingStage;

				if(alreadyOpen == true)
                {
					Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("BossPortal.AlreadyOpen", "The boss portal is already open"));
					this.portalMenu.SetProcessing(false);
					this.portalMenu.Refresh();
					return;
                }

				//same, update gold spent
				this.portalData.UploadSpentGold(gold, delegate (bool uploadValid)
				{
					if (uploadValid == false)
					{
						Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("BossPortal.UnableToProcess", "Unable to process. Try again"));
						this.portalMenu.SetProcessing(false);
						return;
					}

					// Gold leaves the local profile only after the upload is accepted, so a
					// rejected upload costs nothing.
					Secure.PlayerProfile.Instance.SubtractGold(gold);

					this.portalData.Refresh(delegate (bool refreshValid)
					{
						// Redraws from the refreshed data. If this contribution filled the
						// requirement, UpdateGoldSpent starts the level increase from here.
						this.UpdateGoldSpent();
						this.PlaySpentSound();
						
						GuildChatController.Instance.SendEventMessage(GuildEventMessageType.ContributeBossPortalGold, TKProfileService.getSingleton().Player.LiNKAccount.ID, Localization.Instance.GetFormatedText("BossPortal.ContributeBossPortalGold",new string[] { "Username", "Gold" }, new string[] {TKProfileService.getSingleton().Player.LiNKAccount.DisplayName, gold.ToString("N0") }));
						this.portalMenu.SetProcessing(false);
					});

				});
			});
		}
		else
		{
			this.portalMenu.SetProcessing(false);
		}
	}

	/// <summary>
	/// Each contribute button sends the player to the gold shop when they can't afford its amount,
	/// and otherwise spends it.
	/// </summary>
	public void ContributeMinGoldClicked()
	{
		if ((int)Secure.PlayerProfile.Instance.gold >= this.minGoldContribute == false)
		{
			GameController.RedirectToShop(CurrencyType.Gold);
		}
		else
		{
			this.SpendGold(this.minGoldContribute);
		}
	}
	public void ContributeMedGoldClicked()
	{
		if ((int)Secure.PlayerProfile.Instance.gold >= this.medGoldContribute == false)
		{
			GameController.RedirectToShop(CurrencyType.Gold);
		}
		else
		{
			this.SpendGold(this.medGoldContribute);
		}
	}
	public void ContributeMaxGoldClicked()
	{
		if ((int)Secure.PlayerProfile.Instance.gold >= this.maxGoldContribute == false)
		{
			GameController.RedirectToShop(CurrencyType.Gold);
		}
		else
		{
			this.SpendGold(this.maxGoldContribute);
		}
	}

	/// <summary>
	/// Just plays buy noise when buying gold
	/// </summary>
	private void PlaySpentSound()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_BUY);
	}
}
