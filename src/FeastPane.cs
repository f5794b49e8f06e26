/*
 * Controls one feast card. Init binds it to a feast type and the kitchen's matching Feast, and
 * UpdateVis shows it as locked, available, or eaten with a countdown. Buying a feast spends
 * kitchen food, or first offers to buy the missing food through the shared confirm dialog. Eating
 * builds the feast's loot set, sets its keeper XP to the food cost and opens the reward dialog.
 * The ready-now button lets the player pay or watch a video to shorten the wait. While enabled,
 * the pane listens for the feast's availability event and picks its border sprite by feast type.
 */
using System;
using UnityEngine;
using System.Text;
using TMPro;
using UnityEngine.UI;
using Renromex.Framework.Utils;
using Renromex.Framework.LiNK.SKU;

public class FeastPane : MonoBehaviour
{
    public TextMeshProUGUI titleTxt;
    public GameObject greyScaleThese;
    public Image foodImg;
    public Sprite foodNotEatenSpr;
    public Sprite foodEatenSpr;
    public Material greyscaleMat;
    public Material normalMat;
    public Color greyscaleColor;
    public Color normalColor;
    public Button purchaseBtn;
    public TextMeshProUGUI purchaseCostTxt;
    public GameObject feastReadyObj;
    public TextMeshProUGUI feastReadyTimeTxt;
    public Button readyNowBtn;
    public GameObject lockedObj;
    public TextMeshProUGUI lockedDescTxt;
    public Animator animator;

    public Image greyScaleMeBG;
    public TextMeshProUGUI feastNowTxt;

    private FeastType type;
    private Feast feast;

	/// <summary>
	/// ReadyNowPurchaseSuccess sets this, and the next OnEnable clears it after redrawing the pane.
	/// </summary>
	private bool feastReadyAfterGemPurchase = false;
    /// <summary>
    /// The amount taken off the feast wait per watched video, read from the ads settings'
    /// reduceMinsPerVideo and cast to int.
    /// </summary>
    private int time;


    // Initialisation.
    void Awake()
    {
        feastNowTxt.text = Localization.Instance.GetText("FeastHallDlg.FeastNow");

        purchaseBtn.onClick.AddListener(PurchaseClicked);
        readyNowBtn.onClick.AddListener(ReadyNowClicked);

        time = (int)NKDontDestroySingleton<SKUSettingsManager>.getSingleton().AdsSettings.reduceMinsPerVideo;
    }

    public void Init(FeastType type)
    {
        this.type = type;
        // OnEnable and OnDisable touch the event only when feast is set, so Init must run before
        // enabling for the pane to receive availability events.
        feast = Secure.PlayerProfile.Instance.kitchen.GetFeast(type);
    }

    public void TidyUp()
    {
        greyScaleMeBG.sprite = null;
        
    }
    void OnEnable()
    {
        if (feast != null)
        {
            // Paired with the unsubscribe in OnDisable, so a hidden pane leaves no handler on the
            // feast.
            feast.FeastAvailableEvent += FeastAvailableNow;

            // Check if feast is ready after coming back from purchase menu
            if(feastReadyAfterGemPurchase)
            {
                UpdateVis();
                feastReadyAfterGemPurchase = false;
            }
        }

        // Grand feasts get the yellow border, large feasts purple, and every other type blue.
        if (type == FeastType.GrandFeast)
            greyScaleMeBG.sprite = DataAsset.Instance.def.globalAssets.GetShopBorder(ShopBorderType.Yellow);
        else if (type == FeastType.LargeFeast)
            greyScaleMeBG.sprite = DataAsset.Instance.def.globalAssets.GetShopBorder(ShopBorderType.Purple);
        else
            greyScaleMeBG.sprite = DataAsset.Instance.def.globalAssets.GetShopBorder(ShopBorderType.Blue);
    }

    void OnDisable()
    {
        if (feast != null)
        {
            feast.FeastAvailableEvent -= FeastAvailableNow;
        }
    }

