using System.Linq;
using Renromex.Framework.Utils;
using Secure;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HeroesTests
{
    static PlayerProfile Profile { get { return PlayerProfile.Instance; } }

    /// <summary>Keeper levels as the level-up dialog grants them: the level, then its rewards and unlocks claimed.</summary>
    public static void KeeperLevel(int level)
    {
        while (Profile.lordLevel < level)
            Profile.AddLordXP(DataAsset.Instance.def.formulas.GetLordLevelDef(Profile.lordLevel + 1).totalFoodConsumed - Profile.lordXP);
        while (Profile.HasLordRewards()) Profile.ClaimNextLordReward();
    }

    static void OpenShopTab(Button tab)
    {
        Menus.Instance.topBar.shopBtn.onClick.Invoke();
        tab.onClick.Invoke();
        GameStart.Run(3);
    }

    static void CloseShop()
    {
        Menus.Instance.shopItemMenu.backBtn.onClick.Invoke();
        Menus.Instance.shopMenu.backBtn.onClick.Invoke();
    }

    [Fact]
    public void AHeroIsHiredTrainedGivenASkillAndAWeapon_AndItsStatsFollow()
    {
        GameStart.ToMainMenu();
        GameStart.PastTutorial();
        int exceptions = EngineLoop.exceptionCount;

        // hire: the shop's hero tab offers the Pirate in its uncommon slot
        OpenShopTab(Menus.Instance.shopMenu.heroesBtn);
        int gold = Profile.gold;
        Menus.Instance.shopItemMenu.itemParent.GetComponentsInChildren<ShopHeroPane>()[1].purchaseBtn.onClick.Invoke();
        Hero hero = Profile.GetHero(UnitCode.Pirate);
        Assert.NotNull(hero);
        Assert.Equal(gold - 1000, (int)Profile.gold);
        Assert.True(Menus.Instance.IsMenuOnTop("NewHeroUnlockedDialog"));
        Menus.Instance.newHeroUnlockedDialog.BackClicked();
        CloseShop();

        // train a level: the keeper's level caps the hero's
        KeeperLevel(2);
        Menus.Instance.mainMenu.heroesBtn.btn.onClick.Invoke();
        GameStart.Run(30);
        Menus.Instance.barracksMenu.GetSpecificBarracksPane(UnitCode.Pirate).GetComponent<Button>().onClick.Invoke();
        CharacterMenuMob character = Menus.Instance.characterMenu;
        float attackAtLevel1 = hero.Attack();
        int hpAtLevel1 = hero.MaxHP();
        int tp = Profile.trainingPoints;
        character.trainingPanel.trainBtn.onClick.Invoke();
        GameStart.RunUntil(() => hero.level == 2, 300, "level 2");
        Assert.Equal(tp - DataAsset.Instance.def.formulas.GetHeroTraniningPoints(2).tpRequired, (int)Profile.trainingPoints);
        Assert.Equal(hero.unitAsset.GetAttack(2) - hero.unitAsset.GetAttack(1), hero.Attack() - attackAtLevel1, 3);
        Assert.Equal(hero.unitAsset.GetMaxHP(2) - hero.unitAsset.GetMaxHP(1), hero.MaxHP() - hpAtLevel1);
        Assert.True(hero.Attack() > attackAtLevel1);

        // a skill: an ancient scroll of Marksman learnt in the passive slot's skill dialog, then assigned
        Profile.AddSkillScroll(SkillCode.Pirate_Marksman, SkillScrollType.Ancient);
        character.SetHero(UnitCode.Pirate);
        SkillSlot passiveSlot = character.skillSlotManager.GetComponentsInChildren<SkillSlot>()[3];
        passiveSlot.skillBtn.onClick.Invoke();
        Menus.Instance.skillPickDialog.GetSpecificSkillPickPane(SkillCode.Pirate_Marksman).pickBtn.onClick.Invoke();
        SkillInfoDialog skillInfo = Menus.Instance.skillInfoDialog;
        Assert.Equal(SkillTrainState.HasAncient, skillInfo.skillTrainBtn.GetState());
        gold = Profile.gold;
        skillInfo.skillTrainBtn.trainBtn.onClick.Invoke();
        Skill marksman = hero.GetSkill(SkillCode.Pirate_Marksman);
        GameStart.RunUntil(() => marksman.level == 1, 300, "the skill learnt");
        Assert.Equal(gold - Profile.GetCostToLearnScroll(), (int)Profile.gold);
        float attackBeforeSkill = hero.Attack();
        skillInfo.assignBtn.onClick.Invoke();
        Assert.Equal(SkillCode.Pirate_Marksman, hero.GetAssignedSkill(AssignedSlot.passive1));
        float skillBonus = marksman.skillDef.GetStatBonus(hero.level, marksman.level, SkillStatsType.IncAttack);
        Assert.True(skillBonus > 0);
        Assert.Equal(attackBeforeSkill + skillBonus, hero.Attack(), 3);

        // a weapon: picked from the weapon slot's list and equipped from its info dialog
        Weapon rapier = Profile.AddWeapon(WeaponCode.Rapier, 1);
        character.SetHero(UnitCode.Pirate);
        character.weaponSlot.swapBtn.onClick.Invoke();
        Menus.Instance.equipmentPickDialog.GetComponentsInChildren<EquipmentPickPane>().Single().equipBtn.onClick.Invoke();
        float attackBeforeWeapon = hero.Attack();
        Menus.Instance.equipmentInfoDialog.equipBtn.onClick.Invoke();
        Assert.Same(rapier, hero.equipedWeapon);
        Assert.Equal(UnitCode.Pirate, rapier.equippedOn);
        Assert.True(hero.GetEquipmentAttackBonus() > 0);
        Assert.Equal(attackBeforeWeapon + hero.GetEquipmentAttackBonus(), hero.Attack(), 3);

        GameStart.Run(30);
        Assert.Equal(exceptions, EngineLoop.exceptionCount);
    }

    [Fact]
    public void ASlottedPassiveSkillRaisesTheStatTheStatsPanelShows_AndTheBattleUsesIt()
    {
        GameStart.ToMainMenu();
        GameStart.PastTutorial();
        Hero fighter = Profile.GetHero(UnitCode.Fighter);
        Menus.Instance.mainMenu.heroesBtn.btn.onClick.Invoke();
        GameStart.Run(30);
        Menus.Instance.barracksMenu.GetSpecificBarracksPane(UnitCode.Fighter).GetComponent<Button>().onClick.Invoke();
        CharacterMenuMob character = Menus.Instance.characterMenu;

        // Healthy learnt from an ancient scroll and slotted in the first passive slot
        Profile.AddSkillScroll(SkillCode.Fighter_Healthy, SkillScrollType.Ancient);
        character.SetHero(UnitCode.Fighter);
        string hp = character.statsDisplayPanel.hpTxt.text;
        character.skillSlotManager.GetComponentsInChildren<SkillSlot>()[3].skillBtn.onClick.Invoke();
        Menus.Instance.skillPickDialog.GetSpecificSkillPickPane(SkillCode.Fighter_Healthy).pickBtn.onClick.Invoke();
        Menus.Instance.skillInfoDialog.skillTrainBtn.trainBtn.onClick.Invoke();
        Skill healthy = fighter.GetSkill(SkillCode.Fighter_Healthy);
        GameStart.RunUntil(() => healthy.level == 1, 300, "the skill learnt");
        Menus.Instance.skillInfoDialog.assignBtn.onClick.Invoke();
        int bonus = (int)healthy.skillDef.GetStatBonus(fighter.level, healthy.level, SkillStatsType.IncHealth);
        Assert.True(bonus > 0);

        // Cleave learnt but left out of its slot: the hero shown again slots it, and the slot opens its info
        Profile.AddSkillScroll(SkillCode.Fighter_Cleave, SkillScrollType.Ancient);
        SkillSlot activeSlot = character.skillSlotManager.GetComponentsInChildren<SkillSlot>()[1];
        activeSlot.skillBtn.onClick.Invoke();
        Menus.Instance.skillPickDialog.GetSpecificSkillPickPane(SkillCode.Fighter_Cleave).pickBtn.onClick.Invoke();
        Menus.Instance.skillInfoDialog.skillTrainBtn.trainBtn.onClick.Invoke();
        Skill cleave = fighter.GetSkill(SkillCode.Fighter_Cleave);
        GameStart.RunUntil(() => cleave.level == 1, 300, "the skill learnt");
        Menus.Instance.skillInfoDialog.BackClicked();
        character.SetHero(UnitCode.Fighter);
        Assert.Equal(SkillCode.Fighter_Cleave, fighter.GetAssignedSkill(AssignedSlot.active2));
        activeSlot.skillBtn.onClick.Invoke();
        Assert.True(Menus.Instance.IsMenuOnTop("SkillInfoDialog"));
        Menus.Instance.skillInfoDialog.BackClicked();

        // the stats panel, the hero opened again from the barracks, shows the bonus on the hero's health
        character.BackClicked();
        Menus.Instance.barracksMenu.GetSpecificBarracksPane(UnitCode.Fighter).GetComponent<Button>().onClick.Invoke();
        character = Menus.Instance.characterMenu;
        character.statsBtn.onClick.Invoke();
        Assert.Equal(hp + "<color=#78DF5A> + " + bonus.ToString("N0") + "</color>", character.statsDisplayPanel.hpTxt.text);

        // the battle's Fighter has it
        Menus.Instance.partyMenu.Open(GameMode.Adventure, 1, Difficulty.Normal);
        Menus.Instance.partyMenu.playBtn.onClick.Invoke();
        Menus.Instance.confirmDialog.yesBtn.onClick.Invoke();
        GameStart.RunUntil(() => Object.FindObjectOfType<BGameControllerView>() != null, 600, "the battle scene");
        BGameControllerView battle = Object.FindObjectOfType<BGameControllerView>();
        GameStart.RunUntil(() => battle.state == BGameState.Playing, 600, "the battle");
        BUnitModel unit = battle.playerTeam.units.Single(u => u.unitModel.unitCode == UnitCode.Fighter).unitModel;
        Assert.Equal(int.Parse(hp, System.Globalization.NumberStyles.Number) + bonus, unit.maxHP);
    }

    [Fact]
    public void TrainingStopsAtTheKeepersLevel_AndHiringNeedsTheGold_AndAnOwnedHeroBoughtAgainGivesASoulStoneAtARisingPrice()
    {
        GameStart.ToMainMenu();
        GameStart.PastTutorial();

        // a hero at the keeper's level does not train: no points are spent
        Menus.Instance.mainMenu.heroesBtn.btn.onClick.Invoke();
        GameStart.Run(30);
        Menus.Instance.barracksMenu.GetSpecificBarracksPane(UnitCode.Fighter).GetComponent<Button>().onClick.Invoke();
        int tp = Profile.trainingPoints;
        Menus.Instance.characterMenu.trainingPanel.trainBtn.onClick.Invoke();
        GameStart.Run(60);
        Assert.Equal(1, (int)Profile.GetHero(UnitCode.Fighter).level);
        Assert.Equal(tp, (int)Profile.trainingPoints);
        Assert.False(Menus.Instance.characterMenu.trainingPanel.trainBtn.interactable);
        Menus.Instance.characterMenu.BackClicked();
        Menus.Instance.barracksMenu.BackClicked();

        // the Cleric is owned: buying it again gives a soul stone; each purchase of the day costs 1.4 times more
        OpenShopTab(Menus.Instance.shopMenu.heroesBtn);
        ShopHeroPane clericPane = Menus.Instance.shopItemMenu.itemParent.GetComponentsInChildren<ShopHeroPane>()[0];
        int price = (int)DataAsset.Instance.def.GetShopItem(90).cost;
        int gold = Profile.gold;
        clericPane.purchaseBtn.onClick.Invoke();
        Assert.Equal(gold - price, (int)Profile.gold);
        Assert.Equal(1, (int)Profile.GetHero(UnitCode.Cleric).soulExperience);
        Assert.Equal(1.4f, Profile.shopData.GetHeroPurchaseCostMultiplier(0), 3);

        // the Barbarian (rare slot) costs more gold than is left: nothing is hired, the not-enough-gold question opens
        Profile.SubtractGold(Profile.gold - 100);
        Menus.Instance.shopItemMenu.itemParent.GetComponentsInChildren<ShopHeroPane>()[2].purchaseBtn.onClick.Invoke();
        Assert.False(Profile.HasHero(UnitCode.Barbarian));
        Assert.Equal(100, (int)Profile.gold);
        Assert.True(Menus.Instance.IsMenuOnTop("ConfirmDialog"));
    }

    /// <summary>Each rarity the shop rolls has a hero on offer, and the tab shows one in each of its slots.</summary>
    static void AHeroInEachSlot(int exceptions)
    {
        GameStart.Run(3);
        Assert.DoesNotContain(UnitCode.None, Profile.shopData.heroesForSale);
        ShopHeroPane[] panes = Menus.Instance.shopItemMenu.itemParent.GetComponentsInChildren<ShopHeroPane>();
        Assert.Equal(3, panes.Length);
        for (int slot = 0; slot < panes.Length; slot++)
            Assert.Equal(DataAsset.Instance.def.GetUnit(Profile.shopData.heroesForSale[slot]).UnitName, panes[slot].titleTxt.text);
        Assert.Equal(exceptions, EngineLoop.exceptionCount);
    }

    [Fact]
    public void TheHeroTabsOffersRefreshedWithGemsTwiceAndAfterADay_EachSlotOffersAHero()
    {
        GameStart.ToMainMenu();
        GameStart.PastTutorial();
        int exceptions = EngineLoop.exceptionCount;
        Profile.AddMetal(1000);
        OpenShopTab(Menus.Instance.shopMenu.heroesBtn);

        // refreshed now with gems, twice, at the price the confirmation names
        for (int refresh = 0; refresh < 2; refresh++)
        {
            int gems = Profile.metal, cost = Profile.shopData.GetRefreshHeroShopCost();
            Menus.Instance.shopItemMenu.refreshHeroesBtn.onClick.Invoke();
            Menus.Instance.buyConfirmDialog.buyBtn.onClick.Invoke();
            Assert.Equal(gems - cost, (int)Profile.metal);
            AHeroInEachSlot(exceptions);
        }

        // a day passes: the offers' reset time falls behind the clock and the next day's offers are rolled
        Profile.shopData.heroResetTime = TimeUtils.ServerTimeUTC.AddMinutes(-1);
        GameStart.Run(30);
        Assert.True(Profile.shopData.heroResetTime > TimeUtils.ServerTimeUTC);
        AHeroInEachSlot(exceptions);
    }

    [Fact]
    public void ASkinForSaleStaysLockedWhenTheStoreAnswersUnpaid_AnOwnedSkinIsWornByTheHero()
    {
        GameStart.ToMainMenu();
        GameStart.PastTutorial();
        int exceptions = EngineLoop.exceptionCount;
        Hero fighter = Profile.GetHero(UnitCode.Fighter);
        Menus.Instance.mainMenu.heroesBtn.btn.onClick.Invoke();
        GameStart.Run(30);
        Menus.Instance.barracksMenu.GetSpecificBarracksPane(UnitCode.Fighter).GetComponent<Button>().onClick.Invoke();
        CharacterMenuMob character = Menus.Instance.characterMenu;

        // the settings' outfit sale offers the Fighter's two skins for real money; the second needs the first
        character.swapSkinBtn.onClick.Invoke();
        GameStart.Run(3);
        CharacterSkinPane[] panes = Menus.Instance.characterSkinsDialog.grid.GetComponentsInChildren<CharacterSkinPane>(); // normal, skin 1, skin 2
        Assert.False(panes[2].buyBtn.interactable);
        int gems = Profile.metal;
        panes[1].buyBtn.onClick.Invoke();
        GameStart.Run(10);
        Assert.False(fighter.skins.Single(skin => skin.skinType == UnitSkin.Skin1).purchased);
        Assert.Equal(UnitSkin.Normal, fighter.equippedSkin);
        Assert.Equal(gems, (int)Profile.metal);
        Menus.Instance.characterSkinsDialog.BackClicked();

        // a skin given as loot is owned: equipped from the dialog, the hero wears it; the second is now for sale
        new LootSkin(UnitCode.Fighter, UnitSkin.Skin1).Apply();
        character.swapSkinBtn.onClick.Invoke();
        GameStart.Run(3);
        panes = Menus.Instance.characterSkinsDialog.grid.GetComponentsInChildren<CharacterSkinPane>();
        panes[1].equipBtn.onClick.Invoke();
        Assert.Equal(UnitSkin.Skin1, fighter.equippedSkin);
        Assert.False(panes[1].equipBtn.interactable);
        Assert.True(panes[2].buyBtn.interactable);
        Assert.Equal(exceptions, EngineLoop.exceptionCount);
    }

    [Fact]
    public void AHeroGainsOneLevelPerLessonKeepingTheRest_ASkillPassesEveryLevelItsExperienceReaches()
    {
        GameStart.ToMainMenu();
        Hero fighter = Profile.GetHero(UnitCode.Fighter);
        int toLevel2 = fighter.GetExperienceForNextLevel();
        int toLevel3 = DataAsset.Instance.def.formulas.GetHeroTraniningPoints(3).tpRequired;

        fighter.AddExperience(toLevel2 + toLevel3 + 5);
        Assert.Equal(2, (int)fighter.level);
        Assert.Equal(toLevel3 + 5, (int)fighter.experience);
        fighter.AddExperience(1);
        Assert.Equal(3, (int)fighter.level);
        Assert.Equal(6, (int)fighter.experience);

        Skill cleave = fighter.GetSkill(SkillCode.Fighter_Cleave);
        SkillDataDef skillData = DataAsset.Instance.def.formulas.skillData;
        int toSkillLevel2 = skillData.GetXPToLevel(1, fighter.Rarity) + skillData.GetXPToLevel(2, fighter.Rarity);
        cleave.AddXP(toSkillLevel2 + 1);
        Assert.Equal(2, (int)cleave.level);
        Assert.Equal(1, (int)cleave.xp);
    }
}
