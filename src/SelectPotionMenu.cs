/*
 * Picks which potion goes into one equipped slot. Open stores the slot and close callback,
 * replaces the rows with one per PotionType except None, and shows the menu. Selecting a potion in
 * a row opens the options dialog with the owned count. Returning to this menu refreshes the
 * equipped markers, and back hides it and runs the callback, which EquippedPotionsPanel uses to
 * redraw its slots.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SmartLocalization;

public class SelectPotionMenu : Menu 
{
	public TextMeshProUGUI lblTitle;
	public Button backBtn;
	public Button shopBtn;
	public TextMeshProUGUI shopBtnTxt;
	public Transform potionsContainer;
	public PotionRowPanel potionRowPrefab;

	[HideInInspector]
	public List<PotionRowPanel> potionRowPanels;
	public int equippedPotionSlot;
	public System.Action closedCallback;

	public void Awake() {
		backBtn.onClick.AddListener(BackClicked);
		shopBtn.onClick.AddListener(ShopClicked);

		shopBtnTxt.text = Localization.Instance.GetText("PotionShopMenu.Title");
		lblTitle.text = Localization.Instance.GetText("SelectPotionMenu.Title");
	}
	
	private void Row_OnPotionSelected(PotionType potionType, Rarity rarity) {
		// The dialog is shown first and then filled by Init.
		Menus.Instance.potionOptionsDialog.Open();
		Menus.Instance.potionOptionsDialog.Init(equippedPotionSlot, potionType, rarity, Secure.PlayerProfile.Instance.potionInventory.GetPotionQty(potionType, rarity));
	}
	
	private void ShopClicked() {
		Menus.Instance.potionShopMenu.Open();
	}
	
	public void Open(int equippedPotionSlot, System.Action closedCallback) {
		this.closedCallback = closedCallback;
		this.equippedPotionSlot = equippedPotionSlot;
		if (potionRowPanels != null) {
			foreach (PotionRowPanel oldRow in potionRowPanels) {
				// Old rows are unsubscribed before being destroyed, so they stop calling back into
				// this menu.
				oldRow.OnPotionSelected -= Row_OnPotionSelected;
				Destroy(oldRow.gameObject);
			}
		}
		potionRowPanels = new List<PotionRowPanel>();
		System.Array values = System.Enum.GetValues(typeof(PotionType));
		foreach (PotionType p in values) {
			if (p == PotionType.None) {
				continue;
			}
			
			PotionRowPanel row = Instantiate(potionRowPrefab);
			row.transform.SetParent(potionsContainer, false);
			row.OnPotionSelected += Row_OnPotionSelected;
			row.Init(p, this.equippedPotionSlot);
			potionRowPanels.Add(row);
		}
		
		Show();
	}

	public override void ReturnShow(Menu menuReturnedFrom) {
		foreach (PotionRowPanel row in potionRowPanels) {
			row.UpdateVis();
		}
	}
	
	public override void BackClicked() {
		Hide();
		// closedCallback is set by Open, which must have run before back is pressed.
		closedCallback();
	}
}