    public void UpdateVis()
    {
        // Starts from the available look; the branches below override it for the locked and eaten
        // states.
        foodImg.sprite = foodNotEatenSpr;
        feastReadyObj.SetActive(false);
        purchaseBtn.gameObject.SetActive(true);

        int cost = feast.GetFeastCost();
        purchaseCostTxt.text = cost.ToString();

        if (!feast.IsUnlocked())
        {
            ApplyGreyscale(greyScaleThese);

            lockedObj.SetActive(true);
            lockedDescTxt.text = Localization.Instance.GetFormatedText("FeastHallDlg.UnlockAt", "Level", feast.GetUnlockLevel().ToString());
        }
        else
        {
            lockedObj.SetActive(false);

            // Unlocked but not available means eaten: the card is greyed, shows the eaten sprite
            // and the countdown, and hides its purchase button.
            if (feast.isAvailable)
            {
                ApplyNormal(greyScaleThese);
            }
            else
            {
                ApplyGreyscale(greyScaleThese);

                foodImg.sprite = foodEatenSpr;
                feastReadyObj.SetActive(true);
                purchaseBtn.gameObject.SetActive(false);
            }
        }

        UpdateTimer();
    }
    

    private void PurchaseClicked()
    {
        // Clicks on locked or already-eaten feasts are ignored.
        if (!feast.IsUnlocked() || !feast.isAvailable)
            return;

        int cost = feast.GetFeastCost();

        // When food is short, the player is offered the missing amount, priced by GetFoodCost in
        // Metal, and the feast is not eaten on this path.
        if (Secure.PlayerProfile.Instance.kitchen.food < cost)
        {
            int missingFood = Secure.PlayerProfile.Instance.kitchen.GetMissingFood();
            int subscriptionTypedCostForFood = DataAsset.Instance.def.formulas.GetFoodCost(missingFood);

            Menus.Instance.buyConfirmDialog.AddPurchaseSuccessEvent(PurchaseBuyFoodSuccess);
            Menus.Instance.buyConfirmDialog.ShowPurchase(Localization.Instance.GetFormatedText("FeastHallDlg.MoreFoodRequired", "Food", missingFood.ToString()),
                subscriptionTypedCostForFood, CurrencyType.Metal, false, AnalyticsManager.VideoRewardType.Interstitial, 15, ShopTab.None);

            return;
        }

        EatDaFeast();
    }

    private void PurchaseBuyFoodSuccess()
    {
        // Only the shortfall is added, recomputed when the purchase succeeds; eating needs another
        // purchase click.
        Secure.PlayerProfile.Instance.kitchen.AddFood(Secure.PlayerProfile.Instance.kitchen.GetMissingFood(), true);
    }


    private void EatDaFeast()
    {
        int cost = feast.GetFeastCost();

        // Food is taken and the feast marked eaten before UpdateVis, so the redraw shows the eaten
        // state.
        Secure.PlayerProfile.Instance.kitchen.SubtractFood(cost);

        feast.EatFeast();

        SoundManager.PlaySFX(AudioEffectType.UI_CHEST);

        UpdateVis();

        FeastDef feastDef = DataAsset.Instance.def.formulas.GetFeastData(type);

        LootSet lootSet = feastDef.lootSet.Convert(LootSetConvertConfig.CreateDefault());

        // The first KeeperXP entry is set to the food spent, so a feast costing 300 food grants
        // 300 keeper XP.
        var keeperList = lootSet.GetRewardsByType(LootType.KeeperXP);
        if (keeperList.Count > 0)
        {
            LootKeeperXP keeperXp = (LootKeeperXP)keeperList[0];
            keeperXp.keeperXP = cost;
        }
        // This applies only to small feasts past the feast-hall unlock lord level. When
        // Random.value is at most 0.5, roughly half the time, the first LootHeroPortal entry is
        // removed.
        if (feast.type == FeastType.SmallFeast &&
            Secure.PlayerProfile.Instance.lordLevel > DataAsset.Instance.def.formulas.GetFeatureUnlockLordLevel(FeatureUnlockType.FeastHall))
        {
            // On Lv0 all small feast gives at least one hero portal
            bool removeHeroPortal = UnityEngine.Random.value > 0.50f;
            if (!removeHeroPortal)
            {
                // lets remove the hero portal loot system duplicates suck !!!!
                foreach (ILoot loot in lootSet.loot)
                {
                    if (loot is LootHeroPortal)
                    {
                        // The break leaves the foreach right after the removal, before the
                        // enumerator steps over the changed list.
                        lootSet.loot.Remove(loot);
                        break;
                    }
                }
            }
        }

        Menus.Instance.rewardItemsDialog.Open(lootSet, FeastTypeParser.GetString(type));

        Secure.PlayerProfile.Instance.Save(true);
    }

