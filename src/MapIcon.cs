/*
 * Clickable map marker for one adventure that shows its name, a lock state with a prerequisite
 * popup, and one badge image chosen from chest and boss state. SetAdventure must run before
 * UpdateVis, because UpdateVis reads the stored adventure data and prerequisite text. Clicks are
 * passed on to the map menu.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
using Secure;

public class MapIcon : MonoBehaviour {

	public Image iconImg;
	public TextMeshProUGUI nameTxt;
	public GameObject normImg;
	public GameObject bossImg;
	public GameObject boss1stTimeImg;
	public Image chestImg;
	public GameObject rubyChest;
	public GameObject glowObj;
	public GameObject smallerGlowObj;
	public List<Sprite> chestImgs;
	public RawImage dynamicImg;

	[HideInInspector]
	public AdventureData advData;
	
	private bool unlocked;
	private string preRequisiteStr;

	private MessagePopupDisplayer msgPopup;
	
	/// <summary>
	/// Expects a Button and a MessagePopupDisplayer on the same object; both are fetched here, and
	/// the popup reference is later used by UpdateVis.
	/// </summary>
	void Awake() { 
		GetComponent<Button>().onClick.AddListener(Clicked);
		msgPopup = GetComponent<MessagePopupDisplayer>();
	}
	
	private void Clicked() {
		Menus.Instance.mapMenu.MapIconClicked(this);
	}

	public void SetAdventure(CampaignData campaign, AdventureData advData) {
		this.advData = advData;
        preRequisiteStr = advData.GetPreReqStr(Difficulty.Normal);

		if(campaign.IsEvent) {
            nameTxt.text = advData.AdventureName;
        } else {
			string campID = campaign.campaignID.ToString();
            // Stage is the 1-based position of the adventure in the campaign definition, so the
            // third adventure shows as stage 3.
            string stage = (campaign.campaignDef.adventures.IndexOf(advData.adventureDef)+1).ToString();
            nameTxt.text = Localization.Instance.GetFormatedText("CampaignMapDlg.AdventureName", 
                new string[] { "CampaignId", "Stage", "AdventureName"}, new string[] { campID, stage, advData.AdventureName});
        }

		UpdateVis();
	}

	public void SetImage(Sprite image) {
		iconImg.sprite = image;
		iconImg.SetNativeSize();
	}
	
	/// <summary>
	/// Unlock state is checked for Normal difficulty only; a locked icon cannot be clicked, and its
	/// popup shows the prerequisite instead.
	/// </summary>
	public void UpdateVis() {
		if(advData.IsUnlocked(Difficulty.Normal)) {
			unlocked = true;
			msgPopup.active = false;
		} else {
			unlocked = false;
			msgPopup.active = true;
			msgPopup.titleStr = Localization.Instance.GetText("CampaignMapDlg.Prerequisite");
			msgPopup.messageStr = preRequisiteStr;
		}
		
		GetComponent<Button>().interactable = unlocked;
		
		// Every badge and glow is switched off first, so repeated calls never leave an earlier
		// state visible.
		chestImg.gameObject.SetActive(false);
		rubyChest.SetActive(false);
		bossImg.SetActive(false);
		boss1stTimeImg.SetActive(false);
		normImg.SetActive(false);
		glowObj.SetActive(false);
		smallerGlowObj.SetActive(false);

		// Ruby chest
		DailyChest rubyChestData = PlayerProfile.Instance.dailyChests.GetChestForAdventure(advData.adventureID);
        bool chestVisible = false;
        // A daily ruby chest takes priority over the difficulty chests and, unlike them, is not
        // hidden for unfinished boss missions.
        if (rubyChestData != null) {
			rubyChest.SetActive(true);
            chestVisible = true;
            smallerGlowObj.SetActive(true);
        } else {
			// Normal mode chest
			if(advData.IsChestAvailable(Difficulty.Normal)) {
				chestImg.sprite = chestImgs[1];
				chestImg.gameObject.SetActive(true);
				chestVisible = true;
				glowObj.SetActive(true);

			// Hard mode chest
			} else if(advData.IsChestAvailable(Difficulty.Hard)) {
				chestImg.sprite = chestImgs[2];
				chestImg.gameObject.SetActive(true);
				chestVisible = true;
				smallerGlowObj.SetActive(true);

			// Extreme mode chest
			} else if(advData.IsChestAvailable(Difficulty.Extreme)) {
				chestImg.sprite = chestImgs[3];
				chestImg.gameObject.SetActive(true);
				chestVisible = true;
				smallerGlowObj.SetActive(true);
			}

			// Boss mission - don't show the chest until the mission is done
			if(advData.adventureDef.bossCode != UnitCode.None) {
				if(!advData.IsModeCompleted(Difficulty.Normal)) {
					chestImg.gameObject.SetActive(false);
					glowObj.SetActive(false);
					smallerGlowObj.SetActive(false);
					chestVisible = false;
				}
			}
        }
		
		if(!chestVisible) {
			// Boss adventure
			if(advData.adventureDef.bossCode != UnitCode.None){
				bossImg.SetActive(true);
				if(!advData.IsModeCompleted(Difficulty.Normal)) {
					boss1stTimeImg.SetActive(true);
				}
			} else {
				// Normal adventure
				normImg.SetActive(true);
			}
		}
	}
}
