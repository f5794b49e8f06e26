/*
 * Shows one equippable item in the pick dialog, colored by whether it is unequipped, on the
 * current hero or on another hero. The dialog builds the pane, calls SetEquipment, and reads
 * markedForSale when it totals or sells. Clicks go back to the dialog through Menus.Instance. In
 * sell mode they toggle the mark and refresh the dialog's sell button and total; otherwise they
 * open the item info dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using Renromex.NKKit.Unity;
using TMPro;

public class EquipmentPickPane : MonoBehaviour 
{
	public Button equipBtn;
	public Image backgroundImg;
	public GameObject equipDisplayParent;
	public Image heroEquippedHolderImg;
	public Image heroEquippedOnImg;
	public Image alreadyEquippedImg;
	public GameObject equipDisplayPrefab;
	public Color notEquippedColor;
	public Color currentHeroEquippedColor;
	public Color otherHeroEquippedColor;
	public GameObject isNewImg;
	public GameObject isNewRibbon;
	public GameObject checkBox;
	public GameObject checkBoxTick;
	public TextMeshProUGUI newTxt;
	
	[HideInInspector]
	public EquipmentDisplay equipDisplay;
	private EquippableItem item;
	private UnitCode unitCode;
	/// <summary>
	/// Set only by clicks in sell mode and cleared by ResetStatus; the dialog reads it directly.
	/// </summary>
	public bool markedForSale;
	
	void Awake()
	{
		equipBtn.onClick.AddListener(Clicked);
		
		GameObject equipDisplayObj = Instantiate(equipDisplayPrefab);
		equipDisplayObj.transform.SetParent(equipDisplayParent.transform, false);
		// A uniform scale that fits the display's width to the pane; for example, a 200-wide pane
		// and a 100-wide display give scale 2.
		float displayScale = GetComponent<RectTransform>().rect.width / equipDisplayObj.GetComponent<RectTransform>().rect.width;
		equipDisplayObj.GetComponent<RectTransform>().localScale = new Vector3(displayScale, displayScale, displayScale);
		equipDisplayObj.SetActive(true);
		
		equipDisplay = equipDisplayObj.GetComponent<EquipmentDisplay>();

		// newTxt, like the new-item and checkbox objects used below, may be left unassigned on a
		// prefab, so each one is null-checked.
		if(newTxt != null)
		{
			newTxt.text = Localization.Instance.GetText("CraftListDlg.Item.New");
		}
	}
	
	public void SetEquipment(UnitCode unitCode, EquippableItem item)
	{
		this.unitCode = unitCode;
		this.item = item;
		equipDisplay.SetEquipment(item);
		
		// Three cases are handled: unequipped, equipped on the hero this list is for, or equipped
		// on another hero, whose icon and rarity circle are then shown.
		if(item.equippedOn == UnitCode.None)
		{
			heroEquippedOnImg.gameObject.SetActive(false);
			heroEquippedHolderImg.gameObject.SetActive(false);
			alreadyEquippedImg.gameObject.SetActive(false);
			backgroundImg.color = notEquippedColor;
		}else if(item.equippedOn == unitCode)
		{
			heroEquippedOnImg.gameObject.SetActive(false);
			heroEquippedHolderImg.gameObject.SetActive(false);
			alreadyEquippedImg.gameObject.SetActive(true);
			backgroundImg.color = currentHeroEquippedColor;
		}else
		{
			Hero equippedHeroOn = Secure.PlayerProfile.Instance.GetHero(item.equippedOn);
			
			heroEquippedOnImg.gameObject.SetActive(true);
			heroEquippedHolderImg.gameObject.SetActive(true);
			alreadyEquippedImg.gameObject.SetActive(false);
			backgroundImg.color = otherHeroEquippedColor;
			UnitAsset uAsset = DataAsset.Instance.def.GetUnit(item.equippedOn);
			heroEquippedOnImg.sprite = uAsset.smallIcon;
			heroEquippedHolderImg.sprite = DataAsset.Instance.def.globalAssets.heroRaritySmallCircleSprites[(int)equippedHeroOn.Rarity];
		}

		UpdateSellVis();
		UpdateNewVis();
	}
	
	private void Clicked()
	{
		if(Menus.Instance.equipmentPickDialog.sellMode)
		{	
			SoundManager.PlaySFX(AudioEffectType.UI_CLICK2);
			// The tick is set from the old mark before the mark flips, so tick and mark stay in
			// step; the dialog then recomputes its sell button and total.
			checkBoxTick.SetActive(!markedForSale);
			markedForSale = !markedForSale;
			Menus.Instance.equipmentPickDialog.UpdateSellAllBtn();
			Menus.Instance.equipmentPickDialog.UpdateSellCostTxt();
		}else
		{
			SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);
			Menus.Instance.equipmentInfoDialog.Open();
			// Passes the dialog's sorted order along with the clicked item.
			Menus.Instance.equipmentInfoDialog.SetHeroItem(unitCode, item, Menus.Instance.equipmentPickDialog.GetItemOrder());
		}
	}

	public void UpdateNewVis()
	{
		if(isNewImg == null || isNewRibbon == null)
		{
			return;
		}
		
		if(item.isNew)
		{		
			isNewImg.SetActive(true);
			isNewRibbon.SetActive(true);
		}else
		{
			isNewImg.SetActive(false);
			isNewRibbon.SetActive(false);
		}
	}

	public void UpdateSellVis()
	{
		// Shows the checkbox whenever the dialog is in sell mode and clears the tick. It does not
		// clear markedForSale; ResetStatus does that.
		if(checkBox == null)
		{
			return;
		}

		checkBox.SetActive(Menus.Instance.equipmentPickDialog.sellMode);
		checkBoxTick.SetActive(false);
	}

	public void ResetStatus()
	{
		markedForSale = false;
	}

	public EquippableItem GetItem()
	{
		return item;
	}
}
