/*
 * Sets up a gold or gem currency pack. The item's shop tab chooses the sprites and the loot type
 * to count. The pane then shows a normal or sale USD price, or a plain number for other
 * currencies, and either the reward amount or the original and boosted amounts when a bonus
 * applies. It works on the inherited shopItemToPurchase and lootSetToAward: IsItemOnSale may swap
 * in a sale item through its ref argument, and ApplyMultiplication is applied to the reward set.
 * shopItemDef keeps the original values for the old price and old reward.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ShopGemGoldPane : ShopBasicPane
{
    public TextMeshProUGUI rewardTxt;
    public Image rewardImg;
    public GameObject saleObj;
    public TextMeshProUGUI oldPriceTxt;
    public TextMeshProUGUI salePriceTxt;

    public GameObject bonusRewardObj;
    public TextMeshProUGUI oldRewardTxt;
    public TextMeshProUGUI saleRewardTxt;
    public Image saleRewardImg;
    public TextMeshProUGUI rewardMultiplierTxt;

    /// <summary>
    /// Loot type that GetLootAmount looks for. It is only assigned for the Gold and Gems tabs, so
    /// other tabs keep whatever value it already had.
    /// </summary>
    LootType lootTypeWeCareAbout;

    public override void SetItem(ShopItemDef shopItemDef)
    {
        base.SetItem(shopItemDef);

        //Set up art, hardcoded
        if (shopItemDef.shopTab == ShopTab.Gold)
        {
            lootTypeWeCareAbout = LootType.Gold;

            rewardImg.sprite = DataAsset.Instance.def.globalAssets.currencySprites[0];
            saleRewardImg.sprite = rewardImg.sprite;
            borderImg.sprite = DataAsset.Instance.def.globalAssets.GetHeroRarityLargeBorderSprites(4);
        }
        else if (shopItemDef.shopTab == ShopTab.Gems)
        {
            lootTypeWeCareAbout = LootType.Platinum;

            rewardImg.sprite = DataAsset.Instance.def.globalAssets.currencySprites[1];
            saleRewardImg.sprite = rewardImg.sprite;
            borderImg.sprite = DataAsset.Instance.def.globalAssets.GetHeroRarityLargeBorderSprites(2);
        }

        // Sale and bonus parts start hidden, so each call shows only what applies.
        saleObj.SetActive(false);
        bonusRewardObj.SetActive(false);

        //set the cost based on if it's on sale
        if (shopItemDef.costCurrency == CurrencyType.USD)
        {
            //Sale!
            if (TheHonestMerchant.IsItemOnSale(shopItemDef, ref shopItemToPurchase))
            {
                saleObj.SetActive(true);
                USDTxt.gameObject.SetActive(false);

                // The old price comes from the untouched shopItemDef and the sale price from the
                // swapped-in shopItemToPurchase.
                oldPriceTxt.text = shopItemDef.GetCostString();
                salePriceTxt.text = shopItemToPurchase.GetCostString();
            }
            else
            {
                USDTxt.gameObject.SetActive(true);
                USDTxt.text = shopItemToPurchase.GetCostString();
            }

            // The remove-ads banner appears only if this purchase costs at least noAdsPrice, total
            // money spent is still below noAdsPrice, and both TKProfileService flags are false.
            // Example: noAdsPrice 5, item cost 9.99, spent 0 shows the banner; with 6 already
            // spent it stays hidden.
            bool noAdsItemWillBePurchased = shopItemToPurchase.cost >= Renromex.Framework.Utils.NKDontDestroySingleton<Renromex.Framework.LiNK.SKU.SKUSettingsManager>.getSingleton().AdsSettings.noAdsPrice;
            bool playerHasntSpentEnoughToRemoveAds = (Renromex.Framework.Utils.NKDontDestroySingleton<Renromex.Framework.ThingToSaveSpendingAndMissions>.getSingleton().MoneySpentAmount < Renromex.Framework.Utils.NKDontDestroySingleton<Renromex.Framework.LiNK.SKU.SKUSettingsManager>.getSingleton().AdsSettings.noAdsPrice);
            removeAdsBanner.SetActive(noAdsItemWillBePurchased && playerHasntSpentEnoughToRemoveAds && !TKProfileService.onKong && !TKProfileService.onNK);
        }
        else
        {
            // N0 adds group separators and no decimals, e.g. 1500 becomes "1,500" in an en-US
            // culture.
            costTxt.text = shopItemToPurchase.cost.ToString("N0");
        }

        //Check if there's a bonus deal
        float multiplier = 1.0f;
        if (TheHonestMerchant.IsItemMultiplied(shopItemDef, ref multiplier))
        {
            //Bonus!
            rewardTxt.gameObject.SetActive(false);
            bonusRewardObj.SetActive(true);
            // Shown as the raw float, e.g. 1.5f displays as "1.5".
            rewardMultiplierTxt.text = multiplier.ToString();
            TheHonestMerchant.ApplyMultiplication(lootSetToAward, multiplier);

            // The old amount is read from the definition's own lootSet and the new one from
            // lootSetToAward after the multiplication.
            oldRewardTxt.text = GetLootAmount(shopItemDef.lootSet).ToString("N0");
            saleRewardTxt.text = GetLootAmount(lootSetToAward).ToString("N0");
        }
        else
        {
            rewardTxt.gameObject.SetActive(true);
            rewardTxt.text = GetLootAmount(lootSetToAward).ToString("N0"); 
        }
    }

    /// <summary>
    /// Returns the quantity of the first loot entry of lootTypeWeCareAbout, or 0 when the set has
    /// none; any later entries of the same type are not counted.
    /// </summary>
    int GetLootAmount(LootSet lootSet)
    {
        ILoot loot = lootSet.loot.Find(x => x.GetLootType() == lootTypeWeCareAbout);

        if (loot == null) 
            return 0;

        return loot.GetQuantity();
    }
}
