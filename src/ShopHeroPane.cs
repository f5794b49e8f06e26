/*
 * Shows one hero slot of the shop: hiring a hero the player lacks, or buying a soul stone for one
 * they already own. SetItem looks up the unit in shopData.heroesForSale by index and fills in
 * title, cost, art, rarity and progress. UpdateHasHeroVis switches between the hire and soul-stone
 * layouts and caches the player's Hero. Clicked charges currency, records the purchase in
 * shopData, adds the hero or one soul experience, saves the profile and refreshes the view. Update
 * moves the experience bar toward its target each frame while an owned, non-maxed hero is cached.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Secure;

public class ShopHeroPane : MonoBehaviour
{

    public TextMeshProUGUI buttonTxt;
    public TextMeshProUGUI costTxt;

    public Image currencyImg;

    public TextMeshProUGUI titleTxt;
    public Image rarityImg;
    public Image rarityBGImg;

    public StarDisplay starDisplay;

    public RawImage heroImg;

    public Button purchaseBtn;
    public Button moarInfoBtn;

    public GameObject heroObj;

    public Button getBtn;

    public TextMeshProUGUI soulStoneTxt;
    public GameObject soulStoneObj;

    public GameObject xpBarObj;
    public Image xpBar;
    public TextMeshProUGUI experienceTxt;

    public GameObject soulStoneMaxedObj;
    public TextMeshProUGUI soulStoneMaxedTxt;

    public GameObject lockedObj;

    public Material greyscaleMat;

    public Material normalMat;

    public Color greyscaleColor;

    public Color normalColor;

    public GameObject soldOutObj;
    public TextMeshProUGUI soldOutTxt;

    public Animator buyHeroAnimator;

    /// <summary>
    /// These four fields are set by SetItem and UpdateHasHeroVis, and Clicked, Update and
    /// InfoClicked rely on them; hero stays null while the player does not own the unit.
    /// </summary>
    ShopItemDef shopItemDef;
    UnitAsset unitAsset;
    Hero hero;
    int shopHeroIndex;

    public TextMeshProUGUI lblSoulStone;

    /// <summary>
    /// Fill change per second used by Update's MoveTowards; at 0.1 the bar needs 3 seconds to go
    /// from 0.2 to 0.5.
    /// </summary>
    public float barTweenDelta = 0.1f;

    private void Awake()
    {
        lblSoulStone.text = Localization.Instance.GetText("ShopItemDlg.HeroItem.SoulStone");
        // The purchase button and the get button both lead to the same Clicked handler.
        purchaseBtn.onClick.AddListener(Clicked);
        getBtn.onClick.AddListener(Clicked);
        moarInfoBtn.onClick.AddListener(InfoClicked);

        soldOutTxt.text = Localization.Instance.GetText("Heroes.ShopHeroPane.SoldOutTxt");
        soulStoneMaxedTxt.text = Localization.Instance.GetText("Heroes.ShopHeroPane.MaxSoulLevel");
    }

    public void SetItem(ShopItemDef shopItemDef, int index)
    {
        this.shopItemDef = shopItemDef;
        this.shopHeroIndex = index;

        // The index is both the position in heroesForSale and the slot passed to CanPurchase,
        // HeroPurchased and GetHeroPurchaseCostMultiplier.
        UnitCode unitCode = PlayerProfile.Instance.shopData.heroesForSale[index];
        unitAsset = DataAsset.Instance.def.GetUnit(unitCode);

        titleTxt.text = unitAsset.UnitName;
        UpdateCost();
        // currencySprites is indexed by the numeric value of the CurrencyType.
        currencyImg.sprite = DataAsset.Instance.def.globalAssets.currencySprites[(int)shopItemDef.costCurrency];
        LoadHeroImg();

        // Must run before SetInitFillValue, which reads the hero field that this call sets.
        UpdateHasHeroVis();

        SetInitFillValue();

        rarityImg.sprite = DataAsset.Instance.def.globalAssets.rarityGemSprites[(int)unitAsset.rarity];
        rarityBGImg.sprite = DataAsset.Instance.def.globalAssets.GetHeroRarityLargeBorderSprites((int)unitAsset.rarity);

        lockedObj.SetActive(false);

        SetupPopupDescriptions();
    }

    private void UpdateHasHeroVis()
    {
        soulStoneMaxedObj.SetActive(false);
        starDisplay.gameObject.SetActive(false);

        bool hasHero = PlayerProfile.Instance.HasHero(unitAsset.unitCode);

        if (hasHero)
        {
            hero = PlayerProfile.Instance.GetHero(unitAsset.unitCode);

            buttonTxt.text = Localization.Instance.GetText("ShopItemDlg.HeroItem.BuyBtn");

            starDisplay.SetStars((int)hero.soulLevel);

            heroObj.SetActive(false);
            soulStoneObj.SetActive(true);

            // Progress counts soulExperience plus unspent soulStones. The hero counts as maxed
            // once that total reaches GetSoulStonesForSoulLevel(7), even before IsMaxSoulLevel is
            // true. Clicked uses the same test to refuse a purchase.
            int totalStoneCount = (int)hero.soulExperience + hero.soulStones;
            if (hero.IsMaxSoulLevel() || totalStoneCount >= PlayerProfile.Instance.data.def.formulas.soulStone.GetSoulStonesForSoulLevel(7))
            {
                soulStoneMaxedObj.SetActive(true);
                experienceTxt.text = Localization.Instance.GetText("ShopItemDlg.HeroItem.Max");
                xpBar.fillAmount = 1f;
            }
            else
            {
                // This branch sets only the text; the bar fill comes from SetInitFillValue and
                // Update.
                int xpNeeded = hero.GetSoulExperienceForNextLevel();
                experienceTxt.text = ((int)hero.soulExperience + hero.soulStones) + "/" + xpNeeded;

            }
        }
        else
        {
            hero = null;
            buttonTxt.text = Localization.Instance.GetText("ShopItemDlg.HeroItem.HireBtn");
            heroObj.SetActive(true);
            soulStoneObj.SetActive(false);
        }

        // The sold-out overlay depends only on whether this slot can still be bought.
        if (PlayerProfile.Instance.shopData.CanPurchase(shopHeroIndex))
        {
            soldOutObj.SetActive(false);
        }
        else
        {
            soldOutObj.SetActive(true);
        }
    }

    void SetInitFillValue()
    {
        bool hasHero = PlayerProfile.Instance.HasHero(unitAsset.unitCode);

        if (hasHero && !hero.IsMaxSoulLevel())
        {
            int xpNeeded = hero.GetSoulExperienceForNextLevel();
            experienceTxt.text = ((int)hero.soulExperience + hero.soulStones) + "/" + xpNeeded;
            // Example: 3 experience plus 2 stones with 10 needed gives a fill of 0.5.
            float fill = (float)((int)hero.soulExperience + hero.soulStones) / (float)xpNeeded;

            xpBar.fillAmount = fill;
        }
    }

    void Update()
    {
        if (!NeedsUpdate())
            return;

        // A full bar is no longer moved.
        if (xpBar.fillAmount >= 1f)
            return;

        int xpNeeded = hero.GetSoulExperienceForNextLevel();
        float targetFill = (float)((int)hero.soulExperience + hero.soulStones) / (float)xpNeeded;
        // MoveTowards limits each step to barTweenDelta * deltaTime, so after a purchase raises
        // soul experience the bar slides to the new ratio instead of jumping.
        xpBar.fillAmount = Mathf.MoveTowards(xpBar.fillAmount, targetFill, barTweenDelta * Time.deltaTime);
    }

    bool NeedsUpdate()
    {
        if (hero == null)
            return false;

        if (hero.IsMaxSoulLevel())
            return false;

        return true;
    }

    void LoadHeroImg()
    {
        UnitSkin skin = UnitSkin.Normal;

        // A local lookup that hides the field, so the equipped skin is found even before
        // UpdateHasHeroVis has cached the hero.
        Hero hero = PlayerProfile.Instance.GetHero(unitAsset.unitCode);

        if (hero != null)
        {
            skin = hero.equippedSkin;
        }

        Sprite sprite = unitAsset.GetStillSprite(skin);

        // Without a still sprite the portrait is hidden.
        if (sprite == null)
        {
            heroImg.gameObject.SetActive(false);
            return;
        }

        heroImg.gameObject.SetActive(true);
        heroImg.texture = sprite.texture;
    }

    void UpdateCost()
    {
        int goldCost = GetCost();

        costTxt.text = goldCost.ToString();
    }  

    int GetCost()
    {
        // Hiring price for an unowned hero: free for Pirate while the tutorial runs, otherwise the
        // base cost times 4 for Epic and times 2 for other rarities. A base cost of 500 gives 2000
        // or 1000.
        if (!PlayerProfile.Instance.HasHero(unitAsset.unitCode))
        {
            if (unitAsset.unitCode == UnitCode.Pirate && BNewTutorialManager.Instance.processingTutorial )
                return 0;

            if (unitAsset.rarity == Rarity.Epic)
            {
                return (int)shopItemDef.cost * 4;
            }
            else
            {
                return (int)shopItemDef.cost * 2;
            }
        }

        // Soul stone price: the base cost times this slot's multiplier, rounded to a multiple of
        // 50. Example: 500 × 1.37 = 685, 685/50 = 13.7 rounds to 14, giving 700. Mathf.RoundToInt
        // rounds halves to even, so 625/50 = 12.5 gives 600.
        float cost = shopItemDef.cost * PlayerProfile.Instance.shopData.GetHeroPurchaseCostMultiplier(shopHeroIndex);
        return Mathf.RoundToInt(cost / 50) * 50; //round to the nearest fifty
    }

    protected void Clicked()
    {
        
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK2, 1f);
        
        // A purchase for a maxed hero is dropped with no message.
        if (hero != null)
        {
            int totalStoneCount = (int)hero.soulExperience + hero.soulStones;
            if (hero.IsMaxSoulLevel() || totalStoneCount >= PlayerProfile.Instance.data.def.formulas.soulStone.GetSoulStonesForSoulLevel(7))
                return;
        }

        if (PlayerProfile.Instance.shopData.CanPurchase(shopHeroIndex))
        {
            int heroCost = GetCost();

            if (PlayerProfile.Instance.CanAfford(heroCost, shopItemDef.costCurrency))
            {
                // Currency is taken first, then the slot and item purchases are recorded, then the
                // hero or soul experience is granted.
                PlayerProfile.Instance.SubtractCurrency(heroCost, shopItemDef.costCurrency);

                PlayerProfile.Instance.shopData.HeroPurchased(shopHeroIndex);
                PlayerProfile.Instance.shopData.ShopItemPurchased(shopItemDef.uid);

                // An owned hero gains one soul experience and the analytics call passes 1. An
                // unowned hero is added, counted for quests and shown in the unlock dialog, and
                // the analytics call passes 0.
                if (PlayerProfile.Instance.HasHero(unitAsset.unitCode))
                {
                    hero.AddSoulExperience(1);

                    Singleton<AnalyticsManager>.singleton.buyTavernHero(
                        hero.Name,
                        heroCost,
                        1
                    );
                }
                else
                {
                    PlayerProfile.Instance.AddHero(unitAsset.unitCode, false);
                    PlayerProfile.Instance.quests.HeroHired();
                    Hero heroBought = PlayerProfile.Instance.GetHero(unitAsset.unitCode);

                    Menus.Instance.newHeroUnlockedDialog.Open(heroBought);

                    Singleton<AnalyticsManager>.singleton.buyTavernHero(
                        heroBought.Name,
                        heroCost,
                        0
                    );
                }

                // Saved after the grant. UpdateCost follows because an owned hero is priced by the
                // soul stone formula and the slot multiplier.
                PlayerProfile.Instance.Save(false);
                UpdateCost();

                SoundManager.PlaySFX(AudioEffectType.UI_PORTALSTONE, 1f);
                buyHeroAnimator.SetTrigger("SkillUp");

                // Refreshes the cached hero and the layout, so a newly hired hero switches to the
                // soul-stone view and Update starts moving the bar.
                UpdateHasHeroVis();
            }
            else
            {
                // When the player can't afford it, the shop for the item's currency opens instead.
                GameController.RedirectToShop(shopItemDef.costCurrency);
            }
        }
        else
        {
            Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("Heroes.ShopHeroPane.SoldOutTxt"));
        }
    }

    #region Popup Setup

    void InfoClicked()
    {
        // The info button is ignored while the tutorial runs.
        if (BNewTutorialManager.Instance.processingTutorial) return;

        SoundManager.PlaySFX(AudioEffectType.UI_CLICK1, 1f);
        if (unitAsset == null) return;

        Menus.Instance.characterMenu.Open();
        Menus.Instance.characterMenu.SetHero(unitAsset.unitCode);
        Menus.Instance.characterMenu.DeactivateWhenInPartyView();
    }

    /// <summary>
    /// Called at the end of SetItem; it has no body.
    /// </summary>
    void SetupPopupDescriptions()
    {
    }

    #endregion
}
