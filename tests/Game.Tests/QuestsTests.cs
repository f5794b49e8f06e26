using System;
using System.Linq;
using Secure;
using UnityEngine;
using Xunit;

public class QuestsTests
{
    static PlayerProfile Profile { get { return PlayerProfile.Instance; } }

    static void ClickThroughRewards()
    {
        for (int i = 0; i < 10 && Menus.Instance.IsMenuOnTop("RewardItemsDialog"); i++)
        {
            Menus.Instance.rewardItemsDialog.DialogClicked();
            GameStart.Run(3);
        }
    }

    static QuestsListDialog OpenQuestList(QuestsPane pane)
    {
        Menus.Instance.mainMenu.questsBtn.btn.onClick.Invoke();
        pane.openListBtn.onClick.Invoke();
        GameStart.Run(3);
        return Menus.Instance.questsListDialog;
    }

    [Fact]
    public void AQuestProgressesAndPaysOnClaim_Once()
    {
        GameStart.ToMainMenu();
        GameStart.PastTutorial();
        Battle.KeeperLevel(FeatureUnlockType.Quests);
        Quest newHero = Profile.quests.GetStandardQuests().Single(quest => quest.QuestDef.questCode == QuestCode.NewHero);
        Assert.False(newHero.CanClaim());

        Profile.AddHero(UnitCode.Pirate);
        Profile.quests.HeroHired(); // as the shop's hero pane reports a hire
        Assert.True(newHero.CanClaim());

        Quest2RecordPanel record = OpenQuestList(Menus.Instance.questsMenu.standardQuestsPane).GetComponentsInChildren<Quest2RecordPanel>().Single(panel => panel.quest == newHero);
        int gems = Profile.metal;
        record.RunAction(); // the collect button's call, wired in its prefab
        Assert.True(Menus.Instance.IsMenuOnTop("QuestRewardDialog"));
        for (int i = 0; i < 5 && Menus.Instance.IsMenuOnTop("QuestRewardDialog"); i++) Menus.Instance.questRewardDialog.collectBtn.onClick.Invoke();

        Assert.Equal(gems + 20, (int)Profile.metal);
        Assert.True(newHero.claimed);
        Assert.False(newHero.CanClaim());
    }

    [Fact]
    public void MailIsDeliveredThroughTheAccount_AndClaimedOnce()
    {
        GameStart.ToMainMenu();
        GameStart.PastTutorial();
        Battle.KeeperLevel(FeatureUnlockType.Quests);
        GameStart.Run(200);
        Assert.Empty(Profile.mailbox.GetAllMail()); // no account, no mail

        Menus.Instance.loginPromptDialog.Open();
        Menus.Instance.loginPromptDialog.loginBtn.onClick.Invoke();
        GameStart.RunUntil(() => Profile.mailbox.GetAllMail().Count == 1, 3000, "the mail");
        Assert.NotNull(TKProfileService.getSingleton().Player.LiNKAccount);

        MailPane pane = OpenQuestList(Menus.Instance.questsMenu.mailQuestsPane).GetComponentsInChildren<MailPane>().Single();
        pane.viewBtn.onClick.Invoke();
        MailDialog mail = Menus.Instance.mailDialog;
        Assert.True(Menus.Instance.IsMenuOnTop("MailDialog") && mail.collectBtn.gameObject.activeSelf);
        Assert.Equal("Welcome, Keeper", mail.headingTxt.text); // the settings' welcome mail
        int gold = Profile.gold, gems = Profile.metal;
        mail.collectBtn.onClick.Invoke();
        ClickThroughRewards();
        Assert.Equal(gold + 500, (int)Profile.gold);
        Assert.Equal(gems + 10, (int)Profile.metal);
        Assert.False(mail.collectBtn.gameObject.activeSelf);

        mail.collectBtn.onClick.Invoke();
        ClickThroughRewards();
        GameStart.Run(1900); // the postman calls again a minute later
        Assert.Equal(gold + 500, (int)Profile.gold);
        Assert.Single(Profile.mailbox.GetAllMail());
    }

