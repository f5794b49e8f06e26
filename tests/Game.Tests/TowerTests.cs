using Secure;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Linq;
using Xunit;

public class TowerTests
{
    /// <summary>Drags a unit from the tower menu's unit list onto a defence slot of the floor shown, as the
    /// event system does with the pointer.</summary>
    static void DragIntoTower(Unit unit, int slot)
    {
        TowerMenuNew menu = Menus.Instance.towerMenu;
        UnitPane source = System.Array.Find(menu.towerUnitPanel.GetComponentsInChildren<UnitPane>(true), pane => pane.unit == unit);
        TowerDefencePane target = menu.GetComponentsInChildren<TowerDefencePane>(true)[slot];
        PointerEventData drag = new PointerEventData(EventSystem.current) { pointerDrag = source.gameObject };
        source.OnBeginDrag(drag);
        target.OnDrop(drag);
        source.OnEndDrag(drag);
    }

    [Fact]
    public void AHeroPlacedInTheTowerDefendsItsFirstFloor_AndTheNextStartLoadsIt()
    {
        string device = GameStart.NewSaveFolder();
        GameStart.ToMainMenu(device);
        GameStart.PastTutorial();
        Battle.KeeperLevel(FeatureUnlockType.Tower);
        Menus.Instance.mainMenu.battleBtn.btn.onClick.Invoke();
        Menus.Instance.mainMenu.towerBtn.btn.onClick.Invoke();
        Assert.True(Menus.Instance.IsMenuOnTop("TowerMenuNew"));
        GameStart.Run(30); // the unit list fills one pane a frame

        Hero fighter = PlayerProfile.Instance.GetHero(UnitCode.Fighter);
        DragIntoTower(fighter, 0);
        Assert.Equal(fighter, PlayerProfile.Instance.tower.GetHeroOnFloor(0));
        Menus.Instance.towerMenu.backBtn.onClick.Invoke();
        GameStart.Run(200);

        GameStart.ToMainMenu(device);
        Assert.Equal(UnitCode.Fighter, PlayerProfile.Instance.tower.GetHeroOnFloor(0).unitCode);
    }

    [Fact]
    public void ASecondFloorIsRefusedBelowItsKeeperLevel_AndBoughtForItsGoldAtIt()
    {
        GameStart.ToMainMenu();
        GameStart.PastTutorial();
        int exceptions = EngineLoop.exceptionCount;
        int floorLevel = DataAsset.Instance.def.formulas.GetFeatureUnlockLordLevel(FeatureUnlockType.Tower, 2);
        Assert.True(floorLevel > 4, "the second floor unlocks at a keeper level past the tower's");
        Battle.KeeperLevel(floorLevel - 1);
        Menus.Instance.mainMenu.battleBtn.btn.onClick.Invoke();
        Menus.Instance.mainMenu.towerBtn.btn.onClick.Invoke();
        GameStart.Run(30);
        FloorNavPanel floors = Menus.Instance.towerMenu.floorNavPanel;
        Tower tower = PlayerProfile.Instance.tower;
        int gold = PlayerProfile.Instance.gold;

        // below its keeper level: refused with a notice, nothing bought
        floors.addFloorBtn.onClick.Invoke();
        Assert.True(Menus.Instance.IsMenuOnTop("ConfirmDialog"));
        Assert.False(Menus.Instance.confirmDialog.yesBtn.gameObject.activeSelf);
        Menus.Instance.confirmDialog.okBtn.onClick.Invoke();
        Assert.Equal(1, tower.NumberOfUnlockedFloors());
        Assert.Equal(gold, (int)PlayerProfile.Instance.gold);

        // at it: bought for the first tower level's gold
        Battle.KeeperLevel(floorLevel);
        gold = PlayerProfile.Instance.gold;
        int cost = DataAsset.Instance.def.GetUpgrade(UpgradeType.TowerLevel).GetUpgradeLevel(0).goldCost;
        floors.addFloorBtn.onClick.Invoke();
        Menus.Instance.confirmDialog.yesBtn.onClick.Invoke();
        Assert.Equal(2, tower.NumberOfUnlockedFloors());
        Assert.Equal(gold - cost, (int)PlayerProfile.Instance.gold);
        Assert.Equal(1, floors.GetCurrFloor());
        Assert.Equal(exceptions, EngineLoop.exceptionCount);
    }

