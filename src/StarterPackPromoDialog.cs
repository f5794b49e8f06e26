/*
 * Shows a shop bundle as a promo dialog and grants its contents when it is bought. Awake must run
 * before Open, because it swaps a placeholder for the unit pane that the hero step fills. Open
 * stores the shop item, shows the menu, then fills each pane from the item's loot set: the hero
 * reward drives the hero pane, name, art and soul stone count, the weapon reward drives the
 * equipment display, and the currency and scroll rewards fill the text fields. Only USD-priced
 * items can be bought, and a successful store callback applies a copy of the rewards, shows them,
 * saves the profile and hides the dialog.
 */
using UnityEngine;
using Renromex.Framework.LiNK.Container;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using TMPro;
using Renromex.Framework.Utils;
using Renromex.Framework.LiNK.SKU;
using UnityEngine.UI;
using Renromex.Framework;

public class StarterPackPromoDialog : Menu
{

    public TextMeshProUGUI titleTxt;
    public Image rarityBGImg;
    public Button buyBtn;
    public Button backBtn;

    /// <summary>
    /// Created in Awake from unitPaneVisPrefab rather than assigned in the inspector.
    /// </summary>
    UnitPaneVis heroPaneVis;
    public UnitPaneVis unitPaneVisPrefab;
    public GameObject unitPaneLocation;

    public EquipmentDisplay weaponPaneVis;

    public TextMeshProUGUI goldTxt;
    public TextMeshProUGUI tpTxt;
    public TextMeshProUGUI gemsTxt;
    public TextMeshProUGUI soulStoneTxt;
    public TextMeshProUGUI scrollsTxt;
    public TextMeshProUGUI heroNameTxt;
    public TextMeshProUGUI packCostTxt;
    public Image heroImg;
    public Image rarityBannerImg;
    public Image rarityGemImg;
    public Image smallHeroImg;
    public GameObject skillScrollImg;
    public GameObject ancientSkillScrollImg;
    public GameObject removeAdsBanner;
    public TextMeshProUGUI removeAdsTxt;
    public TextMeshProUGUI greatValueTxt;

    private ShopItemDef shopItemDef;
    private UnitAsset unitAsset;
    private WeaponAsset weaponAsset;
    private Weapon weapon;

    void Awake()
    {
        buyBtn.onClick.AddListener(BuyClicked);
        backBtn.onClick.AddListener(BackClicked);

        removeAdsTxt.text = Localization.Instance.GetText("ShopItemDlg.StarterItem.RemoveAds");
        greatValueTxt.text = Localization.Instance.GetText("StarterPackPromoDlg.GreatValue");

        // The copy takes the placeholder's parent, position and scale, and the placeholder is then
        // destroyed, so only the new pane stays in the layout.
        heroPaneVis = Instantiate(unitPaneVisPrefab);
        heroPaneVis.transform.SetParent(unitPaneLocation.transform.parent, false);
        heroPaneVis.transform.position = unitPaneLocation.transform.position;
        heroPaneVis.transform.localScale = unitPaneLocation.transform.localScale;
        Destroy(unitPaneLocation);
    }

    public void Open(ShopItemDef shopItemDef)
    {

        this.shopItemDef = shopItemDef;

        Show();

        titleTxt.text = shopItemDef.ItemName;
        SwitchRarityBorder();
        SetHeroPaneVis();
        SetWeaponPaneVis();
        SetLootPaneVis();
        DisplayShopVis();

        // Hidden by default, so a non-USD item never shows the banner, while the USD branch below
        // may turn it back on.
        removeAdsBanner.SetActive(false);

        if (shopItemDef.costCurrency == CurrencyType.USD)
        {
            // The banner shows only when the pack costs at least noAdsPrice, money spent so far is
            // below noAdsPrice, and both the onKong and onNK flags are false. With noAdsPrice 5
            // and cost 9.99, a spend of 0 shows it, but a spend of 5 hides it.
            bool adsNotRemoved = shopItemDef.cost >= NKDontDestroySingleton<SKUSettingsManager>.getSingleton().AdsSettings.noAdsPrice;
            bool nowEmpty = NKDontDestroySingleton<ThingToSaveSpendingAndMissions>.getSingleton().MoneySpentAmount < NKDontDestroySingleton<SKUSettingsManager>.getSingleton().AdsSettings.noAdsPrice;
            removeAdsBanner.SetActive(
                    adsNotRemoved &&
                    nowEmpty &&
                    !TKProfileService.onKong &&
                    !TKProfileService.onNK
            );
        }

        // This runs on every Open, whether or not anything is bought.
        Secure.PlayerProfile.Instance.SetSeenStarterPopup();
    }

    /******* PANES *******/
    void SetHeroPaneVis()
    {
        // The loot set needs at least one StarterHero reward, and only the first is used. An empty
        // list throws on the index.
        List<ILoot> lootRewards = shopItemDef.lootSet.GetRewardsByType(LootType.StarterHero);
        LootStarterHero lootHero = (LootStarterHero)lootRewards[0];

        UnitAsset def = DataAsset.Instance.def.GetUnit(lootHero.heroCode);

        Hero hero = new Hero();
        hero.InitNew(lootHero.heroCode, def);

        hero.soulLevel = lootHero.soulLevel;
        hero.isNew = false;

        // The soul stone label is worked out by formula from the reward's soul level, not read
        // from the loot set.
        int soulStonesNeeded = DataAsset.Instance.def.formulas.soulStone.GetSoulStonesToGetToSoulLevel(hero.soulLevel);
        soulStoneTxt.text = soulStonesNeeded.ToString();

        heroPaneVis.SetUnit(hero);
        // Called after SetUnit, so the stars stay hidden once the unit has been set.
        heroPaneVis.starDisplay.Hide();
        DisplayHeroVis(hero);
    }

