/*
 * Displays one shop item and runs its purchase. SetItem must run first: it stores the item, takes
 * a clone of its loot set as the reward to grant, and shows either the real-money button with a
 * store price or the currency button with a cost and currency icon. It also shows the reward
 * contents and a border chosen by tab and uid. PurchaseClicked sends USD items through the store
 * controller and other items through the buy-confirm dialog. Both paths end in PurchaseSuccess,
 * which applies the purchase, shows the rewards and saves the profile.
 */
using Renromex.Framework;
using Renromex.Framework.LiNK.SKU;
using Renromex.Framework.Utils;
using Secure;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopBasicPane : MonoBehaviour
{
	public Image borderImg;

	public TextMeshProUGUI titleTxt;

	public Image itemImg;

	public Button purchaseBtn;

	public TextMeshProUGUI costTxt;

	public Image currencyImg;

	public Button purchaseDollarsBtn;

	public TextMeshProUGUI USDTxt;

	public GameObject removeAdsBanner;

	public TextMeshProUGUI lblRemoveAds;

	public BRewardItemsPanel rewardItemsPanel;

	public GameObject glowImg;

	public GameObject raysImg;

	/// <summary>
	/// shopItemDef drives display and branching, while shopItemToPurchase supplies the cost and uid
	/// sent to the store and to ApplyPurchase; SetItem sets both to the same item, and being
	/// protected, subclasses can set them apart.
	/// </summary>
	protected ShopItemDef shopItemDef;

	protected ShopItemDef shopItemToPurchase;

	protected LootSet lootSetToAward;

	private void Awake()
	{
		// Both buttons share PurchaseClicked, which branches on the item's currency rather than on
		// which button was pressed.
		if (purchaseBtn != null)
		{
			purchaseBtn.onClick.AddListener(PurchaseClicked);
		}
		if (purchaseDollarsBtn != null)
		{
			purchaseDollarsBtn.onClick.AddListener(PurchaseClicked);
		}
		if (lblRemoveAds != null)
		{
			lblRemoveAds.text = Localization.Instance.GetText("ShopItemDlg.StarterItem.RemoveAds");
		}
	}

	public virtual void SetItem(ShopItemDef shopItemDef)
	{
		this.shopItemDef = shopItemDef;
		shopItemToPurchase = shopItemDef;
		// PurchaseSuccess grants and shows this clone, while the reward panel below displays the
		// definition's own loot set.
		lootSetToAward = shopItemDef.lootSet.Clone();
		titleTxt.text = shopItemDef.ItemName;
		if (itemImg != null)
		{
			itemImg.sprite = shopItemDef.image;
			// An item without an image hides the image object instead of showing an empty sprite.
			if (itemImg.sprite == null)
			{
				itemImg.gameObject.SetActive(value: false);
			}
		}
		// The banner starts hidden and only the USD branch can turn it on.
		removeAdsBanner.SetActive(value: false);
		if (shopItemDef.costCurrency == CurrencyType.USD)
		{
			USDTxt.text = shopItemDef.GetCostString();
			if (purchaseBtn != null)
			{
				purchaseBtn.gameObject.SetActive(value: false);
			}
			if (purchaseDollarsBtn != null)
			{
				purchaseDollarsBtn.gameObject.SetActive(value: true);
			}
			// The banner shows when the price reaches the no-ads price, total spending is still
			// below it, and both onKong and onNK are false. Example with a no-ads price of 5: a
			// 9.99 item with 0 spent shows it; with 20 spent, or for a 2.99 item, it stays hidden.
			bool costReachesNoAdsPrice = shopItemToPurchase.cost >= (float)NKDontDestroySingleton<SKUSettingsManager>.getSingleton().AdsSettings.noAdsPrice;
			bool spentBelowNoAdsPrice = NKDontDestroySingleton<ThingToSaveSpendingAndMissions>.getSingleton().MoneySpentAmount < (float)NKDontDestroySingleton<SKUSettingsManager>.getSingleton().AdsSettings.noAdsPrice;
			removeAdsBanner.SetActive(costReachesNoAdsPrice && spentBelowNoAdsPrice && !TKProfileService.onKong && !TKProfileService.onNK);
		}
		else
		{
			costTxt.text = shopItemDef.cost.ToString("N0");
			// The sprite array is indexed by the integer value of CurrencyType, so its order must
			// follow the enum.
			currencyImg.sprite = DataAsset.Instance.def.globalAssets.currencySprites[(int)shopItemDef.costCurrency];
			if (purchaseBtn != null)
			{
				purchaseBtn.gameObject.SetActive(value: true);
			}
			if (purchaseDollarsBtn != null)
			{
				purchaseDollarsBtn.gameObject.SetActive(value: false);
			}
		}
		if (rewardItemsPanel != null)
		{
			rewardItemsPanel.DisplayRewards(shopItemDef.lootSet);
			// The rewards appear at once, without their animation.
			rewardItemsPanel.SkipAnimation();
		}
		switch (shopItemDef.shopTab)
		{
		case ShopTab.Chests:
			SwitchBorderChests();
			break;
		case ShopTab.TrainingPack:
			SwitchBorderTrainingPacks();
			break;
		case ShopTab.SpecialPack:
			SwitchBorderCraftingPack();
			// A special pack with more than one loot entry moves the reward panel to y 20 and sets
			// the grid's constraint count to 3.
			if (shopItemDef.lootSet.loot.Count > 1)
			{
				rewardItemsPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(x: rewardItemsPanel.GetComponent<RectTransform>().anchoredPosition.x, y: 20f);
				rewardItemsPanel.GetComponent<GridLayoutGroup>().constraintCount = 3;
			}
			break;
		}
	}

	protected virtual void PurchaseClicked()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK2);
		// USD items lock the shop item menu and the dollar button until the store callback runs.
		// The callback unlocks both whether or not the purchase succeeded, and only a true result
		// grants the items.
		if (shopItemDef.costCurrency == CurrencyType.USD)
		{
			Menus.Instance.shopItemMenu.SetInteractable(yes: false);
			if (purchaseDollarsBtn != null)
			{
				purchaseDollarsBtn.interactable = false;
			}
			StoreHelper.storeController.TryPurchaseItem(shopItemToPurchase.uid, delegate(bool result, string msg)
			{
				if (result)
				{
					PurchaseSuccess();
				}
                Menus.Instance.shopItemMenu.SetInteractable(yes: true);
                if (purchaseDollarsBtn != null)
                {
                    purchaseDollarsBtn.interactable = true;
                }
            });
		}
		else
		{
			// The confirm dialog gets PurchaseSuccess as its success handler and the cost cast to
			// int.
			Menus.Instance.buyConfirmDialog.AddPurchaseSuccessEvent(PurchaseSuccess);
			Menus.Instance.buyConfirmDialog.ShowPurchase(Localization.Instance.GetFormatedText("ShopItemDlg.ConfirmBuy", "ItemName", shopItemDef.ItemName), (int)shopItemToPurchase.cost, shopItemDef.costCurrency);
		}
	}

	protected virtual void PurchaseSuccess()
	{
		TheHonestMerchant.ApplyPurchase(shopItemToPurchase, lootSetToAward);
		if (shopItemDef.costCurrency == CurrencyType.USD)
		{
			// Same banner rule as in SetItem, evaluated after ApplyPurchase so it uses the
			// spending total at that point.
			bool costReachesNoAdsPrice = shopItemToPurchase.cost >= (float)NKDontDestroySingleton<SKUSettingsManager>.getSingleton().AdsSettings.noAdsPrice;
			bool spentBelowNoAdsPrice = NKDontDestroySingleton<ThingToSaveSpendingAndMissions>.getSingleton().MoneySpentAmount < (float)NKDontDestroySingleton<SKUSettingsManager>.getSingleton().AdsSettings.noAdsPrice;
			removeAdsBanner.SetActive(costReachesNoAdsPrice && spentBelowNoAdsPrice && !TKProfileService.onKong && !TKProfileService.onNK);
		}
		SoundManager.PlaySFX(AudioEffectType.UI_BUY);
		TreasureChestType treasureChestType = TreasureChestType.None;
		// Uids 55, 56 and 57 open the chest dialog with the matching chest type; any other item
		// lists its rewards in the reward items dialog.
		if (shopItemDef.uid == 55)
		{
			treasureChestType = TreasureChestType.BasicKeeperChest;
		}
		if (shopItemDef.uid == 56)
		{
			treasureChestType = TreasureChestType.GreaterKeeperChest;
		}
		if (shopItemDef.uid == 57)
		{
			treasureChestType = TreasureChestType.AwesomeKeeperChest;
		}
		if (treasureChestType != 0)
		{
			Menus.Instance.chestOpenDialog.Open(treasureChestType, shopItemDef.ItemName, lootSetToAward);
		}
		else
		{
			Menus.Instance.rewardItemsDialog.Open(lootSetToAward, Localization.Instance.GetText("ShopItemDlg.ItemsPurchased"));
		}
		// The profile is saved only after the loot has been applied and the reward dialog opened.
		PlayerProfile.Instance.Save(true);
	}

	private void SwitchBorderChests()
	{
		// Each recognised uid picks a border sprite index, and the higher ones also turn on the
		// glow, then the rays, scaled to 1.2; other uids leave the border, glow and rays as they
		// were.
		switch (shopItemDef.uid)
		{
		case 55:
			borderImg.sprite = DataAsset.Instance.def.globalAssets.GetHeroRarityLargeBorderSprites(0);
			break;
		case 56:
			borderImg.sprite = DataAsset.Instance.def.globalAssets.GetHeroRarityLargeBorderSprites(2);
			glowImg.SetActive(value: true);
			glowImg.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.75f);
			glowImg.transform.localScale = new Vector3(1.2f, 1.2f);
			break;
		case 57:
			borderImg.sprite = DataAsset.Instance.def.globalAssets.GetHeroRarityLargeBorderSprites(4);
			glowImg.SetActive(value: true);
			raysImg.SetActive(value: true);
			glowImg.transform.localScale = new Vector3(1.2f, 1.2f);
			raysImg.transform.localScale = new Vector3(1.2f, 1.2f);
			break;
		}
	}

	private void SwitchBorderTrainingPacks()
	{
		// Same scheme as the chests for uids 68 to 70; uid 106 takes the index 2 border with both
		// glow and rays.
		switch (shopItemDef.uid)
		{
		case 68:
			borderImg.sprite = DataAsset.Instance.def.globalAssets.GetHeroRarityLargeBorderSprites(0);
			break;
		case 69:
			borderImg.sprite = DataAsset.Instance.def.globalAssets.GetHeroRarityLargeBorderSprites(2);
			glowImg.SetActive(value: true);
			glowImg.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.75f);
			glowImg.transform.localScale = new Vector3(1.2f, 1.2f);
			break;
		case 70:
			borderImg.sprite = DataAsset.Instance.def.globalAssets.GetHeroRarityLargeBorderSprites(4);
			glowImg.SetActive(value: true);
			raysImg.SetActive(value: true);
			glowImg.transform.localScale = new Vector3(1.2f, 1.2f);
			raysImg.transform.localScale = new Vector3(1.2f, 1.2f);
			break;
		case 106:
			borderImg.sprite = DataAsset.Instance.def.globalAssets.GetHeroRarityLargeBorderSprites(2);
			glowImg.SetActive(value: true);
			raysImg.SetActive(value: true);
			glowImg.transform.localScale = new Vector3(1.2f, 1.2f);
			raysImg.transform.localScale = new Vector3(1.2f, 1.2f);
			break;
		}
	}

	private void SwitchBorderCraftingPack()
	{
		// Unlike the other two border methods, this one first sets index 0 so unmatched uids still
		// get a border; uids 66 and 67 then override it.
		borderImg.sprite = DataAsset.Instance.def.globalAssets.GetHeroRarityLargeBorderSprites(0);
		switch (shopItemDef.uid)
		{
		case 66:
			borderImg.sprite = DataAsset.Instance.def.globalAssets.GetHeroRarityLargeBorderSprites(2);
			glowImg.SetActive(value: true);
			glowImg.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.75f);
			glowImg.transform.localScale = new Vector3(1.2f, 1.2f);
			break;
		case 67:
			borderImg.sprite = DataAsset.Instance.def.globalAssets.GetHeroRarityLargeBorderSprites(4);
			glowImg.SetActive(value: true);
			raysImg.SetActive(value: true);
			glowImg.transform.localScale = new Vector3(1.2f, 1.2f);
			raysImg.transform.localScale = new Vector3(1.2f, 1.2f);
			break;
		}
	}
}
