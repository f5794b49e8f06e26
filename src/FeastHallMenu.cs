/*
 * Drives the feast hall screen, showing the kitchen's level, food storage, next-meal countdown and
 * upgrade button, and owning three FeastPanes for small, large and grand feasts. Awake localizes
 * the labels, wires the buttons and binds each pane to its feast type. While the menu is enabled,
 * UpdateTimer runs once per second to refresh the food countdown and the panes' timers. Open and
 * each upgrade call UpdateVis, which refreshes the values, the upgrade button and every pane.
 * Upgrades go through the shared buy-confirm dialog; its success callback upgrades the kitchen,
 * saves, and plays the unlock animation on a pane whose unlock level equals the new level.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FeastHallMenu : Menu
{
    // TopArea
    public TextMeshProUGUI lblTitle;
    public TextMeshProUGUI feastHallLevelTxt;
    public Button backBtn;
    public Button infoBtn;

    // middle
	public Button upgradeBtn;
    public TextMeshProUGUI upgradeBtnTxt;
    public TextMeshProUGUI upgradeCostTxt;
    public Button doubleFoodStorageBtn;
    public TextMeshProUGUI doubleFoodStorageTxt;
    public GameObject doubleFoodStorageEffect;
    public TextMeshProUGUI lblFull;
    public TextMeshProUGUI moreFoodAmountTxt;
    public TextMeshProUGUI moreFoodTimeTxt;
    public GameObject moarFoodObj;
    public TextMeshProUGUI lblMaxFoodStorage;
    public TextMeshProUGUI maxFoodStorageTxt;

    // bottom
    public FeastPane smallFeastPane;
    public FeastPane largeFeastPane;
    public FeastPane grandFeastPane;


    // Initialisation.
    void Awake()
    {
        lblTitle.text = Localization.Instance.GetText("FeastHallDlg.Title");
        lblMaxFoodStorage.text = Localization.Instance.GetText("FeastHallDlg.MaxFoodStorage");
        upgradeBtnTxt.text = Localization.Instance.GetText("FeastHallDlg.UpgradeLevelBtn");
        doubleFoodStorageTxt.text = Localization.Instance.GetText("FeastHallDlg.AdvancedFoodStorage");
        smallFeastPane.titleTxt.text = Localization.Instance.GetText("FeastHallDlg.SmallFeast");
        largeFeastPane.titleTxt.text = Localization.Instance.GetText("FeastHallDlg.LargeFeast");
        grandFeastPane.titleTxt.text = Localization.Instance.GetText("FeastHallDlg.GrandFeast");

        backBtn.onClick.AddListener(BackClicked);
        upgradeBtn.onClick.AddListener(UpgradeClicked);
        infoBtn.onClick.AddListener(InfoClicked);
        doubleFoodStorageBtn.onClick.AddListener(DoubleFoodStorageClicked);

        // init the panes
        smallFeastPane.Init(FeastType.SmallFeast);
        largeFeastPane.Init(FeastType.LargeFeast);
        grandFeastPane.Init(FeastType.GrandFeast);
    }
    void OnEnable()
    {
        // The first tick comes after one second; the UpdateVis call in Open covers the immediate
        // refresh.
        InvokeRepeating("UpdateTimer", 1f, 1f);

        UpdateUpgradeBtnVis();
    }

    void OnDisable()
    {
        CancelInvoke("UpdateTimer");
    }

    public void Open()
    {

        Show();

        SoundManager.PlaySFX(AudioEffectType.UI_OPENTAVERN);

        UpdateVis();
    }
    private void UpdateVis()
    {

        Kitchen kitchen = Secure.PlayerProfile.Instance.kitchen;

        feastHallLevelTxt.text = Localization.Instance.GetFormatedText("FeastHallDlg.Level", "Level", kitchen.level.ToString());
        // This is written only while the more-food block is visible, and UpdateTimer also writes
        // it whenever storage is not full.
        if(moarFoodObj.activeInHierarchy)
        {
            moreFoodAmountTxt.text = kitchen.FoodPerMeal().ToString();
        }

        // always hide this shit for now
        doubleFoodStorageBtn.gameObject.SetActive(false);
        // The storage size is tinted green once doubled storage is owned and white otherwise,
        // using TextMeshPro rich-text color tags.
        string colorStr = Secure.PlayerProfile.Instance.kitchen.doubleMaxFoodStorage ? "#33FF00" : "#FFFFFF";
        maxFoodStorageTxt.text = "<color=" + colorStr +">" + kitchen.GetFoodStorageSize().ToString() + "</color>";


        // At max level the button is greyed out and both texts are replaced. Otherwise the cost is
        // shown and UpdateUpgradeBtnVis chooses between enabled and greyed out.
        if(kitchen.IsMaxLevel())
        {
            SwitchUpgradeBtnState(false);

            upgradeBtnTxt.text = Localization.Instance.GetText("FeastHallDlg.MaxLevel");
            upgradeCostTxt.text = Localization.Instance.GetText("FeastHallDlg.MaxLevelUpgradeCost");
        }
        else
        {
            upgradeCostTxt.text = kitchen.GetUpgradeCost().ToString();
            UpdateUpgradeBtnVis();
        }


        UpdateTimer();

        smallFeastPane.UpdateVis();
        largeFeastPane.UpdateVis();
        grandFeastPane.UpdateVis();
    }

    /// <summary>
    /// The button is enabled when the kitchen can upgrade. Otherwise it is greyed out, and its
    /// popup names the lord level needed, except at max level, where the popup is switched off.
    /// </summary>
    private void UpdateUpgradeBtnVis()
    {
        Kitchen kitchen = Secure.PlayerProfile.Instance.kitchen;

        if (kitchen.CanUpgrade())
        {
            SwitchUpgradeBtnState(true);

            upgradeBtn.gameObject.GetComponent<MessagePopupDisplayer>().active = false;
        }
        else
        {
            SwitchUpgradeBtnState(false);

            upgradeBtn.gameObject.GetComponent<MessagePopupDisplayer>().active = true;
            upgradeBtn.gameObject.GetComponent<MessagePopupDisplayer>().messageStr = Localization.Instance.GetFormatedText("FeastHallDlg.NextUpgradeUnlockLevel", "Level", kitchen.GetLordLevelRequiredToUpgrade().ToString());

            if (kitchen.IsMaxLevel())
            {
                upgradeBtn.gameObject.GetComponent<MessagePopupDisplayer>().active = false;
             }
        }
    }

    /// <summary>
    /// Keeps interactability and the grey or white tint of the label, the cost text and the first
    /// Image found on or under the cost text in step.
    /// </summary>
    private void SwitchUpgradeBtnState(bool turnOn)
    {
        upgradeBtn.interactable = turnOn;
        if(turnOn)
        {
            upgradeBtnTxt.color = Color.white;
            upgradeCostTxt.color = Color.white;
            upgradeCostTxt.GetComponentInChildren<Image>().color = Color.white;
        }
        else
        {
            upgradeBtnTxt.color = Color.grey;
            upgradeCostTxt.color = Color.grey;
            upgradeCostTxt.GetComponentInChildren<Image>().color = Color.grey;
        }
    }

    private void UpdateTimer()
    {
        // At or above capacity, no meal countdown applies, so the more-food block is hidden and
        // the label reads as full.
        if(Secure.PlayerProfile.Instance.kitchen.food >= Secure.PlayerProfile.Instance.kitchen.GetFoodStorageSize())
        {
            moarFoodObj.SetActive(false);
            moreFoodTimeTxt.text = "0:00";
            lblFull.text = Localization.Instance.GetText("FeastHallDlg.StorageFull");
        }
        else
        {
            moarFoodObj.SetActive(true);
            moreFoodAmountTxt.text = Secure.PlayerProfile.Instance.kitchen.FoodPerMeal().ToString();

            TimeSpan ts = Secure.PlayerProfile.Instance.kitchen.GetTimeUntilNextMeal();
            moreFoodTimeTxt.text = TimeUtils.TimeRemainingToTKFormat(ts);
            lblFull.text = Localization.Instance.GetText("FeastHallDlg.MoreFoodIn");
        }
            

        // The panes' timers run on this menu's one-second tick instead of having their own.
        smallFeastPane.UpdateTimer();
        largeFeastPane.UpdateTimer();
        grandFeastPane.UpdateTimer();
    }

    public override void BackClicked()
    {
        // Each pane clears its border sprite here, and its OnEnable assigns it again.
        smallFeastPane.TidyUp();
        largeFeastPane.TidyUp();
        grandFeastPane.TidyUp();

        Hide();
    }

    public void UpgradeClicked()
    {
        // Clicks are ignored while the kitchen cannot upgrade.
        if (!Secure.PlayerProfile.Instance.kitchen.CanUpgrade())
        {
            return;
        }

        int cost = Secure.PlayerProfile.Instance.kitchen.GetUpgradeCost();

        Kitchen kitchen = Secure.PlayerProfile.Instance.kitchen;

        // The preview is for the next level, filling Level, Food and Storage with level + 1, its
        // food per meal and its storage size; at level 4, for example, all three show level 5
        // values.
        string message = Localization.Instance.GetFormatedText("FeastHallUpgradeConfirmDlg.Message",
            new string[] {"Level", "Food", "Storage"},
            new string[]{ (Secure.PlayerProfile.Instance.kitchen.level + 1).ToString(), kitchen.FoodPerMeal(kitchen.level + 1).ToString(), kitchen.GetFoodStorageSize(-1, kitchen.level + 1).ToString() });
        
        // The success handler is registered on the shared dialog just before it is shown, so
        // Upgrade runs from that dialog's success callback.
        Menus.Instance.buyConfirmDialog.AddPurchaseSuccessEvent(UpgradePurchaseSuccess);
        Menus.Instance.buyConfirmDialog.ShowPurchase(message, cost, CurrencyType.Gold, false, AnalyticsManager.VideoRewardType.Interstitial, 15, ShopTab.None);
    }

    private void UpgradePurchaseSuccess()
    {
        Upgrade();
    }
    private void Upgrade()
    {
        // Re-checks after confirmation, so a kitchen already at max level is not upgraded.
        if (Secure.PlayerProfile.Instance.kitchen.IsMaxLevel())
        {
            Debug.LogWarning("Something went wrong, why is the upgrade feast hall button enabled?");
            return;
        }

        Secure.PlayerProfile.Instance.kitchen.Upgrade();

        Secure.PlayerProfile.Instance.Save();
        SoundManager.PlaySFX(AudioEffectType.UI_ASSIGN1);
        // UpdateVis runs before the unlock checks. The equality tests below trigger an animation
        // only on the upgrade that lands exactly on a feast's unlock level.
        UpdateVis();

        // Check if unlock for large and great feast is trigger
        if (Secure.PlayerProfile.Instance.kitchen.level == DataAsset.Instance.def.formulas.GetFeastData(FeastType.LargeFeast).unlockLevel)
        {
            largeFeastPane.PlayUnlockAnim();
        }
        if (Secure.PlayerProfile.Instance.kitchen.level == DataAsset.Instance.def.formulas.GetFeastData(FeastType.GrandFeast).unlockLevel)
        {
            grandFeastPane.PlayUnlockAnim();
        }
    }


    private void InfoClicked()
    {
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);
        Menus.Instance.feastHallInfoDialog.Open();
    }

    private void DoubleFoodStorageClicked()
    {
        // If the storage upgrade is already owned, the click does nothing; otherwise the purchase
        // dialog opens for the shop item.
        if (Secure.PlayerProfile.Instance.kitchen.doubleMaxFoodStorage)
        {
            return;
        }

        ShopItemDef shopItem = DataAsset.Instance.def.GetShopItem(ShopItemDefID.KeepersChestFoodStorageUpgrade);
        Menus.Instance.buyConfirmIAPDialog.ShowPurchase(shopItem, DoubleFoodStoragePurchaseSuccess);
    }

    /// <summary>
    /// Refreshes so the storage size turns green, then turns on the effect object.
    /// </summary>
    private void DoubleFoodStoragePurchaseSuccess()
    {
        UpdateVis();
        doubleFoodStorageEffect.SetActive(true);
    }
}