    void SetWeaponPaneVis()
    {
        List<ILoot> lootRewards = shopItemDef.lootSet.GetRewardsByType(LootType.Weapon);
        LootWeapon lootWeapon = (LootWeapon)lootRewards[0];

        WeaponAsset def = DataAsset.Instance.def.GetWeapon(lootWeapon.weaponCode);

        Weapon weapon = new Weapon();
        // The code is assigned before InitDataDef, and the reward's level is applied after it.
        weapon.weaponCode = def.code;
        weapon.InitDataDef(def);

        weapon.level = lootWeapon.level;

        weaponPaneVis.SetEquipment(weapon);
    }

    void SetLootPaneVis()
    {
        skillScrollImg.SetActive(false);
        ancientSkillScrollImg.SetActive(false);

        List<ILoot> lootRewards = shopItemDef.lootSet.GetRewardsByType(LootType.Gold);
        // "N0" adds group separators and drops decimals, so in an en-US culture 15000 shows as
        // "15,000". Each reward type must be present in the loot set, or the index throws.
        goldTxt.text = lootRewards[0].GetQuantity().ToString("N0");

        lootRewards = shopItemDef.lootSet.GetRewardsByType(LootType.TrainingPoints);
        tpTxt.text = lootRewards[0].GetQuantity().ToString("N0");

        lootRewards = shopItemDef.lootSet.GetRewardsByType(LootType.Platinum);
        gemsTxt.text = lootRewards[0].GetQuantity().ToString("N0");

        lootRewards = shopItemDef.lootSet.GetRewardsByType(LootType.HeroRandomSkillScroll);
        scrollsTxt.text = lootRewards[0].GetQuantity().ToString("N0");

        // Any scroll type other than these two leaves both images hidden, because of the reset at
        // the top of the method.
        if (((LootHeroRandomSkillScroll)lootRewards[0]).skillScrollType == SkillScrollType.Standard)
        {
            skillScrollImg.SetActive(true);
        }
        else if (((LootHeroRandomSkillScroll)lootRewards[0]).skillScrollType == SkillScrollType.Ancient)
        {
            ancientSkillScrollImg.SetActive(true);
        }
    }

    void SwitchRarityBorder()
    {
        // The border is picked by an exact match on the item name. Other names leave the sprite as
        // it was.
        switch (shopItemDef.ItemName)
        {
            case "Starter Pack":
                rarityBGImg.sprite = DataAsset.Instance.def.globalAssets.GetShopBorder(2);
                break;
            case "Hero Pack":
                rarityBGImg.sprite = DataAsset.Instance.def.globalAssets.GetShopBorder(3);
                break;
            case "Legends Pack":
                rarityBGImg.sprite = DataAsset.Instance.def.globalAssets.GetShopBorder(4);
                break;
        }
    }


    //****** Display *******
    void DisplayHeroVis(Hero hero)
    {
        heroNameTxt.text = hero.Name;

        // Art is loaded only for these four units. Any other hero keeps whatever sprite heroImg
        // already had.
        if (hero.unitCode == UnitCode.Spellsword)
        {
            heroImg.sprite = ResourcesHelper.Load<Sprite>("ShopItems/Packs/Promo_shopPack_Spellsword");
        }
        else if (hero.unitCode == UnitCode.Samurai)
        {
            heroImg.sprite = ResourcesHelper.Load<Sprite>("ShopItems/Packs/Promo_shopPack_Samurai");
        }
        else if (hero.unitCode == UnitCode.Kensai)
        {
            heroImg.sprite = ResourcesHelper.Load<Sprite>("ShopItems/Packs/Promo_shopPack_Kensai");
        }
        else if (hero.unitCode == UnitCode.Archmage)
        {
            heroImg.sprite = ResourcesHelper.Load<Sprite>("ShopItems/Packs/Promo_shopPack_Archmage");
        }

        // The rarity enum value is used as the index into both sprite arrays, so the arrays must
        // follow the enum's order.
        rarityBannerImg.sprite = DataAsset.Instance.def.globalAssets.rarityBannerSprites[(int)hero.Rarity];
        rarityGemImg.sprite = DataAsset.Instance.def.globalAssets.rarityGemSprites[(int)hero.Rarity];
        smallHeroImg.sprite = hero.SmallIcon;
    }

    void DisplayShopVis()
    {
        packCostTxt.text = shopItemDef.GetCostString();
    }

    /********* CALLBACKS ********/
    void BuyClicked()
    {
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK2);
        // For a non-USD item the click only plays the sound.
        if (shopItemDef.costCurrency == CurrencyType.USD)
        {
            // The buttons stay disabled while the store call is pending, and the callback
            // re-enables them whether the purchase succeeds or fails.
            SetInteractable(false);
            StoreHelper.storeController.TryPurchaseItem(shopItemDef.uid, (result, msg) => {
                if (result)
                {
                    PurchaseSuccess();
                }
                SetInteractable(true);
            });
        }
    }

    void PurchaseSuccess()
    {
        // The rewards are applied and shown from a clone, so the set stored on shopItemDef is not
        // the one handed on.
        LootSet lootSet = shopItemDef.lootSet.Clone();
        TheHonestMerchant.ApplyPurchase(shopItemDef, lootSet);

        Menus.Instance.rewardItemsDialog.Open(lootSet, shopItemDef.ItemName);
        // The profile is saved only after the rewards have been applied, so the granted items are
        // part of the save.
        Secure.PlayerProfile.Instance.Save(true);
        Hide();
    }

    public override void BackClicked()
    {
        Hide();
    }
}
