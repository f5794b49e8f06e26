using Secure;
using Xunit;

public class SpecialModesTests
{
    static void ToBattleModes(int keeperLevel)
    {
        GameStart.ToMainMenu();
        GameStart.PastTutorial();
        Battle.KeeperLevel(keeperLevel);
        Menus.Instance.mainMenu.battleBtn.btn.onClick.Invoke();
    }

    /// <summary>The party menu open: the keeper's heroes dropped into its slots, and play.</summary>
    public static BGameControllerView PlayFromThePartyMenu()
    {
        PressPlay();
        if (Menus.Instance.confirmDialog.gameObject.activeSelf) Menus.Instance.confirmDialog.yesBtn.onClick.Invoke();
        return Battle.Fight();
    }

    static void PressPlay()
    {
        PartyPanel party = Menus.Instance.partyMenu.partyPanel;
        for (int i = 0; i < PlayerProfile.Instance.heroes.Count && i < party.partyPanes.Count; i++)
            party.partyPanes[i].SetUnit(PlayerProfile.Instance.heroes[i]); // what dropping the hero on the slot does
        party.SaveParty();
        Menus.Instance.partyMenu.playBtn.onClick.Invoke();
    }

    [Fact]
    public void TheCatacombsFightARandomTeam_AndTheFightPaysItsLoot_AWinItsEventPoints()
    {
        ToBattleModes(5);
        Menus.Instance.mainMenu.catacombsBtn.btn.onClick.Invoke();
        Assert.True(Menus.Instance.IsMenuOnTop("CatacombsMenu"));
        GameEvent catacombs = PlayerProfile.Instance.gameEventManager.GetActiveGameEvent(SKUEventType.Catacombs);
        int gold = PlayerProfile.Instance.gold, score = catacombs.score;

        Menus.Instance.catacombsMenu.btnEnterTower_Clicked();
        BGameControllerView battle = PlayFromThePartyMenu();

        Assert.Equal(GameMode.Catacombs, battle.gameMode);
        Assert.True(battle.playerTeam.IsAlive() != battle.enemyTeam.IsAlive());
        Assert.Equal(gold + Battle.Gold(battle.combatLoot), (int)PlayerProfile.Instance.gold);
        Assert.Equal(battle.playerTeam.IsAlive(), catacombs.score > score); // a win's event points
    }

    [Fact]
    public void TheWizardsTowerFightsAFloor_AndAClearedFloorsRewardIsCollected()
    {
        ToBattleModes(5);
        Menus.Instance.mainMenu.wizardTowerBtn.btn.onClick.Invoke();
        Assert.True(Menus.Instance.IsMenuOnTop("WizardsTowerMenu"));
        GameEvent tower = PlayerProfile.Instance.gameEventManager.GetActiveGameEvent(SKUEventType.WizardsTower);

        Menus.Instance.wizardsTowerMenu.EnterTower();
        PressPlay();
        Assert.Equal(Localization.Instance.GetText("PartyDlg.WizardTicketsRequired"), Menus.Instance.confirmDialog.descTxt.text); // no ticket yet
        Menus.Instance.confirmDialog.okBtn.onClick.Invoke();
        PlayerProfile.Instance.wizardsTower.nextFreeTicketDate = System.DateTime.MinValue; // the free ticket is due
        GameStart.Run(1);
        Assert.Equal(1, (int)PlayerProfile.Instance.wizardsTower.wizardTowerTickets);

        BGameControllerView battle = PlayFromThePartyMenu();
        Assert.Equal(GameMode.WizardsTower, battle.gameMode);
        Assert.True(battle.playerTeam.IsAlive(), "the first floor is won");
        Assert.Equal(1, (int)tower.score);

        Battle.BackToMenus(battle);
        tower = PlayerProfile.Instance.gameEventManager.GetActiveGameEvent(SKUEventType.WizardsTower);
        Menus.Instance.mainMenu.WizardTowerClicked();
        Assert.True(Menus.Instance.wizardsTowerMenu.btnCollect.gameObject.activeSelf);
        int gold = PlayerProfile.Instance.gold;
        Menus.Instance.wizardsTowerMenu.btnCollect_Clicked();
        while (Menus.Instance.IsMenuOnTop("RewardItemsDialog")) Menus.Instance.rewardItemsDialog.DialogClicked();
        Assert.True(PlayerProfile.Instance.gold > gold);
        Assert.Equal(1, (int)tower.claimedMilestoneCount);
    }

    static void CollectRewards()
    {
        for (int i = 0; i < 20 && Menus.Instance.IsMenuOnTop("RewardItemsDialog"); i++) Menus.Instance.rewardItemsDialog.DialogClicked();
    }

