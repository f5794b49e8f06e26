/*
 * A tappable potion tile that draws a type and rarity with a background, border, icon and owned
 * quantity. Clicking it raises OnPotionButtonClicked with its type, rarity and equippedSlotIndex.
 * Init draws the tile and subscribes to the inventory's quantity changes so the count stays
 * current, and OnDestroy unsubscribes. Refresh redraws without subscribing again, so Init is meant
 * to be called once and Refresh for later changes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SmartLocalization;

public class PotionButton : MonoBehaviour 
{
	public Button btn;
	
	public Image imgRarityBg;
	public Image imgRarityBorder;
	public Image imgPotion;
	public Image imgSelected;
	
	public TextMeshProUGUI txtQty;
	public TextMeshProUGUI txtAddPotions;
	
	public PotionType potionType;
	public Rarity rarity;
	public int equippedSlotIndex;
	public TapAndHoldMessagePopupDisplayer messagePopupDisplayer;
	
	public delegate void PotionButtonClicked(PotionType potionType, Rarity rartiy, int equippedSlotIndex);
	public event PotionButtonClicked OnPotionButtonClicked;
	
	public void Awake() {
		btn.onClick.AddListener(btnClicked);
		if (txtAddPotions != null) {
			txtAddPotions.text = Localization.Instance.GetText("PartyMenu.PotionsPanel.AddPotionBtn", "Add\nPotion");
		}
	}
	
	private void btnClicked() {
		// Clicks are dropped while the tap-and-hold description popup is showing, so a long press
		// does not also select. Without subscribers nothing happens.
		if (OnPotionButtonClicked != null && !messagePopupDisplayer.isDisplayed) {
			OnPotionButtonClicked(potionType, rarity, equippedSlotIndex);
		}
	}
	
	public void OnDestroy() {
		Secure.PlayerProfile.Instance.potionInventory.OnPotionQtyChanged -= PotionInventory_OnPotionQtyChanged;
	}
	
	public void Init(PotionType potionType, Rarity rarity) {
		Refresh(potionType, rarity);
		Secure.PlayerProfile.Instance.potionInventory.OnPotionQtyChanged += PotionInventory_OnPotionQtyChanged;
	}
	
	public void Refresh(PotionType potionType, Rarity rarity) {
		this.potionType = potionType;
		this.rarity = rarity;
		
		// Rarity.None gets the first background sprite and the select-potion border; any other
		// rarity uses its int value as an index into the sprite arrays.
		if (rarity == Rarity.None) {
			imgRarityBg.sprite = DataAsset.Instance.def.globalAssets.rarityIconBGSprites[0];
			imgRarityBorder.sprite = DataAsset.Instance.def.globalAssets.selectPotionBgSprite;
		}
		else {
			imgRarityBg.sprite = DataAsset.Instance.def.globalAssets.rarityIconBGSprites[(int)rarity];
			imgRarityBorder.sprite = DataAsset.Instance.def.globalAssets.rarityIconBorders[(int)rarity];
		}
		
		if (potionType == PotionType.None) {
			imgPotion.sprite = DataAsset.Instance.def.globalAssets.selectPotionSprite;
		}
		else {
			imgPotion.sprite = DataAsset.Instance.def.globalAssets.GetPotionSprite(potionType, rarity);
		}
		
		txtQty.text = Secure.PlayerProfile.Instance.potionInventory.GetPotionQty(potionType, rarity).ToString();
		// The count shows only when both type and rarity are set, and the add-potions label shows
		// in exactly the opposite case.
		bool qtyVisible = potionType != PotionType.None && rarity != Rarity.None;
		txtQty.gameObject.SetActive(qtyVisible);
		
		// For an empty type the popup keeps whatever description it already had.
		if (potionType != PotionType.None) {
			messagePopupDisplayer.messageStr = PotionTypeParser.GetDescription(potionType, rarity);
		}
		
		if (txtAddPotions != null) {
			txtAddPotions.gameObject.SetActive(!qtyVisible);
		}
	}
	
	private void PotionInventory_OnPotionQtyChanged(PotionType potionType, Rarity rarity, int qty) {
		// Only the count text is changed, and only for a matching type and rarity; the sprites
		// stay as they are.
		if (this.potionType == potionType && this.rarity == rarity) {
			txtQty.text = qty.ToString();
		}
	}
}
