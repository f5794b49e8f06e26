/*
 * Drives one hero equipment slot for either weapons or armor, chosen by showWeapons. SetEquipment
 * shows the equipped item or an empty slot, refreshes the list of items the hero could equip, and
 * lights a glow when an item is available. Clicking a filled slot of an owned hero extends it to
 * reveal the info and swap buttons; releasing the mouse anywhere afterwards retracts it. Swap
 * opens the equipment pick dialog and info opens the item info dialog, both with this slot's item
 * list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Renromex.NKKit.Unity;
using TMPro;

public class EquipmentSlot : MonoBehaviour 
{
	public bool showWeapons;
	public Button slotBtn;
	public Button infoBtn;
	public Button swapBtn;
	public TextMeshProUGUI infoBtnTxt;
	public TextMeshProUGUI swapBtnTxt;
	public Animator animator;
	public GameObject equipDisplayPrefab;
	public GameObject availableItemGlow;
	private EquipmentDisplay equipDisplay;
	private bool extended;
	private EquippableItem item;
	private Hero hero;
	private List<EquippableItem> equipableItems;
	private bool justClicked;
	
	void Awake()
	{	
		infoBtnTxt.text = Localization.Instance.GetText("Heroes.HeroDlg.InfoBtn");
		slotBtn.onClick.AddListener(Clicked);
		infoBtn.onClick.AddListener(InfoClicked);
		swapBtn.onClick.AddListener(SwapClicked);
		
		GameObject equipDisplayObj = Instantiate(equipDisplayPrefab);
		equipDisplayObj.transform.SetParent(transform, false);
		// Scales the display to the slot's width; for example, a 150-wide slot and a 100-wide
		// display give 1.5.
		float scale = GetComponent<RectTransform>().rect.width / equipDisplayObj.GetComponent<RectTransform>().rect.width;
		equipDisplayObj.GetComponent<RectTransform>().localScale = new Vector3(scale, scale, scale);
		equipDisplayObj.SetActive(true);
		
		equipDisplay = equipDisplayObj.GetComponent<EquipmentDisplay>();
		// After SetParent the display is the last child. This moves it just before the last
		// existing child, which then draws on top of it.
		equipDisplay.transform.SetSiblingIndex(transform.childCount - 2);
	}
	
	public void SetEquipment(EquippableItem item, Hero hero)
	{
		this.item = item;
		this.hero = hero;
		
		if(item == null)
		{
			equipDisplay.gameObject.SetActive(false);
			infoBtn.interactable = false;
			infoBtnTxt.color = Color.grey;
			swapBtnTxt.text = Localization.Instance.GetText("Heroes.HeroDlg.EquipBtn");
			// The glow is only considered for an empty slot; a filled slot turns it off.
			SearchForAvailableItems();
		}else
		{
			equipDisplay.gameObject.SetActive(true);
			equipDisplay.SetEquipment(item);	
			infoBtn.interactable = true;
			infoBtnTxt.color = Color.white;
			swapBtnTxt.text = Localization.Instance.GetText("Heroes.HeroDlg.SwapEquipmentBtn");
			availableItemGlow.SetActive(false);
		}
		
		UpdateEquipmentList();

		GetComponent<NewItemNotification>().SetForHero(hero);

		// Runs last, so an unowned hero never shows the glow, whatever SearchForAvailableItems
		// decided.
		if(!hero.isOwned)
		{
			availableItemGlow.SetActive(false);
		}
	}
	
	public void UpdateEquipmentList()
	{
		if(showWeapons)
		{
			equipableItems = Secure.PlayerProfile.Instance.GetEquippableWeapons(hero.unitCode, false);
		}else
		{
			equipableItems = Secure.PlayerProfile.Instance.GetEquippableArmor(hero.unitCode, false);
		}
		
		// With nothing equippable, the swap button is disabled and greyed.
		if(equipableItems.Count == 0)
		{
			swapBtn.interactable = false;
			swapBtnTxt.color = Color.grey;
		}else
		{
			swapBtn.interactable = true;
			swapBtnTxt.color = Color.white;
		}
	}
	
	public void UpdateDisplayVis()
	{
		if(showWeapons)
		{
			SetEquipment(hero.equipedWeapon, hero);
		}else
		{
			SetEquipment(hero.equipedArmor, hero);
		}
	}
	
	/// <summary>
	/// Any mouse release retracts an extended slot, except the first release after Extend, which
	/// belongs to the click that opened it.
	/// </summary>
	void Update()
	{
		if(Input.GetMouseButtonUp(0))
		{
			if(justClicked)
			{
				justClicked = false;
				return;
			}
			
			if(extended)
			{
                SoundManager.PlaySFX(AudioEffectType.UI_UNSELECT1);
				Retract();
			}
		}
	}
	
	private void SearchForAvailableItems()
	{
		availableItemGlow.SetActive(false);

		if(showWeapons)
		{
			if(Secure.PlayerProfile.Instance.GetEquippableWeapons(hero.unitCode, true).Count > 0)
			{
				availableItemGlow.SetActive(true);
			}
		}else
		{
			if(Secure.PlayerProfile.Instance.GetEquippableArmor(hero.unitCode, true).Count > 0)
			{
				availableItemGlow.SetActive(true);
			}
		}
	}
	
	private void Clicked()
	{
		// Unowned heroes and empty slots skip the extend step and go straight to the pick dialog.
		if(!hero.isOwned)
		{
			SwapClicked();
			return;
		}

		if(item == null)
		{
			SwapClicked();
			return;
		}
		
		if(!extended)
		{
			Extend();
		}
	}
	
	private void Extend()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_SELECT2);
		extended = true;
		animator.SetBool("Extend", true);
		equipDisplay.ShowItemName(true);
		justClicked = true;
	}
	
	public void Retract()
	{
		extended = false;
		animator.SetBool("Extend", false);
		equipDisplay.ShowItemName(false);
		justClicked = false;
	}
	
	private void InfoClicked()
	{
		Retract();
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);
		Menus.Instance.equipmentInfoDialog.Open();
		Menus.Instance.equipmentInfoDialog.SetHeroItem(hero.unitCode, item, equipableItems);
	}
	
	private void SwapClicked()
	{
		// Retracting first keeps the slot from staying extended behind the dialog.
		Retract();
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);
		Menus.Instance.equipmentPickDialog.Open(hero, equipableItems, showWeapons);
	}
}
