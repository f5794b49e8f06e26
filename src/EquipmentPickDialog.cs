/*
 * Lists the weapons or armor a hero can equip as a scrolling column of pick panes, and lets the
 * player mark panes and sell them. Open sets the mode and labels. UpdatePanes then reloads the
 * list from the player profile, sorts it and builds one pane per item. Panes read the public
 * sellMode flag and report clicks back through UpdateSellAllBtn and UpdateSellCostTxt, so the pane
 * list and sellMode are the state the two classes share. Selling and returning from another menu
 * both go through ReturnShow, which rebuilds the panes from fresh profile data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Renromex.Framework.Utils;
using Renromex.NKKit.Unity;
using Renromex.NKKit;

public class EquipmentPickDialog : Menu 
{
	public Button backBtn;
	public Button craftingBtn;
	public Button sellModeBtn;
	public Button sellBtn;
	public TextMeshProUGUI craftingBtnTxt;
	public TextMeshProUGUI sellModeBtnTxt;
	public TextMeshProUGUI sellBtnTxt;
	public TextMeshProUGUI sellCostTxt;
	public GameObject equipmentPickPanePrefab;
	public GameObject equipmentContent;
	public GameObject sellModeOnObj;
	public TextMeshProUGUI titleTxt;
	public TextMeshProUGUI classTxt;
	public Image classImg;
    public TextMeshProUGUI emptyText;
	public ScrollRectOptimiser scrollOptimiser;
	/// <summary>
	/// Each pane reads this to decide whether a click toggles its sale mark or opens item info;
	/// only this class writes it.
	/// </summary>
	public bool sellMode;
	
	private Hero hero;
	private Rarity rarityToSell;
	private bool isWeaponsList = true;
	/// <summary>
	/// Pane objects built by AddPanes, in the same order as itemOrder; the sell methods walk this
	/// list to find marked items.
	/// </summary>
	private List<GameObject> equipmentPanes = new List<GameObject>();
	/// <summary>
	/// The sorted items on show; Open stores the caller's list, but UpdatePanes replaces it with a
	/// fresh profile query.
	/// </summary>
	private List<EquippableItem> itemOrder;
	
	void Awake()
	{	
		backBtn.onClick.AddListener(BackClicked);
		craftingBtn.onClick.AddListener(GoToArtisansClicked);
		sellModeBtn.onClick.AddListener(SellModeClicked);
		sellBtn.onClick.AddListener(SellAllItemsConfirmed);

		sellBtnTxt.text = Localization.Instance.GetText("CraftedItemDlg.SellBtn");

		// Clears any panes already placed under the content object, so only panes built by
		// AddPanes are shown.
		foreach(Transform t in equipmentContent.transform)
		{
			Destroy(t.gameObject);
		}
	}
	
	public void Open(Hero hero, List<EquippableItem> itemOrder, bool weaponsList)
	{
		// Sell mode must be off before UpdatePanes runs below, because each new pane reads
		// sellMode to decide whether to show its checkbox.
		sellMode = false;
		sellBtn.gameObject.SetActive(false);
		sellModeOnObj.SetActive(false);
        this.itemOrder = itemOrder;
		isWeaponsList = weaponsList;
		this.hero = hero;
		
		if(Secure.PlayerProfile.Instance.GetFeatureUnlock(FeatureUnlockType.Crafting).unlocked)
		{
			craftingBtn.gameObject.SetActive(true);
		}
		else
		{
			craftingBtn.gameObject.SetActive(false);
		}


		if(weaponsList)
		{
			titleTxt.text = Localization.Instance.GetText("Heroes.WeaponDlg.Title");
			classTxt.text = WeaponClassTypeParser.ToString(hero.unitAsset.weaponClassType);
			// The class type's enum value indexes the sprite array, so the array order must match
			// the enum order.
			classImg.sprite = DataAsset.Instance.def.globalAssets.weaponTypeSprites[(int)hero.unitAsset.weaponClassType];
			craftingBtnTxt.text = Localization.Instance.GetText("Heroes.WeaponDlg.CraftingBtn");
			sellModeBtnTxt.text = Localization.Instance.GetText("Heroes.WeaponDlg.SellWeapons");

		}else
		{
			titleTxt.text = Localization.Instance.GetText("Heroes.ArmorDlg.Title");
			classTxt.text = ArmorClassTypeParser.ToString(hero.unitAsset.armorClassType);
			classImg.sprite = DataAsset.Instance.def.globalAssets.armorTypeSprites[(int)hero.unitAsset.armorClassType];
			craftingBtnTxt.text = Localization.Instance.GetText("Heroes.ArmorDlg.CraftingBtn");
			sellModeBtnTxt.text = Localization.Instance.GetText("Heroes.ArmorDlg.SellArmor");
		}
		
		Show();
		UpdatePanes();
	}


	
	public override void BackClicked()
	{
		// Items are marked seen only when the dialog is left through the back button.
		ViewItems ();
		Close();
	}

	public void Close()
	{
		Hide ();
	}

	public void UpdatePanes()
	{
		if(isWeaponsList)
		{
			itemOrder = Secure.PlayerProfile.Instance.GetEquippableWeapons(hero.unitCode, false);
		}else
		{
			itemOrder = Secure.PlayerProfile.Instance.GetEquippableArmor(hero.unitCode, false);
		}
		
		// Puts new items first, then higher levels first; see CompareItemLevel.
		SortBy(CompareItemLevel);

		// An empty list shows a type-specific message and a non-empty one clears it; AddPanes
		// still runs either way, so old panes are removed.
		if(itemOrder.Count < 1)
		{
			if(isWeaponsList)
			{
				emptyText.text = Localization.Instance.GetText("Heroes.WeaponDlg.NoWeapons");
			}
			else
			{
				emptyText.text = Localization.Instance.GetText("Heroes.ArmorDlg.NoArmor");
			}
		}else
		{
			emptyText.text = string.Empty;
		}

		AddPanes();
	}

	private void RefreshSellPickPanes()
	{
		foreach(GameObject itemObj in equipmentPanes)
		{
			EquipmentPickPane itemPane = itemObj.GetComponent<EquipmentPickPane>();
			itemPane.UpdateSellVis();
		}
	}

	private void ViewItems()
	{
		foreach(EquippableItem item in itemOrder)
		{
			item.SetSeen();
		}
	}

	private void AddPanes()
	{
		// Remove old panes
		foreach(Transform t in equipmentContent.transform)
		{
			// Destroy is deferred to the end of the frame, so old panes stay children briefly;
			// clearing equipmentPanes keeps the sell methods from seeing them.
			Destroy(t.gameObject);
		}

		equipmentPanes.Clear();
		
		// Add new panes
		foreach(EquippableItem item in itemOrder)
		{			
			GameObject itemObj = Instantiate(equipmentPickPanePrefab);
			itemObj.transform.SetParent(equipmentContent.transform, false);
			// The pane is activated before GetComponent and SetEquipment, so its Awake has already
			// run and created its equipment display.
			itemObj.gameObject.SetActive(true);
			
			EquipmentPickPane itemPane = itemObj.GetComponent<EquipmentPickPane>();
			itemPane.SetEquipment(hero.unitCode, item);
			equipmentPanes.Add(itemObj);
		}

		// The scroll optimiser is optional; when it is set, it is refreshed after the child list
		// changes.
		if(scrollOptimiser != null)
		{
			scrollOptimiser.Refresh ();
		}
	}

	public List<EquippableItem> GetItemOrder()
	{
		return itemOrder;
	}

	private void GoToArtisansClicked()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);
		
		if(isWeaponsList)
		{
			Menus.Instance.craftListMenuNew.Open(CraftingType.Weapon);
		}else
		{
			Menus.Instance.craftListMenuNew.Open(CraftingType.Armor);
		}
		
		Menus.Instance.craftListMenuNew.ShowForHero(hero);
	}

	private string GetItemString()
	{
		string itemString = string.Empty;

		if(isWeaponsList)
		{
			itemString = Localization.Instance.GetFormatedText("EquipmentPickDlg.ItemTypeWeapons", "WeaponClass", WeaponClassTypeParser.ToString(hero.unitAsset.weaponClassType));
		}else
		{
			itemString = Localization.Instance.GetFormatedText("EquipmentPickDlg.ItemTypeArmor", "ArmorClass", ArmorClassTypeParser.ToString(hero.unitAsset.armorClassType));
		}

		return itemString;
	}

	private void SellModeClicked()
	{	
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK2);
		sellMode = !sellMode;
		craftingBtn.gameObject.SetActive(!sellMode);
		sellBtn.gameObject.SetActive(sellMode);
		sellModeOnObj.SetActive(sellMode);
		// The sell button starts disabled each time the mode is toggled, until UpdateSellAllBtn
		// finds a marked pane.
		sellBtn.interactable = false;
		

		if(!sellMode)
		{
			// Leaving sell mode clears every pane's mark. RefreshSellPickPanes then hides the
			// checkboxes and ticks to match.
			ResetMarkedForSaleStatus();
		}
		
		RefreshSellPickPanes();
		UpdateSellModeTxt();
		UpdateSellCostTxt();
	}

	private void SellAllItems()
	{	
		string confirmTxt = Localization.Instance.GetText("CraftedItemDlg.SellBtn") + " " + Localization.Instance.GetText("CombineDlg.Items");
		Menus.Instance.confirmDialog.ShowYesNo(confirmTxt);
		Menus.Instance.confirmDialog.AddYesAction(SellAllItemsConfirmed);
	}

	private void SellAllItemsConfirmed()
	{
		// Each marked pane's item is sold, and the profile is saved once per item sold.
		foreach(GameObject itemObj in equipmentPanes)
		{
			EquipmentPickPane itemPane = itemObj.GetComponent<EquipmentPickPane>();

			if(itemPane.markedForSale)
			{
				SoundManager.PlaySFX(AudioEffectType.UI_BUY);
				Secure.PlayerProfile.Instance.SellEquippableItem(itemPane.GetItem());
				Secure.PlayerProfile.Instance.Save();
			}
		}
		
		sellMode = false;
		craftingBtn.gameObject.SetActive(!sellMode);
		sellBtn.gameObject.SetActive(sellMode);
		sellModeOnObj.SetActive(sellMode);
		
		ResetMarkedForSaleStatus();
		
		// ReturnShow rebuilds the panes from the profile, so sold items drop out of the list and
		// the new panes start unmarked.
		ReturnShow(Menus.Instance.confirmDialog);
	}

	/// <summary>
	/// Enables the sell button as soon as one marked pane is found, and stops there. If no pane is
	/// marked it ends disabled; with no panes at all it keeps its current state.
	/// </summary>
	public void UpdateSellAllBtn()
	{
		foreach(GameObject itemObj in equipmentPanes)
		{
			EquipmentPickPane itemPane = itemObj.GetComponent<EquipmentPickPane>();
			
			if(itemPane.markedForSale)
			{
				sellBtn.interactable = true;
				return;
			}
			else
			{
				sellBtn.interactable = false;
			}
		}
	}
	
	private void UpdateSellModeTxt()
	{
		if(sellMode)
		{
			sellModeBtnTxt.text = Localization.Instance.GetText("EquipmentPickDlg.SelectItemsToSell");
		}else
		{
			if(isWeaponsList)
			{
				sellModeBtnTxt.text = Localization.Instance.GetText("Heroes.WeaponDlg.SellWeapons");
			}else
			{
				sellModeBtnTxt.text = Localization.Instance.GetText("Heroes.ArmorDlg.SellArmor");
			}
		}
	}
	
	public void UpdateSellCostTxt()
	{
		// Sums the sell value of marked panes. For example, two marked items worth 120 and 80 give
		// 200, and none marked gives 0.
		int cost = 0;
		
		foreach(GameObject itemObj in equipmentPanes)
		{
			EquipmentPickPane itemPane = itemObj.GetComponent<EquipmentPickPane>();
			
			if(itemPane.markedForSale)
			{
				cost += itemPane.GetItem().SellValue;
			}
		}

		sellCostTxt.text = cost.ToString();
	}

	private void ResetMarkedForSaleStatus()
	{
		foreach(GameObject itemObj in equipmentPanes)
		{
			EquipmentPickPane itemPane = itemObj.GetComponent<EquipmentPickPane>();
			itemPane.ResetStatus();
		}
	}

	/// <summary>
	/// Refreshes the list, the sell button state and the sell-mode label; SellAllItemsConfirmed
	/// also calls it directly after selling.
	/// </summary>
	public override void ReturnShow(Menu menuReturnedFrom)
	{
		UpdatePanes();
		UpdateSellAllBtn();
		UpdateSellModeTxt();
	}

	private void SortBy(System.Comparison<EquippableItem> compareFunc)
	{
		// List.Sort is not stable, so items equal in both new flag and level may change their
		// relative order between rebuilds.
		itemOrder.Sort(compareFunc);
	}

	/// <summary>
	/// A negative result puts ga first: new items lead, then higher levels. For example, (new, 3),
	/// (old, 9), (new, 5) sort to (new, 5), (new, 3), (old, 9).
	/// </summary>
	private int CompareItemLevel(EquippableItem ga, EquippableItem gb)
	{
		// Compare new
		int comparison = CompareNew(ga, gb);
		if(comparison != 0)
		{
			return comparison;
		}

		// Compare level
		if(ga.level > gb.level)
		{
			return -1;
		}else if(ga.level < gb.level)
		{
			return 1;
		}


		return 0;
	}

	private int CompareNew(EquippableItem ga, EquippableItem gb)
	{
		if(ga.isNew && !gb.isNew)
		{
			return -1;
		}else if(!ga.isNew && gb.isNew)
		{
			return 1;
		}else
		{
			return 0;
		}
	}


}