    [Fact]
    public void TheDailyRewardIsTakenOnceADay()
    {
        GameStart.ToMainMenu();
        GameStart.PastTutorial();
        Battle.KeeperLevel(FeatureUnlockType.DailyReward);
        Assert.True(Profile.dailyRewards.HasDailyReward());

        // the running daily rewards event shows its pane in the event panel, whose button opens the dialog
        GameStart.Run(40);
        Menus.Instance.eventPanel.content.GetComponentsInChildren<DailyRewardsEventPane>().Single().goBtn.onClick.Invoke();
        DailyRewardsDialog dialog = Menus.Instance.dailyRewardsDialog;
        Assert.True(Menus.Instance.IsMenuOnTop("DailyRewardsDialog"));
        Assert.True(dialog.collectBtn.gameObject.activeSelf);
        int gold = Profile.gold;
        dialog.collectBtn.onClick.Invoke();
        dialog.GetComponentsInChildren<DailyRewardPane>()[0].CollectAnimFinished(); // the collect animation's event
        ClickThroughRewards();
        Assert.Equal(gold + 100, (int)Profile.gold);
        Assert.Equal(1, Profile.dailyRewards.daysInARow);
        Assert.InRange(Profile.dailyRewards.nextDayTime, TimeUtils.ServerTimeUTC, TimeUtils.ServerTimeUTC.AddDays(1)); // the next day's start
        Assert.False(Profile.dailyRewards.HasDailyReward());

        dialog = Menus.Instance.dailyRewardsDialog; // a closed screen is made anew
        dialog.Open();
        Assert.False(dialog.collectBtn.gameObject.activeSelf);
        Assert.True(dialog.collectedObj.activeSelf);
        dialog.backBtn.onClick.Invoke();
        Assert.False(Menus.Instance.IsMenuInStack("DailyRewardsDialog"));
        Assert.Equal(gold + 100, (int)Profile.gold);
    }

    /// <summary>What an adventure drop can add to: scrolls, equipment, components, units, soul stones, points.</summary>
    static long Holdings()
    {
        return Profile.skillScrolls.Sum(scroll => (long)scroll.quantity) + Profile.weapons.Count + Profile.armors.Count + Profile.monsters.Count
            + Profile.towerDefenses.Count + Profile.crafting.craftingComponentInv.Sum(c => (long)c.qty) + Profile.soulStones.Sum(s => (long)s.qty)
            + Profile.skillPoints + Profile.gold + Profile.trainingPoints + Profile.artisanPoints;
    }

    [Fact]
    public void AKeepersChestBoughtInTheShopOpensIntoItsLoot()
    {
        GameStart.ToMainMenu();
        GameStart.PastTutorial();
        Profile.AddGold(5000);
        Menus.Instance.topBar.shopBtn.onClick.Invoke();
        Menus.Instance.shopMenu.chestsBtn.onClick.Invoke();
        ShopBasicPane chest = Menus.Instance.shopItemMenu.itemParent.GetComponentsInChildren<ShopBasicPane>()
            .Single(pane => pane.GetType() == typeof(ShopBasicPane) && pane.titleTxt.text == DataAsset.Instance.def.GetShopItem(55).ItemName);
        int gold = Profile.gold;

        chest.purchaseBtn.onClick.Invoke();
        Menus.Instance.buyConfirmDialog.buyBtn.onClick.Invoke();
        Assert.Equal(gold - 5000, (int)Profile.gold);
        ChestOpenDialog dialog = Menus.Instance.chestOpenDialog;
        Assert.True(Menus.Instance.IsMenuOnTop("ChestOpenDialog"));
        LootSet loot = Profile.rewardItems.unclaimedTreasureChests.Single().lootSet;
        Assert.NotEmpty(loot.loot);
        Assert.DoesNotContain(loot.loot, item => item.GetLootType() == LootType.RandomAdventureLootDrop); // rolled into real items
        long holdings = Holdings();

        dialog.DialogClicked(); // opens the chest
        dialog.chestOpen.OpenAnimationFinished(); // the opening animation's event
        for (int i = 0; i < 10 && Menus.Instance.IsMenuOnTop("ChestOpenDialog"); i++) dialog.DialogClicked();

        Assert.NotEqual(holdings, Holdings());
        Assert.Empty(Profile.rewardItems.unclaimedTreasureChests);
        Assert.False(Menus.Instance.IsMenuInStack("ChestOpenDialog"));
    }

