/*
 * Shows one potion with its rarity background and border, a quantity label and a description
 * popup. Init sets all of these. UpdateQty only stores the new count, so UpdateTxtVis must be
 * called afterwards to show it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SmartLocalization;


public class PotionDisplayVis : MonoBehaviour
{
	public Image potionImg;
	public Image rarityBG;
	public Image rarityBorder;
	public TextMeshProUGUI qtyTxt;
	public MessagePopupDisplayer msgPopup;

	private PotionType type;
	private Rarity rarity;
	private int qty;
	bool forConversion;
	bool upgradedTo;

	public void Init(PotionType type, Rarity rarity, int qty, bool forConversion=false, bool upgradedTo=false) {
		this.type = type;
		this.rarity = rarity;
		this.qty = qty;
		this.forConversion = forConversion;
		this.upgradedTo = upgradedTo;

		// Unlike PotionButton, there is no special case for Rarity.None here, so the rarity's int
		// value must be a valid index into both sprite arrays.
		rarityBG.sprite = DataAsset.Instance.def.globalAssets.rarityIconBGSprites[(int)rarity];
		rarityBorder.sprite = DataAsset.Instance.def.globalAssets.rarityIconBorders[(int)rarity];

		if (type == PotionType.None) {
			potionImg.sprite = DataAsset.Instance.def.globalAssets.selectPotionSprite;
		}
		else {
			potionImg.sprite = DataAsset.Instance.def.globalAssets.GetPotionSprite(type, rarity);
		}
		
		UpdateTxtVis();

		msgPopup.messageStr = PotionTypeParser.GetDescription(type, rarity);
	}

	public void UpdateQty(int qty) {
		this.qty = qty;
	}
	
	public void UpdateTxtVis() {
		// Conversion mode shows owned over required, green when enough and red otherwise. With 3
		// required, 5 shows a green 5/3 and 2 shows a red 2/3. Upgraded mode appends a green (+1).
		if (forConversion) {
			if (qty >= Secure.PlayerProfile.Instance.potionInventory.numPotionsForConvert) {
				qtyTxt.text = "<color=#78DF5A>" + qty.ToString() + "</color>" + "/" + Secure.PlayerProfile.Instance.potionInventory.numPotionsForConvert.ToString();
			}
			else {
				qtyTxt.text = "<color=#D42D03>" + qty.ToString() + "</color>" + "/" + Secure.PlayerProfile.Instance.potionInventory.numPotionsForConvert.ToString();
			}
		}
		else if (upgradedTo) {
			qtyTxt.text = qty.ToString() + "<color=#78DF5A>(+1)</color>";
		}
		else {
			qtyTxt.text = qty.ToString();
		}
	}
}
