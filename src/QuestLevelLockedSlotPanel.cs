/*
 * A placeholder row for a daily slot that is locked until the player reaches a level.
 */
using UnityEngine;

using TMPro;
using UnityEngine.UI;

using Secure;

public class QuestLevelLockedSlotPanel : MonoBehaviour
{
	public TextMeshProUGUI lblHeading;

	public QuestSlot slot; //public for testing

	public Button btnTestUnlock;

	public void Awake ()
	{
		btnTestUnlock.gameObject.SetActive(false);
	}

	public void Init (QuestSlot slot)
	{
		this.slot = slot;

		// The unlock level is formatted with group separators, so 1200 becomes "1,200" in an
		// English culture.
		lblHeading.text = Localization.Instance.GetFormatedText("Quests.DailyTasksDlg.UnlockAtLevel", "KeeperLevel", slot.unlockLordLevel.ToString("N0"));
	}
}
