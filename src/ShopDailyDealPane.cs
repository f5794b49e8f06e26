/*
 * Shows one daily-deal shop item in one of three looks: a "new" ribbon, the normal purchasable
 * pane, or a sold-out pane with a live countdown to the daily reset. SetItem stores the DailyDeal
 * before calling the base SetItem and UpdateVis, so UpdateVis can read the deal's seen and bought
 * flags. A successful purchase marks the deal bought, reports it to analytics and reruns UpdateVis
 * to switch to the sold-out look. The countdown runs through InvokeRepeating and stops in
 * OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Secure;

public class ShopDailyDealPane : ShopBasicPane
{ 
    public TextMeshProUGUI dailyDealTxt;
    public GameObject newRibbonObj;
    public TextMeshProUGUI newRibbonTxt;
    public GameObject soldOutObj;
    public TextMeshProUGUI soldOutLabelTxt;
    public TextMeshProUGUI soldOutTimeTxt;

    DailyDeal dailyDeal;
    /// <summary>
    /// Records whether the UpdateTimer repeat is scheduled, so later UpdateVis calls don't schedule
    /// it a second time; OnDisable clears it together with the invoke.
    /// </summary>
    bool eventAdded = false;

    public void SetItem(ShopItemDef shopItemDef, DailyDeal dailyDeal)
    {
        this.dailyDeal = dailyDeal;

        base.SetItem(shopItemDef);
        UpdateVis();
    }

    private void UpdateVis()
    {
        dailyDealTxt.text = Localization.Instance.GetText("ShopDailyDeal.DailyDeal");

        // Both overlays are hidden first, so each call shows at most one of them.
        newRibbonObj.gameObject.SetActive(false);
        soldOutObj.gameObject.SetActive(false);

        // The branches exclude each other: an unseen deal is marked seen and shows the ribbon, so
        // the sold-out look can only appear on a later UpdateVis call.
        if (!dailyDeal.seen)
        {
            dailyDeal.SetSeen();
            newRibbonObj.gameObject.SetActive(true);
            newRibbonTxt.text = Localization.Instance.GetText("ShopDailyDeal.NewDeal");
        }
        else if (dailyDeal.bought)
        {
            soldOutObj.gameObject.SetActive(true);
            soldOutLabelTxt.text = Localization.Instance.GetText("ShopDailyDeal.NewDealIn");
            soldOutTimeTxt.text = TimeUtils.TimeRemainingToTKFormat(TimeUtils.GetTimeRemainning(PlayerProfile.Instance.shopData.dailyDealsResetTime));

            if (!eventAdded)
            {
                // Refreshes the countdown text once per second, starting one second from now.
                this.InvokeRepeating("UpdateTimer", 1f, 1f);
                eventAdded = true;
            }

            // Sold-out look: every StateColor child is switched on, and the purchase button and
            // reward panel are hidden.
            this.SetDisabledColors(true);
            purchaseBtn.gameObject.SetActive(false);
            rewardItemsPanel.gameObject.SetActive(false);
        }
    }

    private void OnDisable()
    {
        CancelInvoke("UpdateTimer");
        eventAdded = false;
    }

    void UpdateTimer()
    {
        soldOutTimeTxt.text = TimeUtils.TimeRemainingToTKFormat(TimeUtils.GetTimeRemainning(PlayerProfile.Instance.shopData.dailyDealsResetTime));
    }

    protected override void PurchaseSuccess()
    {
        // Set before base.PurchaseSuccess and UpdateVis so the refresh already sees the deal as
        // bought.
        dailyDeal.bought = true;
        base.PurchaseSuccess();

        Singleton<AnalyticsManager>.singleton.BoughtDailyDeal(
            shopItemDef.uid,
            shopItemDef.locCode,
            (int)shopItemDef.cost,
            (int)PlayerProfile.Instance.metal
        );

        UpdateVis();
    }

    private void SetDisabledColors(bool yes)
    {
        // Passing true also collects StateColor components on inactive children.
        StateColor[] stateColors = this.GetComponentsInChildren<StateColor>(true);

        for (int i = 0; i < stateColors.Length; i++)
        {
            stateColors[i].SetOn(yes);
        }
    }
}
