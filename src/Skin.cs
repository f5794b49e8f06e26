/*
 * Skin tracks one cosmetic skin of a hero. The type, the seen and purchased flags and the sale
 * event id persist. The hero, the skin definition and the sale link are set by InitDataDef and
 * InitSkuDef after data loads. Most queries read those links, so both init calls must come first.
 */
using UnityEngine;
using ProfileData;

[System.Serializable]
public class Skin {

	// Always defined
	public UnitSkin skinType;

	// Defined after the data file is loaded
	[System.NonSerialized] public Hero hero;
	[System.NonSerialized] public UnitSkinDef skinDef;

	// Defined after the SKU data is loaded
	public string skuEventID;
	[System.NonSerialized] public SKUSkinSale skinSale;
	public bool seen = false;
	public bool purchased = false;

	public Skin(UnitSkin skinType) {
		this.skinType = skinType;
	}

	public void InitDataDef(Hero hero, DataAsset data) {
		this.hero = hero;
		skinDef = data.def.GetUnitSkin(skinType);
	}

	public void InitSkuDef(SKUSkinSale skinSale) {
		this.skinSale = skinSale;
		// A new sale event resets seen, so the skin shows as unseen again.
		if(skuEventID != skinSale.id) {
			skuEventID = skinSale.id;
			seen = false;
		}
	}

	public string GetName() {
		return hero.unitAsset.GetSkinName(skinType);
	}

	public bool IsEquipped() {
		return hero.equippedSkin == skinType;
	}

	public bool IsOnSale() {
		return skinSale.IsActive() && skinSale.salePrice;
	}

	public bool IsPreReqLocked() {
		// The skin counts as locked when its prerequisite skin is missing from the hero's list or
		// is not yet purchased.
		Skin preReqSkin = hero.skins.Find(skin => skin.skinType == skinDef.preReqSkin);
		if(preReqSkin == null) return true;
		return !preReqSkin.purchased;
	}

	public string GetPreReqSkinName() {
		return hero.unitAsset.GetSkinName(skinDef.preReqSkin);
	}

	public void Purchase() {
		purchased = true;
		skuEventID = null;
		skinSale = null;
	}

	public void Equip() {
		hero.equippedSkin = skinType;
	}
}
