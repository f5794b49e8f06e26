/*
 * Panel entry that advertises daily quests while a slot is free. It hides itself once every
 * unlocked slot is in cooldown, and its button opens the daily tab of the quest list.
 */
using UnityEngine;

public class DailyQuestEventPane : EventPaneNew
{
	public DailyQuestEventPane()
	{
	}

    public override bool UpdatePane()
    {
		int unclaimedCount = Secure.PlayerProfile.Instance.quests.GetDailyQuestInCooldownCount();
		int slotUnlockedCount = Secure.PlayerProfile.Instance.quests.GetUnlockedDailyQuestSlotCount();

		// Example: 3 unlocked slots with 1 in cooldown shows the pane. If all 3 are in cooldown,
		// the pane hides and reports itself as not visible.
		if (unclaimedCount >= slotUnlockedCount)
		{
			Hide();
			return false;
		}

		Show();

		title.text = Localization.Instance.GetText("EventsDlg.DailyQuests.Title", null);
		// The description shows the number of free slots, for example 3 - 1 = 2.
		desc.text = Localization.Instance.GetFormatedText("EventsDlg.DailyQuests.Description", "QuestCount", (slotUnlockedCount - unclaimedCount).ToString());

		return true;
    }

    protected override void GoBtnClicked()
    {
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK1, 1f);
		Menus.Instance.questsListDialog.Open(QuestMenuTab.Daily);
    }
}