    [Fact]
    public void AFeastInTheFeastHallCostsFoodAndPaysItsLoot_AndTheHallUpgradesForGold()
    {
        GameStart.ToMainMenu();
        GameStart.PastTutorial();
        // below the keeper level that unlocks the hall its button is refused
        Battle.KeeperLevel(DataAsset.Instance.def.formulas.GetFeatureUnlockLordLevel(FeatureUnlockType.FeastHall) - 1);
        Menus.Instance.mainMenu.feastHallBtn.btn.onClick.Invoke();
        Assert.True(Menus.Instance.IsMenuOnTop("ConfirmDialog"));
        Assert.False(Menus.Instance.IsMenuInStack("FeastHallMenu"));
        Menus.Instance.confirmDialog.okBtn.onClick.Invoke();
        Battle.KeeperLevel(FeatureUnlockType.FeastHall);
        Kitchen kitchen = PlayerProfile.Instance.kitchen;
        int food = kitchen.food, tp = PlayerProfile.Instance.trainingPoints, heroic = PlayerProfile.Instance.heroicMissions.pendingPoints;

        int cost = kitchen.GetFeast(FeastType.SmallFeast).GetFeastCost();
        Menus.Instance.mainMenu.feastHallBtn.btn.onClick.Invoke();
        Assert.True(Menus.Instance.IsMenuOnTop("FeastHallMenu"));
        Menus.Instance.feastHallMenu.smallFeastPane.purchaseBtn.onClick.Invoke();
        Assert.True(Menus.Instance.IsMenuOnTop("RewardItemsDialog"));
        CollectRewards();
        Assert.Equal(food - cost, (int)kitchen.food);
        Assert.True(PlayerProfile.Instance.trainingPoints > tp);
        Assert.True(PlayerProfile.Instance.heroicMissions.pendingPoints > heroic);
        Assert.False(kitchen.GetFeast(FeastType.SmallFeast).isAvailable);

        int level = kitchen.level, gold = PlayerProfile.Instance.gold;
        Menus.Instance.feastHallMenu.upgradeBtn.onClick.Invoke();
        Menus.Instance.buyConfirmDialog.buyBtn.onClick.Invoke();
        Assert.Equal(level + 1, (int)kitchen.level);
        Assert.True(PlayerProfile.Instance.gold < gold);

        // the larder upgrade (shop item 120) doubles the storage, as TheHonestMerchant applies its purchase
        int storage = kitchen.GetFoodStorageSize();
        kitchen.SetDoubleMaxFoodStorage(true);
        Assert.Equal(2 * storage, kitchen.GetFoodStorageSize());
    }

    [Fact]
    public void AHeroSentOnAnUnlockedHeroicMissionBringsItsRewardWhenFinished()
    {
        GameStart.ToMainMenu();
        GameStart.PastTutorial();
        Battle.KeeperLevel(FeatureUnlockType.HeroicMissions);
        HeroicMissions missions = PlayerProfile.Instance.heroicMissions;
        missions.AddPendingPoints(60); // earned in battles and feasts
        PlayerProfile.Instance.AddMetal(100);

        Menus.Instance.mainMenu.heroicMissionsBtn.btn.onClick.Invoke();
        HeroicMissionsMenu menu = Menus.Instance.heroicMissionsMenu;
        HeroicMission bronze = missions.missions[0];
        Assert.True(bronze.IsUnlocked());
        menu.bronzeMissionBtn.onClick.Invoke();
        Menus.Instance.chooseUnitDialog.GetSpecificHeroPane(UnitCode.Fighter).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Menus.Instance.heroPickConfirmDialog.confirmBtn.onClick.Invoke();
        Assert.Equal(HeroicMissionStatus.InProgress, bronze.status);
        Assert.True(missions.IsHeroOnMission(UnitCode.Fighter));

        int metal = PlayerProfile.Instance.metal;
        menu.bronzeMissionBtn.onClick.Invoke(); // finish now, for gems
        Menus.Instance.buyConfirmDialog.buyBtn.onClick.Invoke();
        Assert.Equal(HeroicMissionStatus.ReadyForCollection, bronze.status);
        Assert.True(PlayerProfile.Instance.metal < metal);

        LootSet reward = bronze.GetReward();
        menu.bronzeMissionBtn.onClick.Invoke();
        CollectRewards();
        Assert.NotEqual(HeroicMissionStatus.ReadyForCollection, bronze.status);
        Assert.False(missions.IsHeroOnMission(UnitCode.Fighter));
        Assert.True(reward.HasLoot());
    }

    [Fact]
    public void TheBossPortalFightsTheGuildsBoss_AndTheDamageDonePaysItsReward()
    {
        ToBattleModes(5);
        TKProfileService.getSingleton().Player.LiNKAccountController.LogPlayerIn(Servers.AccountService.SignIn("local", "keeper", "Keeper"));
        string guildID = null;
        GuildController.guildSystem.CreateGuild("Portal Keepers", "", GuildStatus.Open, (guild, error) => guildID = guild.guildID);
        GameStart.RunUntil(() => guildID != null, 100, "the guild");

        Menus.Instance.mainMenu.bossPortalBtn.btn.onClick.Invoke();
        GameStart.RunUntil(() => !Menus.Instance.bossPortalMenu.pnlProcessing.gameObject.activeSelf, 100, "the portal's boss");
        Assert.True(Menus.Instance.IsMenuOnTop("BossPortalMenu"));
        int bossHP = SessionData.bossHP, attacks = PlayerProfile.Instance.bossPortal.attacksLeft, gold = PlayerProfile.Instance.gold;
        Assert.True(bossHP > 0);

        Menus.Instance.bossPortalMenu.btnBattle_Clicked();
        BGameControllerView battle = PlayFromThePartyMenu();
        Assert.Equal(GameMode.BossPortal, battle.gameMode);
        Assert.Equal(attacks - 1, (int)PlayerProfile.Instance.bossPortal.attacksLeft);
        Assert.True(SessionData.bossDamage > 0);
        Assert.Equal(gold + Battle.Gold(battle.combatLoot), (int)PlayerProfile.Instance.gold);

        Battle.BackToMenus(battle);
        Menus.Instance.mainMenu.BossPortalClicked();
        GameStart.RunUntil(() => !Menus.Instance.bossPortalMenu.pnlProcessing.gameObject.activeSelf, 100, "the portal's boss");
        Assert.Equal(bossHP - SessionData.bossDamage, SessionData.bossHP);
    }
}
