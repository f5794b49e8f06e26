/*
 * Shows one new hero for sale, with a module to buy the hero alone and a module to buy a pack
 * whose rewards are previewed. Init must run before the buttons are used, since every handler
 * reads newHero, unitAsset or the shop items it provides. USD purchases go straight to the store
 * controller, while other currencies go through the shared buy confirm dialog. Every successful
 * purchase ends in PurchasePackSuccess, which applies the stored shopItemToPurchase, closes the
 * dialog, shows the rewards and saves.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

public class ShopNewHeroPurchaseDialog : Menu 
{
	public GameObject purchaseHeroModule;
	public GameObject purchasePackModule;
	public Button backBtn;
	public Button buyUSDBtn;
	public Button buyGemsBtn;
	public Button buyPackBtn;
	public Button openInfoBtn;
	public TextMeshProUGUI titleTxt;
	public TextMeshProUGUI ribbonTitleTxt;
	public TextMeshProUGUI heroTitleTxt;
	public TextMeshProUGUI heroPackTitleTxt;
	public TMPro.TextMeshProUGUI orTxt;
	public TextMeshProUGUI buyUSDBtnTxt;
	public TextMeshProUGUI buyGemsBtnTxt;
	public TextMeshProUGUI buyPackBtnTxt;
	public BRewardItemsPanel rewardItemsPanel;
	public Image rarityBorderImg;
	public RawImage heroImg;
	
	SKUNewHero newHero;
	UnitAsset unitAsset;
	/// <summary>
	/// Set by whichever buy button was last pressed, and read later by the shared success handler.
	/// </summary>
	ShopItemDef shopItemToPurchase;

	void Awake()
	{
		backBtn.onClick.AddListener(BackClicked);
		buyUSDBtn.onClick.AddListener(USDClicked);
		buyGemsBtn.onClick.AddListener(GemsClicked);
		buyPackBtn.onClick.AddListener(BuyHeroPackClicked);
		openInfoBtn.onClick.AddListener(InfoClicked);
	}

	public void Open()
	{
		Show();
	}

	public void Init(SKUNewHero newHero)
	{
		this.newHero = newHero;

		unitAsset = DataAsset.Instance.def.GetUnit(newHero.heroCode);

		// Hide the hero module if the player already owns the hero. Only the hero pack will be shown.
		purchaseHeroModule.SetActive(!Secure.PlayerProfile.Instance.HasHero(newHero.heroCode));

		DisplayHeroModule();
		DisplayPackModule();

		titleTxt.text = unitAsset.UnitName;
		heroTitleTxt.text = newHero.GetStandardShopItem().ItemName;
		heroPackTitleTxt.text = newHero.GetPackShopItem().ItemName;
	}

	void DisplayHeroModule()
	{
		// If the player already owns the hero then don't show anything in the hero module. The rewards will show in the pack module.
		if (!purchaseHeroModule.activeInHierarchy) return;

		LoadHeroImg();

		buyUSDBtnTxt.text = newHero.GetStandardShopItem().GetCostString();
		buyGemsBtnTxt.text = newHero.GetGemsShopItem().cost.ToString();

		ribbonTitleTxt.text = unitAsset.UnitName;
		rarityBorderImg.sprite = DataAsset.Instance.def.globalAssets.GetHeroRarityLargeBorderSprites((int)unitAsset.rarity);
	}

	void DisplayPackModule()
	{
		ShopItemDef metadataSetterItem = newHero.GetPackShopItem();
		// The hero id is set as metadata before PerformPrePurchaseMods builds the preview, so the
		// preview is built for this hero.
		TheHonestMerchant.SetMetaDataAlt(metadataSetterItem, newHero.id);

		LootSet lootSet = TheHonestMerchant.PerformPrePurchaseMods(metadataSetterItem);
		List<ILoot> soulStonesReward = lootSet.GetRewardsByType(LootType.StarterHero);
		LootStarterHero starterHeroReward = soulStonesReward.Find(loot => loot is LootStarterHero) as LootStarterHero;
		// We need the soul stones information so we have to get the already owned and normal instance of the hero
		Hero hero = Secure.PlayerProfile.Instance.GetHero(newHero.heroCode);
		// Adds the soul stones needed to reach the starter hero reward's soul level to the
		// previewed loot.
		lootSet.AddSoulStone(newHero.heroCode, DataAsset.Instance.def.formulas.soulStone.GetSoulStonesToGetToSoulLevel(starterHeroReward.soulLevel));
		lootSet.SortLootForNewHeroPack();
		rewardItemsPanel.DisplayRewards(lootSet);

		buyPackBtnTxt.text = newHero.GetPackShopItem().GetCostString();
	}

	void LoadHeroImg()
	{
		UnitSkin unitSkin = UnitSkin.Normal;
		Sprite heroStillImg = unitAsset.GetStillSprite(unitSkin);
		// With no still sprite, the image is hidden instead of keeping the previous hero's
		// texture.
		if (heroStillImg == null)
		{
			heroImg.gameObject.SetActive(false);
		}
		else
		{
			heroImg.gameObject.SetActive(true);
			heroImg.texture = heroStillImg.texture;
		}
	}

	// Purchase the hero with USD
	void USDClicked()
	{
		BuyHero(CurrencyType.USD);
	}
	// Purchase the hero with gems
	void GemsClicked()
	{
		BuyHero(CurrencyType.Metal);
	}

	void BuyHero(CurrencyType currencyType)
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK2);

		if (currencyType == CurrencyType.USD)
		{
			shopItemToPurchase = newHero.GetStandardShopItem();

			if (buyUSDBtn != null)
			{
				// Both hero buttons stay disabled until the store callback runs, which blocks a
				// second purchase while one is pending.
				buyUSDBtn.interactable = false;
			}
			if (buyGemsBtn != null)
			{
				buyGemsBtn.interactable = false;
			}

			TheHonestMerchant.SetMetaDataAlt(shopItemToPurchase, newHero.id);
			StoreHelper.storeController.TryPurchaseItem(shopItemToPurchase.uid, (result, msg) =>
			{
				if (result)
				{
					PurchaseHeroSuccess();
				}

				// The buttons are enabled again whether the purchase succeeded or failed.
				if (buyUSDBtn != null)
				{
					buyUSDBtn.interactable = true;
				}
				if (buyGemsBtn != null)
				{
					buyGemsBtn.interactable = true;
				}
			});

			return;
		}

		shopItemToPurchase = newHero.GetGemsShopItem();

		// Non-USD purchases finish only when the confirm dialog reports success.
		Menus.Instance.buyConfirmDialog.AddPurchaseSuccessEvent(PurchaseHeroSuccess);
		Menus.Instance.buyConfirmDialog.ShowPurchase(
		  Localization.Instance.GetFormatedText("ShopItemDlg.ConfirmBuy", "ItemName", shopItemToPurchase.ItemName),
		  (int)shopItemToPurchase.cost,
		  shopItemToPurchase.costCurrency,
		  false/*hideVideo*/,
		  AnalyticsManager.VideoRewardType.Interstitial);
	}

	void BuyHeroPackClicked()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK2);
		shopItemToPurchase = newHero.GetPackShopItem();

		// The pack is routed by its own cost currency, not by which button text was shown.
		if (shopItemToPurchase.costCurrency == CurrencyType.USD)
		{
			if (buyPackBtn != null)
			{
				buyPackBtn.interactable = false;
			}

			TheHonestMerchant.SetMetaDataAlt(shopItemToPurchase, newHero.id);
			StoreHelper.storeController.TryPurchaseItem(shopItemToPurchase.uid, (result, msg) =>
			{
				if (result)
				{
					PurchasePackSuccess();
				}

				if (buyPackBtn != null)
				{
					buyPackBtn.interactable = true;
				}
			});

			return;
		}

		Menus.Instance.buyConfirmDialog.AddPurchaseSuccessEvent(PurchasePackSuccess);
		Menus.Instance.buyConfirmDialog.ShowPurchase(
		  Localization.Instance.GetFormatedText("ShopItemDlg.ConfirmBuy", "ItemName", shopItemToPurchase.ItemName),
		  (int)shopItemToPurchase.cost,
		  shopItemToPurchase.costCurrency,
		  false/*hideVideo*/,
		  AnalyticsManager.VideoRewardType.Interstitial);
	}

	void PurchaseHeroSuccess()
	{
		// Hiding the hero module keeps the single hero from being offered again; the rest of the
		// success path is shared with the pack.
		purchaseHeroModule.SetActive(false);
		PurchasePackSuccess();
	}

	void PurchasePackSuccess()
	{
		// The definition's loot set is cloned, so ApplyPurchase works on a copy and the shop data
		// stays unchanged.
		var lootSet = shopItemToPurchase.lootSet.Clone();
		TheHonestMerchant.ApplyPurchase(shopItemToPurchase, lootSet);

		SoundManager.PlaySFX(AudioEffectType.UI_BUY);

		// Everything is done through the shopMenuDlg, so just close this confirm dialog
		BackClicked();

		// Show what was purchased
		Menus.Instance.rewardItemsDialog.Open(lootSet, Localization.Instance.GetText("ShopItemDlg.ItemsPurchased"));

		// Saves after the rewards dialog has been opened, so the purchase is stored.
		Secure.PlayerProfile.Instance.Save(true);
	}

	void InfoClicked()
	{
		if (BNewTutorialManager.Instance.processingTutorial)
		{
			//Don't allow info when tutorial is happening
			return;
		}

		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);
		// unitAsset is null until Init has run, so the character menu is not opened without a
		// hero.
		if (unitAsset == null)
		{
			return;
		}

		Menus.Instance.characterMenu.Open();
		Menus.Instance.characterMenu.SetHero(unitAsset.unitCode);
		Menus.Instance.characterMenu.DeactivateWhenInPartyView();

	}

	public override void BackClicked()
	{
		Hide();
	}
}