    private void ApplyGreyscale(GameObject obj)
    {
        // Applies the material to the root and every child Image, then tints the title and cost
        // text.
        obj.GetComponent<Image>().material = greyscaleMat;

        Image[] images = obj.GetComponentsInChildren<Image>();
        foreach (Image image in images)
        {
            image.material = greyscaleMat;
        }

        titleTxt.color = greyscaleColor;
        purchaseCostTxt.color = greyscaleColor;
    }

    private void ApplyNormal(GameObject obj)
    {
        obj.GetComponent<Image>().material = normalMat;

        Image[] images = obj.GetComponentsInChildren<Image>();
        foreach (Image image in images)
        {
            image.material = normalMat;
        }
        titleTxt.color = normalColor;
        purchaseCostTxt.color = normalColor;
    }

    public void UpdateTimer()
    {
        // The countdown text is updated only while the feast is eaten.
        if (!feast.isAvailable)
        {
            TimeSpan ts = feast.GetTimeUntilFeastReset();
            // Prints Hours, Minutes and Seconds as two-digit fields, so 1 h 5 min 9 s reads
            // 01:05:09.
            feastReadyTimeTxt.text = string.Format("{0:00}:{1:00}:{2:00}", ts.Hours, ts.Minutes, ts.Seconds);
        }
    }
    public void PlayUnlockAnim()
    {
        animator.SetTrigger("Unlock");
    }

    public void Refresh()
    {
        UpdateVis();
    }

    private void FeastAvailableNow()
    {
        UpdateVis();
    }
    private void ReadyNowClicked()
    {
        // The cost is read at click time. The dialog offers paying in Metal or a video that takes
        // time off the wait.
        int cost = feast.GetCostToFinishNow();

        string message = Localization.Instance.GetText("FeastHallDlg.ConfirmFeastNow");

        Menus.Instance.buyConfirmDialog.AddPurchaseSuccessEvent(ReadyNowPurchaseSuccess);

        // Both success handlers are registered on the shared dialog before ShowPurchase.
        Menus.Instance.buyConfirmDialog.AddVideoSuccessEvent(VideoWatchedSuccess);
        Menus.Instance.buyConfirmDialog.ShowPurchase(message, cost, CurrencyType.Metal, true, 
        AnalyticsManager.VideoRewardType.FeastHallRefreshFeast, time, ShopTab.None);
    }

    private void ReadyNowPurchaseSuccess()
    {
        feast.ReadyNow();

        Secure.PlayerProfile.Instance.Save();
        // Analytics records the remaining wait and cost as read after ReadyNow has run.
        Singleton<AnalyticsManager>.singleton.FeastInstaReady(type.ToString(), (int)feast.GetTimeUntilFeastReset().TotalSeconds, feast.GetCostToFinishNow());

        feastReadyAfterGemPurchase = true;

    }

    private void VideoWatchedSuccess()
    {
        // Takes time off the wait and saves; this path does no redraw of its own.
        feast.TakeTimeOffFeastReady(time);
        Secure.PlayerProfile.Instance.Save();
    }
}
