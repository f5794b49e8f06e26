/*
 * Plays a completed quest's reward animation and claims the reward when the player presses
 * collect. Open shows the dialog and starts the animation of the first reward group. Each press
 * then finishes the current animation, pages to the next group, or finally awards the quest,
 * applies the loot and saves.
 */
using UnityEngine;

using Secure;

using TMPro;
using UnityEngine.UI;

using RenroMex.Common;

using System.Collections.Generic;

public class QuestRewardDialog : Menu
{
	public TextMeshProUGUI					descTxt;
	public Image							questIcon;
	public List<Sprite>						questIconList;
	public BRewardItemsPanel				rewardPanel;
	public Button 							collectBtn;
	
	public TextMeshProUGUI					lblTitle;
	public TextMeshProUGUI					lblReward;
	public TextMeshProUGUI					lblCollect;

	private LootSet							loot;
	private Quest							quest;

	public float							timeBetweenItems = 0.25f;

	void Awake ()
	{
		lblTitle.text = Localization.Instance.GetText("Quests.QuestCompleteDlg.Title");
		lblReward.text = Localization.Instance.GetText("Quests.QuestCompleteDlg.Reward");
		lblCollect.text = Localization.Instance.GetText("Quests.QuestCompleteDlg.CollectBtn");

		collectBtn.onClick.AddListener(CollectClicked);
	}

	public void Open (LootSet loot, Quest quest)
	{
		Show();

		collectBtn.interactable = true;

		this.quest = quest;
		this.loot = loot;

		descTxt.text = quest.QuestDef.Description;
		
		if (quest.QuestDef.dailyQuest)
		{
			questIcon.sprite = questIconList[0];
		}
		else
		{
			questIcon.sprite = questIconList[1];
		}
		
		this.loot = loot;
		rewardPanel.DisplayRewards(loot);
		rewardPanel.PrepAnimation();
		rewardPanel.StartAnimation(timeBetweenItems);
	}

	public override void BackClicked()
	{
		// Back behaves like collect, so the dialog can't be dismissed without moving through the
		// rewards.
		CollectClicked();
	}

	public void CollectClicked ()
	{
		// The first press skips a running animation and the next press shows the next group. Only
		// after the last group has finished can a press claim.
		if (!rewardPanel.IsAnimationFinished())
		{
			rewardPanel.ForceAnimationFinish();
		}
		else if (rewardPanel.IsThereMoreRewardsToDisplay())
		{
			rewardPanel.LoadNextGroup();
			rewardPanel.PrepAnimation();
			rewardPanel.StartAnimation(timeBetweenItems);
		}
		else
		{
			// If the quest can't be claimed, the last press does nothing and the dialog stays
			// open.
			if (quest.CanClaim())
			{
				SoundManager.PlaySFX(AudioEffectType.UI_CLICK2);
				
				// The quest is awarded before the loot is applied, and the profile is saved after
				// both.
				quest.AwardComplete();

				Hide();

				collectBtn.interactable = false;

				loot.Apply();

				collectBtn.interactable = false;
				
				PlayerProfile.Instance.Save();
				
			}
		}
	}
}
