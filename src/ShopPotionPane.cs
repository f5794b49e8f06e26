/*
 * One potion pack offer in the shop, showing its name, description, image and price on the buy
 * button that fits its currency. USD items go through the store's purchase call, while other
 * currencies go through the buy confirm dialog. Both paths end in PurchaseSuccess, which applies
 * the pack's loot set to the profile, shows the rewards and saves.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SmartLocalization;
using Stores;
using Renromex.Framework;
using Renromex.Framework.LiNK.SKU;
using Renromex.Framework.Utils;

public class ShopPotionPane : MonoBehaviour
{
	public Button buyGemsBtn;
	public Button buyCashBtn;
	public TextMeshProUGUI titleTxt;
	public TextMeshProUGUI descTxt;
	public TextMeshProUGUI buyGemsBtnTxt;
	public TextMeshProUGUI buyCashBtnTxt;
	public Image potionPackImg;
	
	private ShopItemDef shopItemDef;

	private void Awake() {
		buyGemsBtn.onClick.AddListener(BuyClicked);
		buyCashBtn.onClick.AddListener(BuyClicked);
	}

	public void Init(ShopItemDef shopItemDef) {
		this.shopItemDef = shopItemDef;
		
		titleTxt.text = shopItemDef.ItemName;
		descTxt.text = shopItemDef.GetPotionDescription();
		potionPackImg.sprite = shopItemDef.image;

		UpdateCost();
	}
	
	private void UpdateCost() {
		// USD shows the cash button with the formatted price, and Metal shows the gems button with
		// the numeric cost. Any other currency leaves both buttons visible.
		if (shopItemDef.costCurrency == CurrencyType.USD) {
			buyGemsBtn.gameObject.SetActive(false);
			buyCashBtnTxt.text = shopItemDef.GetCostString();
		}
		else if (shopItemDef.costCurrency == CurrencyType.Metal) {
			buyCashBtn.gameObject.SetActive(false);
			buyGemsBtnTxt.text = shopItemDef.cost.ToString();
		}
	}
	
	private void BuyClicked() {
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK2, 1f);		
		
		if (shopItemDef.costCurrency == CurrencyType.USD) {
			// The cash button is disabled while the store purchase runs, to block repeat taps, and
			// the callback re-enables it whether or not the purchase succeeded.
			if (buyCashBtn != null) {
				buyCashBtn.interactable = false;
			}
			
			StoreHelper.storeController.TryPurchaseItem(shopItemDef.uid, delegate(bool result, string msg) {
				if (result) {
					PurchaseSuccess();
				}
				
				if (buyCashBtn != null) {
					buyCashBtn.interactable = true;
				}
			});
		}
		else {
			// Success is handed to the confirm dialog as PurchaseSuccess. The cost is passed as an
			// int, so any fraction is dropped.
			Menus.Instance.buyConfirmDialog.AddPurchaseSuccessEvent(PurchaseSuccess);
			Menus.Instance.buyConfirmDialog.ShowPurchase(Localization.Instance.GetFormatedText("ShopItemDlg.ConfirmBuy", "ItemName", shopItemDef.ItemName), (int)shopItemDef.cost, shopItemDef.costCurrency, false, AnalyticsManager.VideoRewardType.Interstitial, 15, ShopTab.None);
		}
	}
	
	private void PurchaseSuccess() {
		if (shopItemDef.costCurrency == CurrencyType.USD) {
			bool doesDollarValueMeetFreeAdThreshold = shopItemDef.cost >= (float)NKDontDestroySingleton<SKUSettingsManager>.getSingleton().AdsSettings.noAdsPrice;
			bool hasSpentNoMoney = NKDontDestroySingleton<ThingToSaveSpendingAndMissions>.getSingleton().MoneySpentAmount < (float)NKDontDestroySingleton<SKUSettingsManager>.getSingleton().AdsSettings.noAdsPrice;
		}
		else {
			// Gem purchases are reported to analytics with the number of potions in the pack.
			Singleton<AnalyticsManager>.singleton.BuyPotionsWithGems(shopItemDef, shopItemDef.lootSet.GetPotionQty());
		}
		
		LootSet lootSet = shopItemDef.lootSet.Clone();
		TheHonestMerchant.ApplyPurchase(shopItemDef, lootSet);
		
		SoundManager.PlaySFX(AudioEffectType.UI_BUY, 1f);
		Menus.Instance.rewardItemsDialog.Open(lootSet, Localization.Instance.GetText("ShopItemDlg.ItemsPurchased"));
		
		Secure.PlayerProfile.Instance.Save(true);
	}
}
