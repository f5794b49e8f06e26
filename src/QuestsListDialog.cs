/*
 * The list dialog for one quest tab: daily slots, standard quests or mail. Open stores the tab,
 * sets the title, shows that tab's content container and calls RefreshList. Refreshes also run on
 * return from a child menu and from rows when a reroll or timer changes things. Standard quests
 * and mail go through record scrollers. Daily slots are rebuilt as new objects each time, with
 * claimable quests first, then timer-locked slots, then level-locked slots.
 */
using UnityEngine;

using Secure;

using TMPro;
using UnityEngine.UI;

using System.Collections.Generic;

public class QuestsListDialog : Menu
{
	public TextMeshProUGUI						questTitle;
	public TextMeshProUGUI						emptyTxt;
	public List<Transform>						recordContent;
	public ScrollRect							scrollContainer;
	
	public Quest2RecordPanel					questRecordPanelPrefab;
	public QuestLevelLockedSlotPanel 			levelLockedSlotPanelPrefab;
	public QuestTimeLockedSlotPanel 			timeLockedSlotPanelPrefab;
	public MailPane								mailPanePrefab;

	private QuestMenuTab						currentList;

	public RecordScrollerPanel 			questScrollerPanel;
	public RecordScrollerPanel 			mailScrollerPanel;

	public override void ReturnShow (Menu menuReturnedFrom)
	{
		RefreshList();
	}

	public void Open (QuestMenuTab tabToOpen)
	{
		currentList = tabToOpen;

		PlayerProfile.Instance.quests.UpdateHeroStats();

		string title = string.Empty;
		switch (currentList)
		{
		case QuestMenuTab.Daily:
			title =  Localization.Instance.GetText("Quests.DailyTasksDlg.Title");
			break;

		case QuestMenuTab.Standard:
			title =  Localization.Instance.GetText("Quests.QuestsDlg.Title");
			break;

		case QuestMenuTab.Mail:
			title =  Localization.Instance.GetText("Quests.MailDlg.Title");
			break;
		}	
		questTitle.text =  title;

		Show();

		ShowContent();

		RefreshList();
	}

	void ShowContent ()
	{
		foreach (Transform contentChild in recordContent)
		{
			contentChild.gameObject.SetActive(false);
		}

		// recordContent is indexed by the QuestMenuTab value, so its order must match the enum.
		// The scroll rect is pointed at whichever container is active.
		recordContent[(int)currentList].gameObject.SetActive(true);
		scrollContainer.content = recordContent[(int)currentList].GetComponent<RectTransform>();
	}

	public void RefreshList ()
	{
		PlayerProfile.Instance.quests.UpdateHeroStats();

		// The empty text is cleared first, so only the mail tab can set it.
		emptyTxt.text = string.Empty;
		switch (currentList)
		{
		case QuestMenuTab.Daily:
			RefreshDailyQuestSlots();
			break;

		case QuestMenuTab.Standard:
			List<Quest> standardQuests = PlayerProfile.Instance.quests.GetStandardQuests();
			questScrollerPanel.Display(SortQuests(standardQuests).ToArray());
			break;

		case QuestMenuTab.Mail:
			DisplayMailbox();
			break;
		}
	}

	public override void BackClicked ()
	{
		Hide();
	}

	List<Quest> SortQuests (List<Quest> quests)
	{
		List<Quest> readyQuests = new List<Quest>();
		List<Quest> doingQuests = new List<Quest>();

		foreach (Quest quest in quests)
		{
			if (quest.CanClaim())
			{
				readyQuests.Add(quest);
			}
			else
			{
				doingQuests.Add(quest);
			}
		}
		
		// The caller's list is reordered in place and returned. Claimable quests come first and
		// each group keeps its order, so [A doing, B ready, C doing] becomes [B, A, C].
		quests.Clear();
		quests.AddRange(readyQuests);
		quests.AddRange(doingQuests);

		return quests;
	}

	void RefreshDailyQuestSlots ()
	{
		//destroy old records 
		while (recordContent[(int)currentList].childCount > 0)
		{
			Transform child = recordContent[(int)currentList].GetChild(0);
			// Destroy only takes effect at the end of the frame. Without detaching first,
			// childCount would never drop and the loop would not end.
			child.SetParent(null);
			Destroy(child.gameObject);
		}

		Quests quests = PlayerProfile.Instance.quests;
		List<QuestSlot> questSlots = quests.dailySlots;

		List<QuestSlot> levelLockedSlots = new List<QuestSlot>();
		List<QuestSlot> timeLockedSlots = new List<QuestSlot>();
		List<Quest> normalQuests = new List<Quest>();

		//process the slots
		foreach (QuestSlot slot in questSlots)
		{
			//is its level locked
			if (slot.IsLevelLocked())
			{
				levelLockedSlots.Add(slot);
				continue;
			}

			//is it time locked
			if (slot.GetTimeUntilUnlock().Ticks > 0)
			{
				timeLockedSlots.Add(slot);
				continue;
			}

			if (slot.HasAward())
			{
				normalQuests.Add(quests.GetQuest(slot.questCode));
			}
			else
			{
				normalQuests.Add(quests.GetQuest(slot.questCode));
			}
		}

		normalQuests = SortQuests(normalQuests);

		//displate normal quests
		int i = 0;
		foreach (Quest quest in normalQuests)
		{
			//undo slot locked
			Quest2RecordPanel record = Instantiate(questRecordPanelPrefab);
			// recordIndex counts rows in display order after sorting, starting at 0.
			record.recordIndex = i++;
			record.Init(quest, false);
			record.transform.SetParent(recordContent[(int)currentList], false);
			record.gameObject.SetActive(true);

			//update seen indicators
			quest.SetSeen();
		}

		//display locked slots
		foreach (QuestSlot slot in timeLockedSlots)
		{
			QuestTimeLockedSlotPanel panel = Instantiate(timeLockedSlotPanelPrefab);
			panel.Init(slot);
			panel.transform.SetParent(recordContent[(int)currentList], false);
			panel.gameObject.SetActive(true);
		}

		//display ;ocked ones
		foreach (QuestSlot slot in levelLockedSlots)
		{
			QuestLevelLockedSlotPanel panel = Instantiate(levelLockedSlotPanelPrefab);
			panel.Init(slot);
			panel.transform.SetParent(recordContent[(int)currentList], false);
			panel.gameObject.SetActive(true);
		}
	}

	public void DisplayMailbox ()
	{
		List<BaseMail> allMail = PlayerProfile.Instance.mailbox.GetAllMail();		

		//resize scroller
		mailScrollerPanel.Display(allMail.ToArray());

		// The scroller is updated even for an empty mailbox, so old rows are replaced before the
		// empty message appears.
		if (allMail.Count < 1)
		{
			emptyTxt.text = Localization.Instance.GetText("QuestListDlg.Empty");
		}
		else
		{
			emptyTxt.text = string.Empty;
		}
	}
}
