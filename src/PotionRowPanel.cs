/*
 * One row of the selection menu for a single potion type: a title, a description, and one
 * PotionButton per rarity except None, in enum order. Buttons whose type and rarity are equipped
 * show a selected marker, and UpdateVis re-checks this after equipment changes. Button clicks are
 * forwarded as OnPotionSelected with the type and rarity, and the slot index is dropped.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SmartLocalization;

public class PotionRowPanel : MonoBehaviour
{
	public TextMeshProUGUI txtTitle;
	public TextMeshProUGUI txtDescription;
	public Transform potionButtonContainer;
	public PotionButton potionButtonPrefab;

	public PotionType potionType;
	private List<PotionButton> potionButtons; 
	
	public delegate void PotionSelectedDelegate(PotionType potionType, Rarity rarity);
	public event PotionSelectedDelegate OnPotionSelected;
	
	public void Init(PotionType potionType, int equippedPotionSlot) {
		this.potionType = potionType;
		potionButtons = new List<PotionButton>();
		txtTitle.text = PotionTypeParser.GetName(potionType);
		txtDescription.text = PotionTypeParser.GetMessage(potionType);
		System.Array values = System.Enum.GetValues(typeof(Rarity));
		foreach (Rarity r in values) {
			if (r == Rarity.None) {
				continue;
			}
			
			bool isEquipped = Secure.PlayerProfile.Instance.potionInventory.IsPotionEquipped(potionType, r);
			PotionButton btn = Instantiate(potionButtonPrefab);
			// This only switches the marker on, so a marker active in the prefab would stay on
			// until UpdateVis.
			if (isEquipped) {
				btn.imgSelected.gameObject.SetActive(true);
			}
			
			btn.Init(potionType, r);
			btn.transform.SetParent(potionButtonContainer, false);
			btn.OnPotionButtonClicked += Btn_OnPotionButtonClicked;
			potionButtons.Add(btn);
		}
	}

	public void UpdateVis() {
		foreach (PotionButton button in potionButtons) {
			bool isEquipped = Secure.PlayerProfile.Instance.potionInventory.IsPotionEquipped(button.potionType, button.rarity);
			// Sets the marker both ways, so rarities that were unequipped lose it.
			button.imgSelected.gameObject.SetActive(isEquipped);
		}
	} 
	
	private void Btn_OnPotionButtonClicked(PotionType potionType, Rarity rarity, int equippedSlotIndex) {
		if (OnPotionSelected != null) {
			OnPotionSelected(potionType, rarity);
		}
	}
}
