/*
 * Confirms a real-money store purchase. ShowPurchase records the displayed item, the item actually
 * bought (the sale variant if one is given) and the callback. It also records a loot set converted
 * from the displayed item and scaled by any bonus multiplier. The buy button sends the bought
 * item's uid to the store controller. Only a successful result grants that loot, runs the callback
 * and saves the profile.
 */
using System;
using LiNK.SharedUtils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BuyConfirmIAPDialog : Menu
{
	public Button closeBtn;

	public Image itemImage;

	public TextMeshProUGUI msgTxt;

	public Button buyBtn;

	public TextMeshProUGUI buyBtnTxt;

	public GameObject saleOnObj;

	public TextMeshProUGUI salePriceTxt;

	public TextMeshProUGUI oldPriceTxt;

	public GameObject bonusRewardObj;

	public TextMeshProUGUI rewardMultiplierTxt;

	public TextMeshProUGUI lblTitle;

	private ShopItemDef shopItemDef;

	private ShopItemDef shopItemToPurchase;

	private LootSet lootSetToAward;

	private Action PurchaseSuccessCallBack;

	private void Awake()
	{
		lblTitle.text = Localization.Instance.GetText("BuyConfirmIAPDlg.Title");

		buyBtn.onClick.AddListener(BuyUSDClicked);
		closeBtn.onClick.AddListener(BackClicked);
	}

	public void ShowPurchase(ShopItemDef shopItemDef, Action purchaseSuccessCallback,
		ShopItemDef saleItemDef = null, float rewardMultiplier = 1f, UnitCode unitCode = UnitCode.None)
	{
		Show();

		this.shopItemDef = shopItemDef;
		shopItemToPurchase =  shopItemDef;

		PurchaseSuccessCallBack = purchaseSuccessCallback;

		itemImage.sprite = shopItemDef.image;

		// The award always comes from the displayed item's loot, even when a sale item is the one
		// bought.
		lootSetToAward = shopItemDef.lootSet.Convert(new LootSetConvertConfig());

		if(saleItemDef != null)
		{
			shopItemToPurchase = saleItemDef;
			
			saleOnObj.SetActive(true);
			buyBtnTxt.gameObject.SetActive(false);

			
			oldPriceTxt.text = shopItemDef.GetCostString();
			salePriceTxt.text = shopItemToPurchase.GetCostString();
		}
		else
		{
			buyBtnTxt.text = shopItemToPurchase.GetCostString();
			
			saleOnObj.SetActive(false);
		}

		// This is an exact comparison, so any multiplier other than 1 shows the bonus badge (2
		// shows "2") and scales the award. The description is then built from both the scaled and
		// the original loot.
		if(rewardMultiplier != 1f)
		{
			bonusRewardObj.SetActive(true);
			rewardMultiplierTxt.text = rewardMultiplier.ToString();
			TheHonestMerchant.ApplyMultiplication(lootSetToAward, rewardMultiplier);
		}
		else
		{
			bonusRewardObj.SetActive(false);
		}
		msgTxt.text = shopItemDef.GetDescriptionSpecial(lootSetToAward, shopItemDef.lootSet, rewardMultiplier != 1f, unitCode);
	}

	private void BuyUSDClicked()
	{ 
		// Only USD-priced items go through the store; for other currencies the click does nothing.
		if(shopItemDef.costCurrency == CurrencyType.USD)
		{
			SetInteractable(false);
			StoreHelper.storeController.TryPurchaseItem(shopItemToPurchase.uid,
				delegate (bool result, string msg) 
				{
					if(result)
					{
						PurchaseSuccess();
					}
					// Interaction returns whatever the result, so a failed purchase leaves the
					// dialog usable.
					SetInteractable(true);
				});
		}
	}

	protected void PurchaseSuccess()
	{

		// The loot is granted before the reward screen and the callback, and the profile is saved
		// last.
		TheHonestMerchant.ApplyPurchase(shopItemToPurchase, lootSetToAward);
		
		SoundManager.PlaySFX(AudioEffectType.UI_BUY);
		Hide();

		if(lootSetToAward.HasLoot())
		{
			Menus.Instance.rewardItemsDialog.Open(lootSetToAward, Localization.Instance.GetText("ShopItemDlg.ItemsPurchased"));
		}
		
		if(PurchaseSuccessCallBack != null)
		{
			PurchaseSuccessCallBack();
		}

		Secure.PlayerProfile.Instance.Save(true);
	}

	public override void BackClicked()
	{
		PurchaseSuccessCallBack = null;
		Hide();
	}

}
