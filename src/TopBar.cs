/*
 * Keeps the top bar in sync with the player profile: lord level, the lord XP bar and text, the
 * food top-up button and a set of animated currency panes. OnEnable subscribes to profile and
 * kitchen events and button clicks and refreshes the shown values, and OnDisable removes the same
 * handlers, so enabling the bar again does not stack listeners. Buttons open the shop on specific
 * tabs, and the food button quotes and buys the food the kitchen is missing.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

using TMPro;

using Secure;

using Renromex.LiNK;
public class TopBar : MonoBehaviour 
{
    public TextMeshProUGUI lordLevelTxt;
    public Image lordXPImg;
    public TextMeshProUGUI lordXPTxt;

    /// <summary>
    /// Indexed by each CurrencyType's integer value in SetDisplayCurrencies, so the panes must be
    /// ordered to match the enum.
    /// </summary>
    public List<CurrencyPane> currencyPanes;
    public Button addFoodBtn;
    public Button addGoldBtn;
    public Button addPlatBtn;
    public Button addAPBtn;
    public Button shopBtn;
    public TextMeshProUGUI lblShop;
    public MessagePopupDisplayer lordXPDisplayer;

    public List<CurrencyType> defaultDisplayCurrencies;
    List<CurrencyType> currDisplayCurrencies;
    

	// Use this for initialization
	void Awake () 
    {
        lblShop.text = Localization.Instance.GetText("TopBar.ShopBtn");
        // Runs once in Awake, so the default panes animate in before any caller picks a different
        // set.
        SetDefaultDisplayCurrencies();
	}

    void OnEnable()
    {
        shopBtn.onClick.AddListener(OpenShopClicked);

        Secure.PlayerProfile.Instance.LordLevelChangedEvent += LordLevelChanged;
        Secure.PlayerProfile.Instance.LordXPChangedEvent += LordXPChanged;
        Secure.PlayerProfile.Instance.kitchen.FoodChangedEvent += FoodChanged;

        // FoodChanged ignores its arguments; this call just sets the food button's interactable
        // state before any food event arrives.
        FoodChanged(0, 0);

        lordLevelTxt.text = Secure.PlayerProfile.Instance.lordLevel.ToString();
        lordXPImg.fillAmount = Secure.PlayerProfile.Instance.GetPercToNextLordLevel();
        lordXPTxt.text = Secure.PlayerProfile.Instance.GetLordXPStr();
        lordXPDisplayer.messageStr = Secure.PlayerProfile.Instance.GetLordXPFullStr();
        

        addFoodBtn.onClick.AddListener(AddFoodClicked);
        addGoldBtn.onClick.AddListener(AddGoldClicked);
        addPlatBtn.onClick.AddListener(AddPlatClicked);
        addAPBtn.onClick.AddListener(AddAPClicked);
    }

    void OnDisable()
    {
        shopBtn.onClick.RemoveListener(OpenShopClicked);

        Secure.PlayerProfile.Instance.LordLevelChangedEvent -= LordLevelChanged;
        Secure.PlayerProfile.Instance.LordXPChangedEvent -= LordXPChanged;
        Secure.PlayerProfile.Instance.kitchen.FoodChangedEvent -= FoodChanged;

        addFoodBtn.onClick.RemoveListener(AddFoodClicked);
        addGoldBtn.onClick.RemoveListener(AddGoldClicked);
        addPlatBtn.onClick.RemoveListener(AddPlatClicked);
        addAPBtn.onClick.RemoveListener(AddAPClicked);
    }

    void LordLevelChanged(int newLordLevel)
    {
        lordLevelTxt.text = Localization.Instance.GetFormatedText("TopBar.KeeperLevel", "Level", newLordLevel.ToString());
    }

    void LordXPChanged(int newLordXP)
    {
        lordXPImg.fillAmount = Secure.PlayerProfile.Instance.GetPercToNextLordLevel();
        lordXPTxt.text = Secure.PlayerProfile.Instance.GetLordXPStr();
        lordXPDisplayer.messageStr = Secure.PlayerProfile.Instance.GetLordXPFullStr();
    }

    void AddGoldClicked()
    {
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);

        Menus.Instance.shopItemMenu.Open(ShopTab.Gold);
    }

    void AddPlatClicked()
    {
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);


        Menus.Instance.shopItemMenu.Open(ShopTab.Gems);
    }

    void AddAPClicked()
    {
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);

        Menus.Instance.shopItemMenu.Open(ShopTab.TrainingPack);
    }

    void AddFoodClicked()
    {
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);

        int missingFood = Secure.PlayerProfile.Instance.kitchen.GetMissingFood();

        // There is nothing to buy when no food is missing, so no dialog opens.
        if (missingFood <= 0)
            return;

        int cost = DataAsset.Instance.def.formulas.GetFoodCost(missingFood);

        // The success callback is registered before the dialog is shown, so a completed purchase
        // reaches AddFoodPurchaseSuccess; the price is passed as CurrencyType.Metal.
        Menus.Instance.buyConfirmDialog.AddPurchaseSuccessEvent(AddFoodPurchaseSuccess);

        Menus.Instance.buyConfirmDialog.ShowPurchase(Localization.Instance.GetFormatedText("TopBar.BuyFood", "Qty", missingFood.ToString()),
            cost, CurrencyType.Metal, false, AnalyticsManager.VideoRewardType.Interstitial, 15, ShopTab.None);
    }

    void AddFoodPurchaseSuccess()
    {
        //buy the food
        int missingFood = Secure.PlayerProfile.Instance.kitchen.GetMissingFood();
        // Missing food is recomputed at success time, so the amount added is whatever is missing
        // then; for example, if the kitchen was 20 short and gained 5 while the dialog was open,
        // only 15 is added and logged, with its cost recomputed for that amount.
        Secure.PlayerProfile.Instance.kitchen.AddFood(missingFood);

        //track the buy
        Singleton<AnalyticsManager>.singleton.FoodBought(missingFood, DataAsset.Instance.def.formulas.GetFoodCost(missingFood));
    }

    void FoodChanged(int newAmount, int change)
    {
        int missingFood = Secure.PlayerProfile.Instance.kitchen.GetMissingFood();

        // The button is enabled only when something is missing; a missing amount of 0 or less
        // disables it.
        if (missingFood <= 0)
        {
            addFoodBtn.interactable = false;
        }
        else
        {
            addFoodBtn.interactable = true;
        }
    }

    void OpenShopClicked()
    {
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);
        // Opens the shop menu only when neither shop menu is already in the menu stack, so
        // repeated taps don't push a second copy.
        if (!Menus.Instance.IsMenuInStack("ShopItemMenu") && !Menus.Instance.IsMenuInStack("ShopMenu"))
        {
            Menus.Instance.shopMenu.Open();
        }
    }

    public void SetInteractable(bool yes)
    {
        GetComponent<CanvasGroup>().interactable = yes;
    }

    public void SetVisibility(bool showing)
    {
        // Hides the bar through alpha and raycast blocking instead of deactivating it, so
        // OnDisable does not run and the event subscriptions stay live.
        this.GetComponent<CanvasGroup>().alpha = showing ? 1 : 0;
        this.GetComponent<CanvasGroup>().blocksRaycasts = showing;
    }

    public void SetDefaultDisplayCurrencies()
    {
        SetDisplayCurrencies(defaultDisplayCurrencies);
    }

    /// <summary>
    /// Panes of the old list animate out before the panes of the new list animate in, so a currency
    /// in both lists gets AnimateOut then AnimateIn. The list reference itself is stored, and a
    /// null list leaves no panes animated in.
    /// </summary>
    public void SetDisplayCurrencies(List<CurrencyType> displayCurrencies)
    {
        //animate out current currencies
        if (currDisplayCurrencies != null)
        {
            foreach (CurrencyType c in currDisplayCurrencies)
            {
                // Metal, None and USD have no pane driven here and are skipped.
                if (c == CurrencyType.Metal || c == CurrencyType.None || c == CurrencyType.USD)
                    continue;

                currencyPanes[(int)c].AnimateOut();
            }
        }


        //set new display curr list
        currDisplayCurrencies = displayCurrencies;

        //animate in the currencies selected as the new display list
        if (currDisplayCurrencies != null)
        {
            foreach (CurrencyType c in currDisplayCurrencies)
            {
                if (c == CurrencyType.Metal || c == CurrencyType.None || c == CurrencyType.USD)
                    continue;

                currencyPanes[(int)c].AnimateIn();
            }
        }
    }
}
