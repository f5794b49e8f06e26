/*
 * Shows the daily-gems item. Before purchase it shows the dollar purchase button and the starting
 * day count (daysInit). After purchase it shows a collected marker and the days left
 * (daysRemaining). A purchase click is refused with a dialog until the Quests feature is unlocked.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Secure;

public class ShopDailyGemsPane : ShopBasicPane 
{
    public GameObject collectObj;

    public TextMeshProUGUI daysLeftTxt;
    public TextMeshProUGUI collectObjTxt;
    public TextMeshProUGUI totalTxt;

    void Init()
    {
        totalTxt.text = Localization.Instance.GetText("ShopItemDlg.DailyGems.Total");
        collectObjTxt.text = Localization.Instance.GetText("ShopItemDlg.DailyGems.Purchased");
    }

    public override void SetItem(ShopItemDef shopItemDef)
    {
        // The fixed labels are localized again on every SetItem call.
        Init();

        base.SetItem(shopItemDef);

        if (!PlayerProfile.Instance.shopData.purchasedDailyGems)
        {
            daysLeftTxt.text = Localization.Instance.GetFormatedText("ShopItemDlg.DailyGems.ForDays", "Days", PlayerProfile.Instance.shopData.daysInit.ToString());
        }
        else
        {
            daysLeftTxt.text = Localization.Instance.GetFormatedText("ShopItemDlg.DailyGems.ForDays", "Days", PlayerProfile.Instance.shopData.daysRemaining.ToString());
        }

        // The purchase button and the collected marker are always opposite states of the same
        // purchasedDailyGems flag.
        purchaseDollarsBtn.gameObject.SetActive(!PlayerProfile.Instance.shopData.purchasedDailyGems);
        collectObj.SetActive(PlayerProfile.Instance.shopData.purchasedDailyGems);
    }

    protected override void PurchaseClicked()
    {
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK1, 1f);

        // Returning before base.PurchaseClicked means no purchase is started while Quests is
        // locked.
        if (!PlayerProfile.Instance.GetFeatureUnlock(FeatureUnlockType.Quests).unlocked)
        {
            Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("ShopItemDlg.DailyGems.UnlockMailbox"));
            return;
        }

        base.PurchaseClicked();
    }

    protected override void PurchaseSuccess()
    {
        base.PurchaseSuccess();
        // Applies the purchased state directly instead of reading purchasedDailyGems from the
        // profile again.
        purchaseDollarsBtn.gameObject.SetActive(false);
        collectObj.SetActive(true);
    }
}
