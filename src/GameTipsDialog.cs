/*
 * Shows the tips unlocked at the player's lord level as panes, four per page, with arrow buttons
 * that wrap around. Open resets to page 1 and builds one instantiated pane per tip. UpdateVis then
 * titles the dialog and activates only the current page's panes. Closing destroys the panes, so
 * the next Open rebuilds them for the current lord level.
 */
using System.Collections.Generic;
using Renromex.Adonis;
using Secure;
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class GameTipsDialog : Menu
{
	public GameObject container;
	public GameObject gameTipPrefab;
	public TextMeshProUGUI title;
	public Button leftArrowBtn;
	public Button rightArrowBtn;
	public Button closeBtn;

	private List<List<GameObject>> tipPages;

	private int totalPages;
	private int gameTipsPerPage = 4;
	private int currentPage = 1;


	void Awake()
	{
		// Clears any children already under the container before the first Open fills it.
		RemovePanes();
		leftArrowBtn.onClick.AddListener(LeftClicked);
		rightArrowBtn.onClick.AddListener(RightClicked);
		closeBtn.onClick.AddListener(BackClicked);
	}
	
	public void Open()
	{
		currentPage = 1;
		Show();
		CreatePanes();
		UpdateVis();
	}

	private void RemovePanes()
	{
		foreach(Transform t in container.transform)
   			Destroy(t.gameObject);
	}

	private void CreatePanes()
	{
		tipPages = new List<List<GameObject>>();
		totalPages = 0;
		List<TipDef> tips = DataAsset.Instance.def.GetUnlockedTips(PlayerProfile.Instance.lordLevel);
		List<GameObject> curPage = new List<GameObject>();
		int i = 0;
		foreach(var tip in tips)
		{
			GameObject gameTip = Instantiate(gameTipPrefab);
			gameTip.transform.SetParent(container.transform, false);
			gameTip.GetComponentInChildren<Text>().text = tip.TipString;
			// A new page starts at every multiple of gameTipsPerPage, and the page just filled is
			// stored first. With 10 tips, pages start at 0, 4 and 8, the last page holds 2 tips
			// and totalPages ends at 3.
			if (i%gameTipsPerPage == 0)
			{
				totalPages++;
				if(i > 0)
					tipPages.Add(curPage);
				curPage = new List<GameObject>();
				curPage.Add(gameTip);
			}
			else
				curPage.Add(gameTip);
			i++;
		}
		// Stores the final, possibly partial page; with no tips this adds one empty page while
		// totalPages stays 0.
		tipPages.Add(curPage);
	}

	private void UpdateVis()
	{
		title.text = Localization.Instance.GetText("OptionsDlg.GameTips") +" ("+ currentPage + "/" + totalPages+")";
		ShowPanes();
	}

	private void ShowPanes()
	{
		foreach(var page in tipPages)
		{
			foreach(var pane in page)
			{
				pane.SetActive( false );	
			}
		}
		foreach(var pane in tipPages[currentPage-1])
		{
			pane.SetActive( true );
		}
	}

	private void LeftClicked()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK2 ,1f);
		--currentPage;
		if(currentPage < 1)
			currentPage = totalPages;
		UpdateVis();
	}

	private void RightClicked()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK2 ,1f);
		++currentPage;
		if(currentPage > totalPages)
			currentPage = 1;
		UpdateVis();
	}
	
	public override void BackClicked()
	{
		RemovePanes();
		Hide();
	}
}
