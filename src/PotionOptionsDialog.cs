/*
 * Dialog for one potion type and rarity chosen from the selection menu. It either equips the
 * potion into the pending slot, or converts numPotionsForConvert of it plus gold into one potion
 * of the next rarity. Open shows the dialog, and Init must then fill it with the slot, type,
 * rarity and owned count. Epic has no higher rarity, so the convert module is hidden and
 * conversion is refused. After a conversion the local qty is reduced to match the inventory, and
 * the displays, buttons, saved profile and equipped slots are refreshed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SmartLocalization;

public class PotionOptionsDialog : Menu 
{
	public GameObject convertModule;
	public Button backBtn;
	public Button convertBtn;
	public Button equipBtn;

	public TextMeshProUGUI titleTxt;
	public TextMeshProUGUI descTxt;
	public TextMeshProUGUI convertBtnTxt;
	public TextMeshProUGUI equipBtnTxt;
	public TextMeshProUGUI convertCostTxt;

	public PotionDisplayVis potionToEquip;
	public PotionDisplayVis potionForConversion;
	public PotionDisplayVis potionUpgraded;

	/// <summary>
	/// The rarity one int step above the current one, for example 2 for 1. It relies on Rarity
	/// values being ordered by tier.
	/// </summary>
	Rarity upGradedRarity;
	PotionType type;
	Rarity rarity;
	int equippedPotionSlot;
	int qty;
	
	private void Awake() {
		backBtn.onClick.AddListener(BackClicked);
		equipBtn.onClick.AddListener(EquipClicked);
		convertBtn.onClick.AddListener(ConvertClicked);
		
		convertBtnTxt.text = Localization.Instance.GetText("PotionOptionsDlg.ConvertBtn");
		equipBtnTxt.text = Localization.Instance.GetText("CraftedItemDlg.EquipBtn");
	}
	
	public void Open() {
		Show();
	}
	
	public void Init(int equippedPotionSlot, PotionType type, Rarity rarity, int qty) {
		this.type = type;
		this.rarity = rarity;
		this.equippedPotionSlot = equippedPotionSlot;
		this.qty = qty;

		titleTxt.text = RarityParser.ToString(rarity) + " " + PotionTypeParser.GetName(type);
		descTxt.text = PotionTypeParser.GetDescription(type, rarity);

		SetupPotionDisplayVis();
		UpdateButtonVis();
	}
	void SetupPotionDisplayVis() {
		// Re-enabled on every Init because an earlier Epic potion may have hidden it.
		convertModule.SetActive(true);
		potionToEquip.Init(type, rarity, qty);
		
		if (rarity == Rarity.Epic) {
			convertModule.SetActive(false);
			return;
		}
		
		potionForConversion.Init(type, rarity, qty, true);

		upGradedRarity = ((Rarity)((int)(rarity)+1));
		int upgradedQty = Secure.PlayerProfile.Instance.potionInventory.GetPotionQty(type, upGradedRarity);
		potionUpgraded.Init(type, upGradedRarity, upgradedQty, false, true);
	}

	void UpdateButtonVis() {
		bool inEquipped = Secure.PlayerProfile.Instance.potionInventory.IsPotionEquipped(type);
		bool isRarityInEquipped = Secure.PlayerProfile.Instance.potionInventory.IsPotionEquipped(type, rarity);	
		bool isAlreadyEquipped = Secure.PlayerProfile.Instance.potionInventory.IsAlreadyEquippedInSlot(type, equippedPotionSlot);

		// Equip stays enabled when this type is not equipped anywhere, or when it sits in this
		// slot at another rarity. It is disabled when the type is in a different slot or this
		// exact rarity is already equipped, and also when none are owned.
		bool btnInteractable = true;
		if (inEquipped) {
			if (isAlreadyEquipped) {
				if (!isRarityInEquipped) {
					btnInteractable = true;
				}
				else {
					btnInteractable = false;
				}
			}
			else {
				btnInteractable = false;
			}
		}
		equipBtn.interactable = qty > 0 && btnInteractable;

		UpdateConvertCost();
	}
	
	void EquipClicked() {
		Secure.PlayerProfile.Instance.potionInventory.EquipPotion(equippedPotionSlot, type, rarity);
		BackClicked();
	}

	void ConvertClicked() {
		string message = Localization.Instance.GetText("PotionOptionsDlg.Convert");
		// ConvertConfirmed runs only if the player answers yes.
		Menus.Instance.confirmDialog.AddYesAction(ConvertConfirmed);
		Menus.Instance.confirmDialog.ShowYesNo(message);
		
	}

	void ConvertConfirmed() {
		// Costs are indexed by the upgraded rarity minus one, so upgrading to rarity 2 costs
		// conversionCosts[1].
		int cost = Secure.PlayerProfile.Instance.potionInventory.conversionCosts[((int)upGradedRarity)-1];
		// Repeats the convert button's conditions, so a confirmation arriving after the state
		// changed does nothing.
		if (rarity == Rarity.Epic || qty < Secure.PlayerProfile.Instance.potionInventory.numPotionsForConvert || cost > (int)Secure.PlayerProfile.Instance.gold) {
			return;
		}

		Secure.PlayerProfile.Instance.potionInventory.DecreasePotionQty(type, rarity, Secure.PlayerProfile.Instance.potionInventory.numPotionsForConvert);
		Secure.PlayerProfile.Instance.potionInventory.IncreasePotionQty(type, upGradedRarity, 1);
		// Keeps the local count in step with the inventory without querying it again.
		qty -= Secure.PlayerProfile.Instance.potionInventory.numPotionsForConvert;
		Secure.PlayerProfile.Instance.SubtractGold(Secure.PlayerProfile.Instance.potionInventory.conversionCosts[((int)upGradedRarity)-1]);

		potionToEquip.UpdateQty(qty);
		potionUpgraded.UpdateQty(Secure.PlayerProfile.Instance.potionInventory.GetPotionQty(type, upGradedRarity));
		potionForConversion.UpdateQty(qty);

		potionToEquip.UpdateTxtVis();
		potionUpgraded.UpdateTxtVis();
		potionForConversion.UpdateTxtVis();
		UpdateButtonVis();

		Secure.PlayerProfile.Instance.Save(false);
		// Unequips any slot whose stack this conversion emptied.
		Menus.Instance.partyMenu.equippedPotionsPanel.RefreshEquippedPanel();
	}

	void UpdateConvertCost() {
		// Returning for Epic leaves the cost text and convert button untouched; the module is
		// hidden in that case.
		if (rarity == Rarity.Epic) {
			return;
		}

		int cost = Secure.PlayerProfile.Instance.potionInventory.conversionCosts[((int)upGradedRarity)-1];
		convertCostTxt.text = cost.ToString();
		convertBtn.interactable = rarity != Rarity.Epic && qty >= Secure.PlayerProfile.Instance.potionInventory.numPotionsForConvert && cost <= (int)Secure.PlayerProfile.Instance.gold;
	}
	
	public override void BackClicked() {
		Hide();
	}
}