    /// <summary>A keeper on this device's account service: signed in, a hero in the tower's first floor, the tower
    /// hosted for raids as leaving the tower menu does.</summary>
    static void KeeperWithATower(string device, string id, UnitCode defender)
    {
        GameStart.ToMainMenu(device);
        GameStart.PastTutorial();
        Battle.KeeperLevel(FeatureUnlockType.Tower);
        TKProfileService.getSingleton().Player.LiNKAccountController.LogPlayerIn(Servers.AccountService.SignIn("local", id, id));
        GameStart.Run(5);
        Menus.Instance.mainMenu.TowerClicked();
        GameStart.Run(30);
        DragIntoTower(PlayerProfile.Instance.GetHero(defender), 0);
        Menus.Instance.towerMenu.backBtn.onClick.Invoke();
        GameStart.RunUntil(() => PlayerProfile.Instance.tower.pvpData.IsMatchIDSet(), 100, "the hosted tower");
    }

    [Fact]
    public void ARaidOnAnotherKeepersTowerEndsWithTrophiesTheLeaderboardRanks_AndItsReplayEndsTheSame()
    {
        string device = GameStart.NewSaveFolder();
        KeeperWithATower(device, "defender", UnitCode.Mage);
        TKProfileService.getSingleton().LogOut();
        KeeperWithATower(device, "raider", UnitCode.Cleric);
        foreach (Hero hero in PlayerProfile.Instance.heroes) hero.level = 10; // the raid is won, so it scores

        Menus.Instance.mainMenu.PvpClicked();
        Menus.Instance.pvpMenu.attackMainBtn.onClick.Invoke();
        GameStart.RunUntil(() => PlayerProfile.Instance.tower.HasTowerMatch(), 100, "the defender's tower found");
        Assert.Equal("defender", PlayerProfile.Instance.tower.towerMatch.hostName);
        Tower tower = PlayerProfile.Instance.tower;
        int attacks = tower.attacksLeft;
        tower.attacksLeft = 0; // the day's attacks used: the raid is refused, more attacks are offered
        Menus.Instance.towerAttackMenu.attackPlayerPane.attackBtn.onClick.Invoke();
        Assert.True(Menus.Instance.IsMenuOnTop("BuyConfirmDialog"));
        Menus.Instance.buyConfirmDialog.backBtn.onClick.Invoke();
        tower.attacksLeft = attacks;
        Menus.Instance.towerAttackMenu.attackPlayerPane.attackBtn.onClick.Invoke();
        BGameControllerView raid = SpecialModesTests.PlayFromThePartyMenu();
        Assert.Equal(GameMode.AttackTower, raid.gameMode);
        Assert.Equal(attacks - 1, (int)tower.attacksLeft); // the raid takes one of the day's attacks
        bool won = raid.playerTeam.IsAlive();
        int[] hp = Battle.HitPoints(raid);

        BattleHistory history = PlayerProfile.Instance.tower.pvpData.attackResultHistory[0];
        Assert.Equal(won, history.won);
        GameEvent raids = PlayerProfile.Instance.gameEventManager.GetActiveGameEvent(SKUEventType.AttackTower);
        Assert.Equal(PlayerProfile.Instance.tower.pvpData.trophies, (int)raids.score);
        Battle.BackToMenus(raid);
        Menus.Instance.mainMenu.PvpClicked();
        Menus.Instance.pvpMenu.attackTopBtn.onClick.Invoke();
        GameStart.RunUntil(() => Menus.Instance.topAttackersDialog.playerPane.gameObject.activeSelf, 100, "the raider's rank");
        Assert.Equal("1st", Menus.Instance.topAttackersDialog.playerPane.positionTxt.text);
        Menus.Instance.topAttackersDialog.weeklyPrizesBtn.onClick.Invoke();
        GameStart.RunUntil(() => Menus.Instance.weeklyPrizesDialog.youObj.activeSelf, 100, "the raider's prize");
        Assert.True(Menus.Instance.weeklyPrizesDialog.content.GetComponentInChildren<WeeklyPrizePane>().glowObj.activeSelf); // the top bracket's

        Menus.Instance.weeklyPrizesDialog.backBtn.onClick.Invoke();
        Menus.Instance.topAttackersDialog.backBtn.onClick.Invoke();
        Menus.Instance.pvpMenu.attackHistoryBtn.onClick.Invoke();
        Menus.Instance.battleHistoryDialog.content.GetComponentInChildren<BattleHistoryPane>().replayBtn.onClick.Invoke();
        BGameControllerView replay = Battle.Fight();
        Assert.True(replay.IsReplay());
        Assert.Equal(won, replay.playerTeam.IsAlive());
        Assert.Equal(hp, Battle.HitPoints(replay));
    }
}
