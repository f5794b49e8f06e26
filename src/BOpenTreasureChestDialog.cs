/*
 * Shows a treasure chest with its sprite and lists the rewards in a BRewardItemsPanel, skipping
 * the panel's reveal animation so the items appear at once; Close hides the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class BOpenTreasureChestDialog : MonoBehaviour
{
	public Text lblRewards;
	public Button btnClose;
	public BRewardItemsPanel rewardsItemPanel;
	public Image imgTreasureChest;

	public void Show(LootSet rewardSet, Sprite treasureChestSprite)
	{
		this.imgTreasureChest.sprite = treasureChestSprite;

		this.gameObject.SetActive(true);
		this.lblRewards.text = string.Empty;

		this.rewardsItemPanel.DisplayRewards(rewardSet);
		this.rewardsItemPanel.SkipAnimation();
	}

	public void Close()
	{
		this.gameObject.SetActive(false);
	}
}
