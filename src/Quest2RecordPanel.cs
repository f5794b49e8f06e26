/*
 * A row in the quests list that shows a quest's name, icon, description, progress and rewards. It
 * also offers a collect button once the quest can be claimed and a reroll button for daily quests.
 * Init lays out the row from the quest's state. RunAction opens the reward dialog with the quest's
 * loot, where the claim itself happens. A reroll goes through the shared confirm dialog, and on
 * yes the slot is rerolled and the owning list dialog is rebuilt.
 */
using UnityEngine;

using Secure;
using Secure.Achievements;

using TMPro;
using UnityEngine.UI;

using System.Collections.Generic;

using RenroMex.Framework;

public class Quest2RecordPanel : BaseRecordPane
{
	public Button					btnActionGo;
	public Button					btnActionCollect;
	public TextMeshProUGUI			lblAction;

	public TextMeshProUGUI			lblHeading;
	public TextMeshProUGUI			lblDetails;
	public TextMeshProUGUI			lblProgress;

	public Button					btnBg;
	public Button					btnAltBg;

	public Button 					btnReRoll;

	public Quest					quest; //public for testing

	public Image					questIcon;
	public List<Sprite>				questIconSprites;

	public Button					btnTestComplete;

	private QuestsListDialog		questsListDialog;

	public BRewardItemsPanel		rewardPanel;
	public Slider					sldProgressBar;

	public Animator					claimAnimator;
	public GameObject 				newItemObj;

	public bool QuestCompleted()
	{
		return quest.CanClaim();
	}

	public void Awake ()
	{
		// Looks up the list dialog once so a reroll can ask it to rebuild the list.
		questsListDialog = FindObjectOfType<QuestsListDialog>();
	}

	void OnEnable ()
	{
	}

	public void RunAction ()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK2);
		// Only claimable quests react. Submission, loot conversion and analytics run here, before
		// the reward dialog opens.
		if (QuestCompleted())
		{
			SoundManager.PlaySFX(AudioEffectType.UI_CHEST);
			PlatformDependentServices.AchievementSubmitter.Submit(quest.QuestDef);
			
			LootSet loot = quest.QuestDef.lootSet.Convert(LootSetConvertConfig.CreateDefault());
		
			// Disabling the button stops a second click from opening the reward dialog again.
			btnActionCollect.interactable = false;
			Menus.Instance.questRewardDialog.Open(loot, quest);
			Singleton<AnalyticsManager>.singleton.QuestCompleted(quest.QuestDef);
		}
	}

	//for record system interface
	public override void Display (object data, int recordIndex)
	{
		// Even indices get the alternate background, so index 0 is alt, 1 plain and 2 alt again.
		Init((data as Quest), (recordIndex % 2) == 0);
	}

	public void Init (Quest quest, bool isAlt)
	{
		rewardPanel.poolSize = 8;

		this.quest = quest;

		if(this.btnReRoll!=null)
			btnReRoll.gameObject.SetActive(quest.QuestDef.dailyQuest && !this.quest.CanClaim());
		UpdateReRollVis();
		btnBg.gameObject.SetActive(!isAlt);
		btnAltBg.gameObject.SetActive(isAlt);

		lblHeading.text = quest.QuestDef.QuestName;

		if (quest.QuestDef.dailyQuest)
		{
			// questIconSprites[0] is the daily icon and [1] the icon for all other quests.
			questIcon.sprite = questIconSprites[0];
		}
		else
		{
			questIcon.sprite = questIconSprites[1];
		}
		
		sldProgressBar.value = quest.progressPercent;
		sldProgressBar.interactable = false;
		
		if (lblProgress != null)
		{
			lblProgress.text = quest.GetShortProgressMessage();
		}

		gameObject.SetActive(true);
		newItemObj.SetActive(false);

		// A claimable quest swaps its progress bar for the collect button. Otherwise neither
		// action button shows, and only the progress bar and the optional "new" marker appear.
		if (QuestCompleted())
		{
			lblAction.text = Localization.Instance.GetText("Quests.CollectBtn");
			btnActionCollect.gameObject.SetActive(true);
			btnActionCollect.interactable = true;
			btnActionGo.gameObject.SetActive(false);
			if (lblProgress != null)
				lblProgress.text = string.Empty;
			sldProgressBar.gameObject.SetActive(false);
		}
		else
		{
			lblAction.text = string.Empty;
			btnActionCollect.gameObject.SetActive(false);
			btnActionGo.gameObject.SetActive(false);
			sldProgressBar.gameObject.SetActive(true);

			if (quest.isNew)
			{
				newItemObj.SetActive(true);
			}
		}

		btnTestComplete.gameObject.SetActive(false);

		lblDetails.text = quest.QuestDef.Description;

		rewardPanel.DisplayRewards(this.quest.QuestDef.lootSet);
	}

	//reroll vis section
	public void btnReRoll_clicked ()
	{
		//check to see if the reroll is off time limit and is so allow pop up to allow player to agree to reroll 
		if (PlayerProfile.Instance.quests.NextRerollDailyQuestReady() == true)
		{
			// Both handlers are added together and each removes both, so they never pile up on the
			// shared dialog across clicks.
			Menus.Instance.confirmDialog.YesClickedEvent += ReRollYes;
			Menus.Instance.confirmDialog.NoClickedEvent += ReRollNo;
			// Nothing happens while the reroll cooldown is still running, and no dialog is shown.
			Menus.Instance.confirmDialog.ShowYesNo(Localization.Instance.GetText("Quests.DailyTasksDlg.RerollConfirm"), null);
		}
	}

	void ReRollYes ()
	{
		Menus.Instance.confirmDialog.YesClickedEvent -= ReRollYes;
		Menus.Instance.confirmDialog.NoClickedEvent -= ReRollNo;

		//update player profile
		PlayerProfile.Instance.quests.ReRollDailyQuestSlot(quest);

		//update the list
		questsListDialog.RefreshList();

		//update vis
		UpdateReRollVis();
	}

	void ReRollNo ()
	{
		Menus.Instance.confirmDialog.YesClickedEvent -= ReRollYes;
		Menus.Instance.confirmDialog.NoClickedEvent -= ReRollNo;
	}

	void UpdateReRollVis ()
	{
		if (btnReRoll == null)
		{
			return;
		}

		// On cooldown the button is greyed out and its popup message shows the time left.
		// Otherwise the button is enabled and the message is cleared.
		if (btnReRoll.gameObject.activeInHierarchy && PlayerProfile.Instance.quests.NextRerollDailyQuestReady() == false)
		{
			btnReRoll.interactable = false;

			string messageStr = Localization.Instance.GetFormatedText("Quests.DailyTasksDlg.RerollTimeRemaining", "Time", TimeUtils.TimeRemainingToTKSentenceFormat(PlayerProfile.Instance.quests.GetNextRerollDailyQuestTimeRemainning()));

			//message pop up that states time remaining
			btnReRoll.gameObject.GetComponent<MessagePopupDisplayer>().messageStr = messageStr;
		}
		else
		{
			btnReRoll.interactable = true;
			btnReRoll.gameObject.GetComponent<MessagePopupDisplayer>().messageStr = string.Empty;
		}
	}
}
