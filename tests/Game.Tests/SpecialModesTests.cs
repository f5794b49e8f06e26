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

    static BGameControllerView PlayFromThePartyMenu()
    {
        PartyPanel party = Menus.Instance.partyMenu.partyPanel;
        for (int i = 0; i < PlayerProfile.Instance.heroes.Count && i < party.partyPanes.Count; i++)
            party.partyPanes[i].SetUnit(PlayerProfile.Instance.heroes[i]); // what dropping the hero on the slot does
        party.SaveParty();
        Menus.Instance.partyMenu.playBtn.onClick.Invoke();
        if (Menus.Instance.confirmDialog.gameObject.activeSelf) Menus.Instance.confirmDialog.yesBtn.onClick.Invoke();
        return Battle.Fight();
    }

    [Fact]
    public void TheCatacombsFightARandomTeam_AndAWinPaysItsLootAndEventPoints()
    {
        ToBattleModes(5);
        Menus.Instance.mainMenu.catacombsBtn.btn.onClick.Invoke();
        Assert.True(Menus.Instance.IsMenuOnTop("CatacombsMenu"));
        GameEvent catacombs = PlayerProfile.Instance.gameEventManager.GetActiveGameEvent(SKUEventType.Catacombs);
        int gold = PlayerProfile.Instance.gold, score = catacombs.score;

        Menus.Instance.catacombsMenu.btnEnterTower_Clicked();
        BGameControllerView battle = PlayFromThePartyMenu();

        Assert.Equal(GameMode.Catacombs, battle.gameMode);
        Assert.True(battle.playerTeam.IsAlive() && !battle.enemyTeam.IsAlive(), "the party wins");
        Assert.Equal(gold + Battle.Gold(battle.combatLoot), (int)PlayerProfile.Instance.gold);
        Assert.True(catacombs.score > score);
    }

    [Fact]
    public void TheWizardsTowerFightsAFloor_AndAClearedFloorsRewardIsCollected()
    {
        ToBattleModes(5);
        Menus.Instance.mainMenu.wizardTowerBtn.btn.onClick.Invoke();
        Assert.True(Menus.Instance.IsMenuOnTop("WizardsTowerMenu"));
        GameEvent tower = PlayerProfile.Instance.gameEventManager.GetActiveGameEvent(SKUEventType.WizardsTower);

        Menus.Instance.wizardsTowerMenu.EnterTower();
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
}
