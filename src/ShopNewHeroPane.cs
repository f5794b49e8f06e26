/*
 * Shows one new-hero offer in the shop. Init stores the SKU, sets the title from the hero's unit
 * asset and loads its still image and rarity border. The purchase button passes that stored SKU to
 * the purchase dialog, so Init must run before the button is used.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ShopNewHeroPane : MonoBehaviour 
{
	public Button purchaseBtn;

	public TextMeshProUGUI titleTxt;
	public TextMeshProUGUI purchaseBtnTxt;

	public Image rarityBorderImg;
	public RawImage heroImg;

	private SKUNewHero newHero;

	// Called from Unity
	void Awake()
	{
		purchaseBtn.onClick.AddListener(GetClicked);
	}

	public void Init(SKUNewHero newHero)
	{
		this.newHero = newHero;

		UnitAsset unitAsset = DataAsset.Instance.def.GetUnit(newHero.heroCode);

		titleTxt.text = unitAsset.UnitName;

		LoadHeroImg();
	}

	void LoadHeroImg()
	{
		//choose first skin
		UnitSkin unitSkin = UnitSkin.Normal;

		UnitAsset unitAsset = DataAsset.Instance.def.GetUnit(newHero.heroCode);

		Sprite sprite = unitAsset.GetStillSprite(unitSkin);

		// With no still sprite the image object is hidden rather than left showing an earlier
		// hero's texture.
		if(sprite == null)
		{
			heroImg.gameObject.SetActive(false);
		}
		else
		{
			heroImg.gameObject.SetActive(true);
			heroImg.texture = sprite.texture;
		}

		// The rarity enum is cast to an int index to pick the large border sprite.
		rarityBorderImg.sprite = DataAsset.Instance.def.globalAssets.GetHeroRarityLargeBorderSprites((int)unitAsset.rarity);
	}

	void GetClicked()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1, 1.0f);

		Menus.Instance.shopNewHeroPurchaseDialog.Open();
		Menus.Instance.shopNewHeroPurchaseDialog.Init(newHero);
	}
}
