/*
 * A placeholder row for a daily slot that is waiting on a timer. While enabled it updates a
 * countdown label once a second. When the time left goes negative, it asks the list dialog to
 * rebuild, which replaces this panel.
 */
using UnityEngine;

using TMPro;
using UnityEngine.UI;

using Secure;

public class QuestTimeLockedSlotPanel : MonoBehaviour
{
	public TextMeshProUGUI lblUnlockCountdown;

	public QuestSlot slot; //public for testing

	public Button btnTestUnlock;

	public TextMeshProUGUI	lblTitle;
	public TextMeshProUGUI	lblMsg;
	public TextMeshProUGUI	lblCompleted;

	void Awake ()
	{
		lblTitle.text = Localization.Instance.GetText("Quests.DailyTasksDlg.NewTaskTimer.Title");
		lblMsg.text = Localization.Instance.GetText("Quests.DailyTasksDlg.NewTaskTimer.Message");
		lblCompleted.text = Localization.Instance.GetText("Quests.DailyTasksDlg.NewTaskTimer.Completed");

		btnTestUnlock.gameObject.SetActive(false);
	}

	void OnEnable ()
	{
		// The first tick comes after 0.03 seconds and later ticks every second. OnDisable cancels
		// them, so hidden panels don't tick.
		InvokeRepeating("UpdateTimer", 0.03f, 1.0f);
	}

	void OnDisable ()
	{
		CancelInvoke("UpdateTimer");
	}

	public void Init (QuestSlot slot)
	{
		this.slot = slot;
	}

	public void OnTestUnlock ()
	{
		// Test hook that moves the slot's unlock date back to DateTime.MinValue.
		slot.unlockDateUTC = System.DateTime.MinValue;
	}

	public void UpdateTimer ()
	{
		if (slot == null)
		{
			return;
		}

		System.TimeSpan timeUntilUnlock = slot.GetTimeUntilUnlock();

		lblUnlockCountdown.text = TimeUtils.TimeRemainingToTKFormat(timeUntilUnlock);

		// A value of exactly zero ticks doesn't trigger the rebuild. Only a negative time
		// remaining does.
		if (timeUntilUnlock.Ticks  < 0)
		{
			Menus.Instance.questsListDialog.RefreshList();
		}
	}
}
