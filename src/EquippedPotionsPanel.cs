/*
 * Shows the player's equipped potion slots as buttons and opens the potion selection menu when one
 * is tapped. Awake ties each button to the slot matching its list position, using the equipped
 * potion read from the profile's potion inventory. The close callback passed to the menu re-reads
 * every slot, so anything changed while the menu was open is redrawn. RefreshEquippedPanel
 * unequips slots whose stack has run out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SmartLocalization;

public class EquippedPotionsPanel : MonoBehaviour 
{
	public List<PotionButton> potionSlotButtons;
	public TextMeshProUGUI titleTxt;
	
	public void Awake() {
		Secure.PlayerProfile playerProfile = Secure.PlayerProfile.Instance;
		titleTxt.text = Localization.Instance.GetText("PartyMenu.PotionsPanel.Title");
		
		for (int i = 0; i < potionSlotButtons.Count; i++) {
			EquippedPotion equippedPotion = playerProfile.potionInventory.GetEquippedPotion(i);
			potionSlotButtons[i].Init(equippedPotion.potionType, equippedPotion.rarity);
			potionSlotButtons[i].equippedSlotIndex = i;
			potionSlotButtons[i].OnPotionButtonClicked += EquippedPotionsPanel_OnPotionButtonClicked;
		}
	}
	
	private void EquippedPotionsPanel_OnPotionButtonClicked(PotionType potionType, Rarity rartiy, int equippedSlotIndex) {
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1, 1f);
		Menus.Instance.selectPotionMenu.Open(equippedSlotIndex, () => {
			Secure.PlayerProfile playerProfile = Secure.PlayerProfile.Instance;
		
			for (int i = 0; i < potionSlotButtons.Count; i++) {
				EquippedPotion equippedPotion = playerProfile.potionInventory.GetEquippedPotion(i);
				potionSlotButtons[i].Refresh(equippedPotion.potionType, equippedPotion.rarity);
			}
		});
	}

	public void RefreshEquippedPanel() {
		for (int i = 0; i < potionSlotButtons.Count; i++) {
			EquippedPotion equippedPotion = Secure.PlayerProfile.Instance.potionInventory.GetEquippedPotion(i);
			// A quantity of zero or less, for example after a conversion spends the last potions
			// of that stack, clears the slot; the buttons are not redrawn here.
			if (Secure.PlayerProfile.Instance.potionInventory.GetPotionQty(equippedPotion.potionType, equippedPotion.rarity) <= 0) {
				Secure.PlayerProfile.Instance.potionInventory.UnequipPotion(i);
			}
		}
	}
}
