/*
 * Detail dialog for one item, seen from the point of view of one hero. SetHeroItem must run before
 * the dialog is shown, because Update reads item. It stores the hero code, the item and a browse
 * list, sets which buttons are visible, and refreshes the panes. Equip, unequip and sell change
 * the PlayerProfile and then close the dialog. Equip and unequip also close the equipment pick
 * dialog. Enchant goes through the purchase confirm dialog and refreshes in place. The arrows step
 * through the list by calling SetHeroItem again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Secure;

public class EquipmentInfoDialog : Menu
{
	public Button backBtn;
	public EquipmentPickPane equipmentInfoPane;
	public CraftableItemDisplayPanel itemDisplayPanel;
	
	public Button combineBtn;
	public Button enchantBtn;
	public Button sellBtn;
	public Button unequipBtn;
	public Button equipBtn;
	public GameObject arrows;
	public Button leftArrowBtn;
	public Button rightArrowBtn;
	
	public TMPro.TextMeshProUGUI equipBtnTxt;
	public TMPro.TextMeshProUGUI enchantBtnTxt;
	public TMPro.TextMeshProUGUI lblAttack;
	public TMPro.TextMeshProUGUI lblDefense;
	public TMPro.TextMeshProUGUI lblCombine;
	public TMPro.TextMeshProUGUI lblSell;
	public TMPro.TextMeshProUGUI lblUnequip;

	/// <summary>
	/// Fired with the "SkillUp" trigger after a successful enchant.
	/// </summary>
	public Animator enchantLevelUpAnimator;
	
	EquippableItem item;
	UnitCode unitCode;
	/// <summary>
	/// Browse list for the arrow buttons. index is the current item's position in it.
	/// </summary>
	List<EquippableItem> orderList;
	int index;

	/// <summary>
	/// Added at runtime in Awake. Each one is active only while its button is disabled, so it can
	/// explain why.
	/// </summary>
	MessagePopupDisplayer enchantBtnPopupDisplayer;
	MessagePopupDisplayer combineBtnPopupDisplayer;

	/// <summary>
	/// Keeps its previous value when SetHeroItem is given a code with no matching hero.
	/// </summary>
	Hero hero;

	void Awake()
	{
		var loc = Localization.Instance;
		
		lblAttack.text = loc.GetText("Heroes.EquipmentInfoDlg.Attack");
		lblDefense.text = loc.GetText("Heroes.EquipmentInfoDlg.Defense");
		lblCombine.text = loc.GetText("Heroes.EquipmentInfoDlg.CombineBtn");
		enchantBtnTxt.text = loc.GetText("Heroes.EquipmentInfoDlg.EnchantBtn");
		lblSell.text = loc.GetText("Heroes.EquipmentInfoDlg.SellBtn");
		equipBtnTxt.text = loc.GetText("Heroes.EquipmentInfoDlg.EquipBtn");
		lblUnequip.text = loc.GetText("Heroes.EquipmentInfoDlg.UnequipBtn");
		
		backBtn.onClick.AddListener(BackClicked);
		combineBtn.onClick.AddListener(CombineClicked);
		enchantBtn.onClick.AddListener(EnchantClicked);
		sellBtn.onClick.AddListener(SellClicked);
		equipBtn.onClick.AddListener(EquipClicked);
		unequipBtn.onClick.AddListener(UnequipClicked);
		leftArrowBtn.onClick.AddListener(LeftClicked);
		rightArrowBtn.onClick.AddListener(RightClicked);
		
		enchantBtnPopupDisplayer = enchantBtn.gameObject.AddComponent<MessagePopupDisplayer>();
		// Places the popup 2 units above the button.
		enchantBtnPopupDisplayer.messagePopupOffset = new Vector3(0, 2, 0);

		combineBtnPopupDisplayer = combineBtn.gameObject.AddComponent<MessagePopupDisplayer>();
		combineBtnPopupDisplayer.messagePopupOffset = new Vector3(0, 2, 0);
	}

	public void Open()
	{
		Show();
	}
	
	public override void BackClicked()
	{
		Hide();
	}

	public void SetHeroItem(UnitCode unitCode, EquippableItem item, List<EquippableItem> orderList)
	{
		this.unitCode = unitCode;
		this.item = item;
		this.orderList = orderList;
		// Gives -1 if item is not in the list. RightClicked then moves to 0, and LeftClicked wraps
		// to the last entry.
		index = orderList.IndexOf(item);

		// The arrows only appear when there are at least two items to browse.
		if (orderList.Count > 1)
		{
			arrows.SetActive(true);
		}
		else 
		{
			arrows.SetActive(false);
		}

		// An item already held by this hero shows Unequip. Otherwise it shows Equip, even when
		// another hero holds it.
		if (item.equippedOn == unitCode)
		{
			equipBtn.gameObject.SetActive(false);
			unequipBtn.gameObject.SetActive(true);
		}
		else 
		{
			equipBtn.gameObject.SetActive(true);
			unequipBtn.gameObject.SetActive(false);
		}
		// Reset to enabled on every call, because an earlier call with an unknown hero code may
		// have greyed the button out.
		equipBtn.interactable = true;
		equipBtnTxt.color = Color.white;

		var profile = PlayerProfile.Instance;
		Hero hero = profile.GetHero(unitCode);
		if (hero == null)
		{
			equipBtn.interactable = false;
			equipBtnTxt.color = Color.grey;
		}
		else
		{
			this.hero = hero;
		}

		DisplayInfo();
		UpdateEnchantVis();
		UpdateCombineVis();
	}

	void DisplayInfo()
	{
		equipmentInfoPane.SetEquipment(unitCode, item);
		itemDisplayPanel.SetItem(item);
	}

	protected override void Update()
	{
		// Marks a new item as seen once and then refreshes the tile, so its new-item state clears
		// while the dialog is open.
		if (item.isNew)
		{
			item.SetSeen(null);
			equipmentInfoPane.equipDisplay.UpdateVis();
		}
	}

	void SellClicked()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);
		int sellValue = item.SellValue;
		string msg = Localization.Instance.GetFormatedText("Heroes.EquipmentInfoDlg.ConfirmSell", new string[] { "Name", "SellValue" }, new string[] { item.Name, sellValue.ToString() });

		// The Yes action is registered before ShowYesNo, and nothing is sold until the player
		// confirms.
		Menus.Instance.confirmDialog.AddYesAction(Sell);
		Menus.Instance.confirmDialog.ShowYesNo(msg, Localization.Instance.GetText("Heroes.EquipmentInfoDlg.ConfirmSellYes"), Localization.Instance.GetText("Heroes.EquipmentInfoDlg.ConfirmSellNo"));
	}

	void Sell()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_BUY);
		PlayerProfile.Instance.SellEquippableItem(item);
		PlayerProfile.Instance.Save();
		Hide();
	}

	void EquipClicked()
	{
		// The item is held by some hero, so the player is asked to confirm taking it from that
		// hero. If the item is free, it is equipped at once.
		if (item.equippedOn != UnitCode.None)
		{
			Hero newHero = PlayerProfile.Instance.GetHero(unitCode);
			Hero oldHero = PlayerProfile.Instance.GetHero(item.equippedOn);

			string itemType = Localization.Instance.GetText("Enum.EquipmentType.Armor");
			if (item is Weapon)
			{
				itemType = Localization.Instance.GetText("Enum.EquipmentType.Weapon");
			}

			string confirmType = item is Weapon ? "ConfirmReplaceWeapon" : "ConfirmReplaceArmor";
			// Both heroes are looked up by code and their names are used in the message, so both
			// codes must resolve to a hero.
			string msg = Localization.Instance.GetFormatedText("Heroes.EquipmentInfoDlg." + confirmType, new string[] { "ExistingHeroName", "NewHeroName" }, new string[] { oldHero.Name, newHero.Name });

			Menus.Instance.confirmDialog.AddYesAction(Equip);

			Menus.Instance.confirmDialog.ShowYesNo(msg, Localization.Instance.GetText("Heroes.EquipmentInfoDlg.ConfirmReplaceEquipBtn"), Localization.Instance.GetText("Heroes.EquipmentInfoDlg.ConfirmReplaceCancelBtn"));
		}
		else
		{
			Equip();
		}
	}

	void Equip()
	{
		PlayerProfile.Instance.EquipItem(unitCode, item);
		UpdateVis();
		
		if (item is Weapon)
		{
			SoundManager.PlaySFX(AudioEffectType.UI_EQUIPWEAPON);
		}
		else if (item is Armor)
		{
			SoundManager.PlaySFX(AudioEffectType.UI_EQUIPARMOR);	
		}
		
		//need to hide the pick dialog
		Menus.Instance.equipmentPickDialog.Close();
		Hide();
	}

	void UnequipClicked()
	{
		PlayerProfile.Instance.UnEquipItem(item);
		UpdateVis();
		if (item is Weapon)
		{
			SoundManager.PlaySFX(AudioEffectType.UI_EQUIPWEAPON, 0.75f);
		}
		else if (item is Armor)
		{
			SoundManager.PlaySFX(AudioEffectType.UI_EQUIPARMOR, 0.75f);
		}

		//need to hide the pick dialog
		Menus.Instance.equipmentPickDialog.Close();
		Hide();
	}

	void LeftClicked()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_UNSELECT1);
		index--;
		// Wraps from the first item to the last. For example, with 4 items, index 0 goes to -1 and
		// then becomes 3.
		if (index < 0) index = orderList.Count - 1;
		SetHeroItem(unitCode, orderList[index], orderList);
	}

	void RightClicked()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_UNSELECT1);
		index++;
		// Wraps from the last item back to 0.
		if (index >= orderList.Count) index = 0;
		SetHeroItem(unitCode, orderList[index], orderList);
	}
	
	void UpdateEnchantVis()
	{
		equipmentInfoPane.equipDisplay.UpdateVis();
		itemDisplayPanel.UpdateVis();

		// Cleared first, then set again only by a branch that disables the button.
		enchantBtnPopupDisplayer.active = false;
		// The checks run in order, and the first one that fails sets the popup message: feature
		// unlocked, below the max enchant level, and lord level at least the keeper requirement
		// for the current enchant level.
		if(!PlayerProfile.Instance.GetFeatureUnlock(FeatureUnlockType.Enchanting).unlocked)
		{
			ShowEnchantButton(false);
			enchantBtnPopupDisplayer.active = true;
			enchantBtnPopupDisplayer.messageStr = PlayerProfile.Instance.GetFeatureUnlockDescription(FeatureUnlockType.Enchanting);
		}
		else if (item.enchantLevel >= DataAsset.Instance.def.enchanting.MaxEnchantmentLevel())
		{
			ShowEnchantButton(false);
			enchantBtnPopupDisplayer.active = true;
			enchantBtnPopupDisplayer.messageStr = Localization.Instance.GetText("Heroes.EquipmentInfoDlg.MaxEnchantmentLevel");
		}
		else if (PlayerProfile.Instance.lordLevel < DataAsset.Instance.def.enchanting.GetKeeperLevelReq(item.enchantLevel))
		{
			ShowEnchantButton(false);
			enchantBtnPopupDisplayer.active = true;
			enchantBtnPopupDisplayer.messageStr = Localization.Instance.GetFormatedText("Heroes.EquipmentInfoDlg.EnchantmentKeeperLevelToLow",
			"KeeperLevel", DataAsset.Instance.def.enchanting.GetKeeperLevelReq(item.enchantLevel).ToString());
		}
		else
		{
			ShowEnchantButton(true);
		}
	}
	
	void UpdateCombineVis()
	{
		combineBtnPopupDisplayer.active = false;
		if (item.level >= item.MaxLevel)
		{
			combineBtnPopupDisplayer.active = true;
			combineBtnPopupDisplayer.messageStr = Localization.Instance.GetText("FeastHallDlg.MaxLevel");
			ShowCombineButton(false);
		}
		else
		{
			ShowCombineButton(true);
		}
	}

	void EnchantClicked()
	{
		// The message names the level being bought, one above the current one.
		string msg = Localization.Instance.GetFormatedText("Heroes.EquipmentInfoDlg.ConfirmEnchant", new string[] {"ItemName", "Level" }, new string[] { item.Name, (item.enchantLevel + 1).ToString() });
		int cost = item.GetEnchantCost();

		// The success callback is registered before the purchase is shown. Only a successful
		// purchase enchants the item.
		Menus.Instance.buyConfirmDialog.AddPurchaseSuccessEvent(EnchantPurchaseSuccess);
		Menus.Instance.buyConfirmDialog.ShowPurchase(msg, cost, CurrencyType.Gold, false, AnalyticsManager.VideoRewardType.Interstitial, 15);
	}

	void EnchantPurchaseSuccess()
	{
		// The profile is saved right after the enchant. The enchant UI is then refreshed, which
		// can disable the button once the max level or a new keeper level requirement is reached.
		item.Enchant();
		PlayerProfile.Instance.Save();

		SoundManager.PlaySFX(AudioEffectType.UI_LEVELUP);
		enchantLevelUpAnimator.SetTrigger("SkillUp");
		UpdateEnchantVis();
	}

	void ShowEnchantButton(bool show)
	{
		if(show)
		{
			enchantBtn.interactable= true;
		}
		else
		{
			enchantBtn.interactable = false;
		}
	}
	
	void ShowCombineButton(bool show)
	{
		if(show)
		{
			combineBtn.interactable = true;
		}
		else
		{
			combineBtn.interactable = false;
		}
	}
	
	/// <summary>
	/// Refreshes when another menu, such as the combine menu, closes on top of this one, since that
	/// menu may have changed the item.
	/// </summary>
	public override void ReturnShow(Menu menuReturnedFrom)
	{
		UpdateVis();
	}
	
	void CombineClicked()
	{
		Menus.Instance.combineMenu.Open(item);
	}
	
	/// <summary>
	/// Refreshes the panes and the combine state but not the enchant state, which only changes
	/// after an enchant.
	/// </summary>
	void UpdateVis()
	{
		itemDisplayPanel.UpdateVis();
		equipmentInfoPane.equipDisplay.UpdateVis();
		UpdateCombineVis();
	}
}
