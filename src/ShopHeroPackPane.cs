/*
 * Sets up a shop pane for one hero bundle and tags purchases of it with that hero. SetHeroPack
 * looks up the shop item and the player's hero, shows the sold-out state and ties the loot set to
 * the hero's unit code before calling base.SetItem. It then fills in the hero's title, icon and
 * rarity frames. SetHeroPack must run before a purchase click, because PurchaseClicked reads
 * heroPack.
 */
using Secure;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ShopHeroPackPane : ShopBasicPane
{
	public Image cardBorderImg;

	public Image itemBGImg;

	public Image itemBorderImg;

	public GameObject soldOutObj;

	public Text timerTxt;

	public TextMeshProUGUI soldOutTxt;

	private Hero hero;

	private HeroPack heroPack;

	public void SetHeroPack(HeroPack heroPack)
	{
		this.heroPack = heroPack;
		this.shopItemDef = DataAsset.Instance.def.GetShopItem(heroPack.shopItemID);
		this.hero = PlayerProfile.Instance.GetHero(heroPack.heroCode);
		this.SetSoldOut(heroPack.bought);
		TheHonestMerchant.ApplyUnitCode(this.shopItemDef.lootSet, hero.unitCode);
		base.SetItem(this.shopItemDef);
		this.titleTxt.text = this.hero.Name + " " + this.shopItemDef.ItemName;
		this.itemImg.sprite = this.hero.Icon;
		this.itemImg.gameObject.SetActive(true);
		// The rarity enum's integer value is used as an array index, so each rarity needs an entry
		// in both arrays.
		this.itemBGImg.sprite = DataAsset.Instance.def.globalAssets.rarityIconBGSprites[(int)this.hero.Rarity];
		this.itemBorderImg.sprite = DataAsset.Instance.def.globalAssets.rarityIconBorders[(int)this.hero.Rarity];
		this.cardBorderImg.sprite = DataAsset.Instance.def.globalAssets.GetHeroRarityLargeBorderSprites((int)this.hero.Rarity);
		this.soldOutTxt.text = Localization.Instance.GetText("Heroes.ShopHeroPane.SoldOutTxt", null);
	}

	private void SetSoldOut(bool soldOut)
	{
		this.soldOutObj.SetActive(soldOut);
		// The banner is only ever hidden here, so a pane that is not sold out keeps the banner's
		// current state.
		if (soldOut && this.removeAdsBanner.activeSelf)
		{
			this.removeAdsBanner.SetActive(false);
		}
	}

	protected override void PurchaseClicked()
	{
		// The hero code is attached before the base purchase flow starts.
		TheHonestMerchant.SetMetaData(this.shopItemDef, this.heroPack.heroCode);
		base.PurchaseClicked();
	}
}
