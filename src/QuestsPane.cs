/*
 * One tile in the quests hub. It shows a title and tab image, and opens the list dialog on the tab
 * it was given.
 */
using UnityEngine;

using TMPro;
using UnityEngine.UI;

using System.Collections.Generic;

public class QuestsPane : MonoBehaviour
{
	public TextMeshProUGUI		titleLabel;
	public Image				questImg;
	public Button				openListBtn;

	public Image				questBGImg;

	public List<Sprite>			questImgList;

	private QuestMenuTab		menuTab;

	void Awake ()
	{
		openListBtn.onClick.AddListener(OpenQuestsListDialogClicked);
	}

	public void Init (string title, QuestMenuTab menuTab)
	{
		// Loads the background only when it is missing, which is the case after TidyUp.
		if (questBGImg.sprite == null)
		{
			questBGImg.sprite = ResourcesHelper.Load<Sprite>("UI/Common/itemBG_quest");
		}
		this.menuTab = menuTab;

		titleLabel.text = title;

		// questImgList is indexed by the QuestMenuTab value, so it needs an entry for each tab in
		// enum order.
		questImg.sprite = questImgList[(int)menuTab];
	}

	public void TidyUp ()
	{
		// Clears the background so it is reloaded on the next Init.
		questBGImg.sprite = null;
	}

	public void OpenQuestsListDialogClicked ()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);
		Menus.Instance.questsListDialog.Open(menuTab);
	}
}
