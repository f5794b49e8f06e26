using System.Linq;
using Secure;
using UnityEngine;
using Xunit;

public class EventsTests
{
    static PlayerProfile Profile { get { return PlayerProfile.Instance; } }

    static void UseScroll(SkillScrollType type)
    {
        Profile.AddSkillScroll(SkillCode.Fighter_Cleave, type);
        Profile.TeachSkillScrollToHero(Profile.GetSkillScroll(SkillCode.Fighter_Cleave, type), true);
    }

    [Fact]
    public void AnEventActiveByTheServerTimeShowsAndPaysItsMilestone_OneThatHasEndedDoesNot()
    {
        GameStart.ToMainMenu();
        GameStart.PastTutorial();
        HeroesTests.KeeperLevel(2); // events show once quests are unlocked
        int exceptions = EngineLoop.exceptionCount;
        GameStart.Run(60);

        // the settings hold a scroll event running now and a gold event that ended: only the first shows
        EventPanelNew panel = Menus.Instance.eventPanel;
        Assert.True(panel.hideMe.activeSelf);
        PassiveEventPane pane = panel.content.GetComponentsInChildren<PassiveEventPane>().Single();
        Assert.Equal(PassiveEventType.SkillScrolls, pane.passiveEventType);

        // a scroll used counts towards its first milestone
        UseScroll(SkillScrollType.Standard);
        Profile.SubtractGold(1000);
        Assert.Equal(1, Profile.passiveEvents.eventData.Single().score);
        GameStart.Run(40);
        Assert.EndsWith(": 1/1", pane.desc.text);

        pane.goBtn.onClick.Invoke();
        PassiveEventsMenu menu = Menus.Instance.passiveEventsMenu;
        Assert.True(Menus.Instance.IsMenuOnTop("PassiveEventsMenu") && menu.claimBtn.interactable);
        int gold = Profile.gold;
        menu.claimBtn.onClick.Invoke();
        for (int i = 0; i < 10 && Menus.Instance.IsMenuOnTop("RewardItemsDialog"); i++) Menus.Instance.rewardItemsDialog.DialogClicked();
        Assert.Equal(gold + 300, (int)Profile.gold);
        Assert.False(menu.claimBtn.interactable); // the next milestone is five scrolls away
        menu.backBtn.onClick.Invoke();

        // the ended event opens no menu
        Menus.Instance.passiveEventsMenu.Open(PassiveEventType.Gold);
        Assert.False(Menus.Instance.IsMenuInStack("PassiveEventsMenu"));
        Assert.True(Menus.Instance.IsMenuOnTop("ConfirmDialog"));
        Menus.Instance.confirmDialog.okBtn.onClick.Invoke();

        // from keeper level 5 the news pane shows: its banners are those of the running events
        HeroesTests.KeeperLevel(5);
        GameStart.Run(40);
        NewsEventPane news = panel.content.GetComponentsInChildren<NewsEventPane>().Single();
        news.goBtn.onClick.Invoke();
        Assert.Equal("1/1", Menus.Instance.newsEventDialog.pageTxt.text);
        Menus.Instance.newsEventDialog.goBtn.onClick.Invoke();
        Assert.True(Menus.Instance.IsMenuOnTop("PassiveEventsMenu"));
        Assert.Equal(exceptions, EngineLoop.exceptionCount);
    }

    [Fact]
    public void MilestonesAreClaimedInOrder_AnAncientScrollCountsThree_AndNothingCountsBeforeQuestsUnlock()
    {
        GameStart.ToMainMenu();
        GameStart.PastTutorial();
        UseScroll(SkillScrollType.Standard);
        Assert.Empty(Profile.passiveEvents.eventData);

        HeroesTests.KeeperLevel(2);
        UseScroll(SkillScrollType.Ancient);
        UseScroll(SkillScrollType.Ancient);
        Assert.Equal(6, Profile.passiveEvents.eventData.Single().score);
        Assert.Equal(2, Profile.passiveEvents.GetClaimableRewardCount(PassiveEventType.SkillScrolls)); // 1 and 5 reached, 15 not

        Menus.Instance.passiveEventsMenu.Open(PassiveEventType.SkillScrolls);
        PassiveEventsMenu menu = Menus.Instance.passiveEventsMenu;
        int gold = Profile.gold, gems = Profile.metal;
        menu.claimBtn.onClick.Invoke();
        for (int i = 0; i < 10 && Menus.Instance.IsMenuOnTop("RewardItemsDialog"); i++) Menus.Instance.rewardItemsDialog.DialogClicked();
        Assert.Equal(gold + 300, (int)Profile.gold); // the first milestone first
        Assert.Equal(gems, (int)Profile.metal);
        menu.claimBtn.onClick.Invoke();
        for (int i = 0; i < 10 && Menus.Instance.IsMenuOnTop("RewardItemsDialog"); i++) Menus.Instance.rewardItemsDialog.DialogClicked();
        Assert.Equal(gems + 10, (int)Profile.metal);
        Assert.Equal(0, Profile.passiveEvents.GetClaimableRewardCount(PassiveEventType.SkillScrolls));
        Assert.False(menu.claimBtn.interactable);
    }

    [Fact]
    public void AMailHoldingPointsOfTwoEvents_GivesEachEventItsOwnPoints()
    {
        GameStart.ToMainMenu();
        GameStart.PastTutorial();
        GameEvent catacombs = Profile.gameEventManager.GetActiveGameEvent(SKUEventType.Catacombs);
        GameEvent tower = Profile.gameEventManager.GetActiveGameEvent(SKUEventType.WizardsTower);
        int catacombsScore = catacombs.score, towerScore = tower.score;

        LootSet loot = new LootSet(false, AnalyticsManager.LootSources.Gift);
        loot.AddEventPoints(SKUEventType.Catacombs, 5);
        loot.AddEventPoints(SKUEventType.WizardsTower, 3);
        BaseMail mail = new BaseMail();
        mail.Init("Event points", "", loot);
        Profile.mailbox.AddRewardMail(mail);
        Menus.Instance.mailDialog.Open(mail); // the mail pane's view button
        Menus.Instance.mailDialog.collectBtn.onClick.Invoke();
        for (int i = 0; i < 10 && Menus.Instance.IsMenuOnTop("RewardItemsDialog"); i++) Menus.Instance.rewardItemsDialog.DialogClicked();
        Assert.Equal(catacombsScore + 5, (int)catacombs.score);
        Assert.Equal(towerScore + 3, (int)tower.score);
    }
}
