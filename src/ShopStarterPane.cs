/*
 * Fills a starter-pack shop pane from a shop item definition. SetItem replaces a placeholder with
 * a new hero pane and lets the base pane apply its common fields. It then builds a display hero, a
 * display weapon, the bundled currency counts and the border. The hero is built before the loot
 * amounts because the skill-scroll message uses its name. Each loot type read must have at least
 * one reward in the loot set, and only the first one is shown.
 */
using UnityEngine;

public class ShopStarterPane : ShopBasicPane {
    UnitPaneVis heroPaneVis;

    public UnitPaneVis unitPaneVisPrefab;
    public GameObject unitPaneLocation;
    public EquipmentDisplay weaponPaneVis;

    public TMPro.TextMeshProUGUI goldTxt;
    public TMPro.TextMeshProUGUI tpTxt;
    public TMPro.TextMeshProUGUI gemsTxt;
    public TMPro.TextMeshProUGUI soulStoneTxt;
    public TMPro.TextMeshProUGUI scrollsTxt;


    public GameObject normalScrollImg;
    public GameObject ancientScrollImg;
    public MessagePopupDisplayer soulstoneMsgDisplay;
    public MessagePopupDisplayer skillScrollMsgDisplay;

    UnitAsset unitAsset;
    Hero hero;
    WeaponAsset weaponAsset;
    Weapon weapon;

    /// <summary>
    /// Clones the prefab under the placeholder's parent, at the placeholder's position and scale,
    /// then destroys the placeholder, so unitPaneLocation must still exist when this runs.
    /// </summary>
    private void Init() {
        heroPaneVis = Instantiate(unitPaneVisPrefab);
        heroPaneVis.transform.SetParent(unitPaneLocation.transform.parent, false);
        heroPaneVis.transform.position = unitPaneLocation.transform.position;
        heroPaneVis.transform.localScale = unitPaneLocation.transform.localScale;

        Destroy(unitPaneLocation);
    }

    override public void SetItem(ShopItemDef shopItemDef) {
        // Init runs first so heroPaneVis exists before SetHeroPaneVis uses it.
        Init();
        base.SetItem(shopItemDef);

        // Setting title text
        titleTxt.text = Localization.Instance.GetFormatedText("ShopItemDlg.StarterItem.Title", "ItemName", shopItemDef.ItemName);

        // SetHeroPaneVis must run before SetLootPaneVis, which reads this.hero for the scroll
        // message.
        SetHeroPaneVis();
        SetWeaponPaneVis();
        SetLootPaneVis();

        SwitchRarityBorder();

    }

    void SetHeroPaneVis() {
        // Getting LootHero from dataasset
        var loot = shopItemDef.lootSet.GetRewardsByType(LootType.StarterHero);
        // This local hero is the loot entry; the Hero built from it is kept in the field through
        // this.hero.
        var hero = (LootStarterHero)loot[0];

        // Getting HeroAsset
        var heroAsset = DataAsset.Instance.def.GetUnit(hero.heroCode);

        // Initializing new hero and setting attributes from LootHero
        var newHero = new Hero();
        newHero.InitNew(hero.heroCode, heroAsset);
        newHero.soulLevel = hero.soulLevel;
        newHero.isNew = false;

        this.hero = newHero;

        // The soul stone amount shown is worked out by the formula as the total needed to reach
        // the pack's soul level, rather than read from a loot quantity.
        int soulStoneCount = DataAsset.Instance.def.formulas.soulStone.GetSoulStonesToGetToSoulLevel(newHero.soulLevel);
        soulStoneTxt.text = soulStoneCount.ToString();

        heroPaneVis.SetUnit(newHero);
        heroPaneVis.starDisplay.Hide();

        soulstoneMsgDisplay.messageStr = Localization.Instance.GetFormatedText("ShopItemDlg.StarterItem.HeroSoulStones", "HeroName", newHero.Name);

    }

    void SetWeaponPaneVis() {
        var loot = shopItemDef.lootSet.GetRewardsByType(LootType.Weapon);
        var weapon = (LootWeapon)loot[0];

        var weaponAsset = DataAsset.Instance.def.GetWeapon(weapon.weaponCode);
        var newWeapon = new Weapon();
        newWeapon.weaponCode = weaponAsset.code;
        // The weapon is built from its asset and then given the pack's level; it is only passed to
        // the display.
        newWeapon.InitDataDef(weaponAsset);
        newWeapon.level = weapon.level;

        weaponPaneVis.SetEquipment(newWeapon);
    }

    void SetLootPaneVis() {
        // Both scroll images start hidden so that at most one shows; a scroll type other than
        // Standard or Ancient leaves both hidden and the message unchanged.
        normalScrollImg.SetActive(false);
        ancientScrollImg.SetActive(false);

        var loot = shopItemDef.lootSet.GetRewardsByType(LootType.Gold);
        // N0 prints group separators and no decimals, so 25000 shows as 25,000 under an English
        // culture.
        goldTxt.text = loot[0].GetQuantity().ToString("N0");

        loot = shopItemDef.lootSet.GetRewardsByType(LootType.TrainingPoints);
        tpTxt.text = loot[0].GetQuantity().ToString("N0");

        loot = shopItemDef.lootSet.GetRewardsByType(LootType.Platinum);
        gemsTxt.text = loot[0].GetQuantity().ToString("N0");

        loot = shopItemDef.lootSet.GetRewardsByType(LootType.HeroRandomSkillScroll);
        scrollsTxt.text = loot[0].GetQuantity().ToString("N0");

        // loot now holds the skill-scroll rewards, so this cast applies to that entry.
        if(((LootHeroRandomSkillScroll)loot[0]).skillScrollType == SkillScrollType.Standard) {
            normalScrollImg.SetActive(true);
            skillScrollMsgDisplay.messageStr = Localization.Instance.GetFormatedText("ShopItemDlg.StarterItem.HeroStandardSkillScrolls", "HeroName", hero.Name);
        } else if(((LootHeroRandomSkillScroll)loot[0]).skillScrollType == SkillScrollType.Ancient) {
            ancientScrollImg.SetActive(true);
            skillScrollMsgDisplay.messageStr = Localization.Instance.GetFormatedText("ShopItemDlg.StarterItem.HeroAncientSkillScrolls", "HeroName", hero.Name);
        }
        
    }

    void SwitchRarityBorder() {

        // Packs 1, 2 and 3 pick border indexes 2, 3 and 4; any other locCode leaves
        // borderImg.sprite as it was.
        switch(shopItemDef.locCode) {
            case "StarterPack1": {
                    borderImg.sprite = DataAsset.Instance.def.globalAssets.GetHeroRarityLargeBorderSprites(2);
                    break;
                }
            case "StarterPack2": {
                    borderImg.sprite = DataAsset.Instance.def.globalAssets.GetHeroRarityLargeBorderSprites(3);
                    break;
                }
            case "StarterPack3": {
                    borderImg.sprite = DataAsset.Instance.def.globalAssets.GetHeroRarityLargeBorderSprites(4);
                    break;
                }
        }
    }

}