    [Fact]
    public void AHeroPortalFromLootOpensIntoItsHero_OrItsSoulStoneWhenOwned()
    {
        GameStart.ToMainMenu();
        GameStart.PastTutorial();
        int exceptions = EngineLoop.exceptionCount;
        LootSet loot = new LootSet(false, AnalyticsManager.LootSources.Shop); // as a reward's "heroportal" grants it
        loot.AddHeroPortal(HeroRewardType.HeroPrison, 1);
        loot.Apply();
        UnitCode heroCode = Profile.rewardItems.heroPortals.Single().heroCode;
        Hero owned = Profile.GetHero(heroCode);
        int souls = owned == null ? -1 : owned.soulExperience + owned.soulStones;

        GameStart.Run(3); // the game opens the portal dialog by itself
        HeroPortalDialog dialog = Menus.Instance.heroPortalDialog;
        Assert.True(Menus.Instance.IsMenuOnTop("HeroPortalDialog"));
        dialog.DialogClicked(); // throws the stone
        dialog.heroPrison.OnOpenAnimFinished(); // the opening animation's event
        dialog.DialogClicked();

        Hero hero = Profile.GetHero(heroCode);
        Assert.NotNull(hero);
        Assert.Equal(souls + 1, hero.soulExperience + hero.soulStones); // a new hero has none
        Assert.Empty(Profile.rewardItems.heroPortals);
        Assert.False(Menus.Instance.IsMenuInStack("HeroPortalDialog"));
        Assert.Equal(exceptions, EngineLoop.exceptionCount);
    }

    static LootSet RollAdventureDrops(int count)
    {
        LootSet drops = new LootSet(true, AnalyticsManager.LootSources.Shop);
        drops.loot.Add(new LootRandomAdventureLootDrop(count));
        return drops.Convert(LootSetConvertConfig.CreateDefault());
    }

    [Fact]
    public void AdventureDropsAreScrollsForANewKeeper_ThenFollowTheWeights_DroppedGearStaysNearTheKeepersLevel_AndAHeroDroppedTwiceComesOnce()
    {
        GameStart.ToMainMenu();
        GameStart.PastTutorial();
        LootFormulaDef loot = DataAsset.Instance.def.loot;
        Assert.All(RollAdventureDrops(20).loot, item => Assert.Equal(LootType.FixedSkillScroll, item.GetLootType()));
        Assert.Equal(1 + 3, loot.RollEquipmentLevel(40, 1, 50)); // keeper level 1: gear at most 3 levels above

        HeroesTests.KeeperLevel(6);
        LootType[] types = RollAdventureDrops(300).loot.Select(item => item.GetLootType()).Distinct().ToArray();
        Assert.Contains(LootType.FixedSkillScroll, types);
        Assert.Contains(LootType.Component, types);
        Assert.DoesNotContain(LootType.Monster, types);   // before keeper level 10
        Assert.DoesNotContain(LootType.Recipe, types); // before the recipe adventure is won
        Assert.DoesNotContain(LootType.RandomAdventureLootDrop, types);

        // two soul stone drops for a hero not yet owned: the first brings the hero, the second its stone
        LootSet stones = new LootSet(true, AnalyticsManager.LootSources.Shop);
        stones.loot.Add(new LootSoulStone(UnitCode.Archer, 1));
        stones.loot.Add(new LootSoulStone(UnitCode.Archer, 1));
        LootSet converted = stones.Convert(LootSetConvertConfig.CreateDefault());
        Assert.Contains(converted.loot, item => item.GetLootType() == LootType.Hero);
        Assert.Contains(converted.loot, item => item.GetLootType() == LootType.SoulStone && item.GetQuantity() == 1);

        // a soul stone dropped for an owned hero who already holds the stones for every soul level is sold for gold
        foreach (Hero hero in Profile.heroes) Profile.AddSoulStone(hero.unitCode, DataAsset.Instance.def.formulas.soulStone.GetTotalSoulStonesToMaxSoulLevel());
        LootSet sold = RollAdventureDrops(300);
        Assert.Contains(sold.loot, item => item.GetLootType() == LootType.Gold);
        Assert.DoesNotContain(sold.loot, item => item is LootSoulStone stone && stone.qty > 0 && Profile.HasHero(stone.heroCode));

        ComponentWeight hardwood = loot.componentWeights[0];
        Assert.Equal(4, hardwood.GetQty(12)); // 1 + 12/5, rounded up
        Assert.Equal(hardwood.maxQty, hardwood.GetQty(500));
    }
}
