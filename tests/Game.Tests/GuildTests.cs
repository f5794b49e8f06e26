using System.Collections.Generic;
using Konversi;
using Renromex.Chat;
using Renromex.Chat.Test;
using Secure;
using Servers;
using UnityEngine;
using Xunit;

public class GuildTests
{
    /// <summary>Each test starts the program anew: the guilds the game keeps in a static are not yet read.</summary>
    public GuildTests() { GuildController.guildSystem = new GuildSystem(); }

    /// <summary>The main menu's guild button, past the sign-in the game asks for and the guild terms (13 or older).</summary>
    static void OpenGuilds()
    {
        Menus.Instance.mainMenu.guildsBtn.btn.onClick.Invoke();
        GameStart.Run(2);
        if (TKProfileService.getSingleton().Player.LiNKAccount == null)
        {
            Menus.Instance.confirmDialog.yesBtn.onClick.Invoke();
            GameStart.RunUntil(() => TKProfileService.getSingleton().Player.LiNKAccount != null, 100, "sign-in");
            Menus.Instance.mainMenu.guildsBtn.btn.onClick.Invoke();
            GameStart.Run(2);
        }
        GuildTnCsDialog terms = Menus.Instance.guildTnCsDialog;
        terms.is13Tog.isOn = true;
        terms.storageTog.isOn = true;
        terms.enterGuildsBtn.onClick.Invoke();
        GameStart.RunUntil(() => Menus.Instance.IsMenuOnTop("GuildsMenu"), 100, "guild list");
    }

    /// <summary>A guild another player made on this device's account service (through the game's guild system), then signed out.</summary>
    static string GuildOfAnotherPlayer(string device, string name, GuildStatus status)
    {
        GameStart.ToMainMenu(device);
        TKProfileService.getSingleton().Player.LiNKAccountController.LogPlayerIn(AccountService.SignIn("local", "founder", "Founder"));
        string guildID = null;
        GuildController.guildSystem.CreateGuild(name, "", status, (guild, error) => guildID = guild.guildID);
        GameStart.RunUntil(() => guildID != null, 100, "the other player's guild");
        TKProfileService.getSingleton().LogOut();
        return guildID;
    }

    /// <summary>The second player on that device, past the tutorial and signed in.</summary>
    static void SecondPlayer(string device)
    {
        GameStart.ToMainMenu(device);
        GameStart.PastTutorial();
        TKProfileService.getSingleton().Player.LiNKAccountController.LogPlayerIn(AccountService.SignIn("local", "friend", "Friend"));
        GameStart.Run(2);
    }

    static OtherGuildMenu ViewFoundGuild(string search)
    {
        GuildsMenu guilds = Menus.Instance.guildsMenu;
        guilds.searchInput.text = search;
        guilds.goBtn.onClick.Invoke();
        GameStart.Run(5);
        guilds.content.transform.GetChild(0).GetComponent<GuildPane>().viewBtn.onClick.Invoke();
        GameStart.Run(5);
        return Menus.Instance.otherGuildMenu;
    }

    /// <summary>Another member's device: a chat connection of its own to the guild's room on the chat stand-in.</summary>
    static ClanRoomRouter OtherDevicesChat(string linkID, string guildID, List<string> received)
    {
        GameObject device = new GameObject("other device's chat");
        ClanRoomRouter router = device.AddComponent<ClanRoomRouter>();
        router.linkUserID = linkID;
        router.linkClanID = guildID;
        router.onMessage.AddListener((evt, msg) => received.Add(msg.body));
        ConnectionManager manager = device.AddComponent<ConnectionManager>();
        manager.connection = new Connection { factoryName = typeof(MockServerFactory).Name };
        manager.routers = new AbstractNamespaceRouter[] { router };
        manager.OpenConnection();
        return router;
    }

    [Fact]
    public void OnePlayerCreatesAGuild_ASecondFindsAndJoinsIt_TheyChat_AndTheSecondLeaves()
    {
        string device = GameStart.NewSaveFolder();
        GameStart.ToMainMenu(device);
        GameStart.PastTutorial();
        int cost = DataAsset.Instance.def.formulas.gameConstants.guildCreateCostGold;
        PlayerProfile.Instance.AddGold(cost);
        int gold = PlayerProfile.Instance.gold;
        int exceptions = EngineLoop.exceptionCount;

        OpenGuilds();
        Menus.Instance.guildsMenu.createGuildBtn.onClick.Invoke();
        CreateGuildDialog create = Menus.Instance.createGuildDialog;
        create.nameInput.text = "Keepers";
        create.messageInput.text = "All welcome";
        create.createGoldBtn.onClick.Invoke();
        GameStart.RunUntil(() => Menus.Instance.IsMenuOnTop("MyGuildMenu"), 100, "the new guild");
        string guildID = PlayerProfile.Instance.guildData.guildID;
        string leaderID = TKProfileService.getSingleton().Player.LiNKAccount.ID;
        Assert.Equal(gold - cost, (int)PlayerProfile.Instance.gold);
        Assert.Equal("Keepers", Menus.Instance.myGuildMenu.guildNameTxt.text);

        // The second player on this device: the first signs out, the second signs in on the account page.
        TKProfileService.getSingleton().LogOut();
        SecondPlayer(device);
        List<string> leaderHears = new List<string>();
        ClanRoomRouter leaderChat = OtherDevicesChat(leaderID, guildID, leaderHears);

        OpenGuilds();
        OtherGuildMenu other = ViewFoundGuild("keep");
        Assert.Equal("Keepers", other.guildNameTxt.text);
        Assert.Equal(System.Environment.UserName, other.guildLeaderNameTxt.text);
        other.joinBtn.onClick.Invoke();
        GameStart.RunUntil(() => Menus.Instance.IsMenuOnTop("MyGuildMenu"), 100, "the joined guild");
        Assert.Equal(guildID, PlayerProfile.Instance.guildData.guildID);
        Assert.Equal(2, GuildController.guildSystem.GetGuildForID(guildID).numMembers);

        MyGuildMenu myGuild = Menus.Instance.myGuildMenu;
        myGuild.chatInput.text = "hello";
        myGuild.sendBtn.onClick.Invoke();
        Assert.Contains(leaderHears, body => body.Contains("\"text\":\"hello\""));
        leaderChat.SendMessageToRoom(Line(guildID, "hi"));
        Assert.Contains("Founder: hi", myGuild.chatTxt.text);

        myGuild.optionsBtn.onClick.Invoke();
        Menus.Instance.guildOptionsDialog.leaveGuildBtn.onClick.Invoke();
        Menus.Instance.confirmDialog.yesBtn.onClick.Invoke();
        GameStart.RunUntil(() => PlayerProfile.Instance.guildData.guildID == null, 100, "leaving");
        GameStart.Run(5);
        Assert.Contains(leaderHears, body => body.Contains("Friend left the guild"));
        Assert.Equal(1, GuildController.guildSystem.GetGuildForID(guildID).numMembers);
        Assert.True(Menus.Instance.IsMenuInStack("GuildsMenu"));
        Assert.Equal(exceptions, EngineLoop.exceptionCount);
    }

    [Fact]
    public void AGuildIsNotMadeWithTooLittleGold_NorWithANameAnotherGuildHasInAnyCase_AndNeitherCosts()
    {
        string device = GameStart.NewSaveFolder();
        GuildOfAnotherPlayer(device, "Keepers", GuildStatus.Open);
        SecondPlayer(device);
        int cost = DataAsset.Instance.def.formulas.gameConstants.guildCreateCostGold;
        PlayerProfile.Instance.AddGold(cost - 1 - PlayerProfile.Instance.gold);
        OpenGuilds();
        Menus.Instance.guildsMenu.createGuildBtn.onClick.Invoke();
        CreateGuildDialog create = Menus.Instance.createGuildDialog;
        create.nameInput.text = "KEEPERS";

        create.createGoldBtn.onClick.Invoke();
        GameStart.Run(5);
        Assert.Equal(Localization.Instance.GetText("Game.NotEnoughGold.Title"), Menus.Instance.confirmDialog.descTxt.text);
        Menus.Instance.confirmDialog.noBtn.onClick.Invoke();

        PlayerProfile.Instance.AddGold(1);
        create.createGoldBtn.onClick.Invoke();
        GameStart.Run(5);
        Assert.Equal(Localization.Instance.GetText("CreateGuildDlg.NameTaken"), Menus.Instance.confirmDialog.descTxt.text);
        Assert.Equal(cost, (int)PlayerProfile.Instance.gold);
        Assert.Null(PlayerProfile.Instance.guildData.guildID);
    }

    [Fact]
    public void AGuildThatApprovesItsMembers_TakesAnApplication_WhichGivesNoChatAndCanBeWithdrawn()
    {
        string device = GameStart.NewSaveFolder();
        string guildID = GuildOfAnotherPlayer(device, "Elders", GuildStatus.OpenWithApproval);
        SecondPlayer(device);
        OpenGuilds();
        OtherGuildMenu elders = ViewFoundGuild("elders");
        Assert.False(elders.joinBtn.gameObject.activeSelf);

        elders.applyBtn.onClick.Invoke();
        GameStart.RunUntil(() => Menus.Instance.IsMenuOnTop("MyGuildMenu"), 100, "the applied guild");
        Assert.Equal(guildID, PlayerProfile.Instance.guildData.guildID);
        Assert.False(PlayerProfile.Instance.guildData.IsInGuild());
        Assert.False(Menus.Instance.myGuildMenu.sendBtn.interactable);
        Assert.Equal(1, GuildController.guildSystem.GetGuildForID(guildID).numMembersPending);

        Menus.Instance.myGuildMenu.optionsBtn.onClick.Invoke();
        Menus.Instance.guildOptionsDialog.cancelJoinBtn.onClick.Invoke();
        GameStart.RunUntil(() => PlayerProfile.Instance.guildData.guildID == null, 100, "withdrawing");
        Assert.Equal(0, GuildController.guildSystem.GetGuildForID(guildID).numMembersPending);
        Assert.Equal(0, PlayerProfile.Instance.guildData.guildLeaveCount);
    }

    /// <summary>A chat line as the game's guild chat writes it, from the guild's founder.</summary>
    static string Line(string guildID, string text)
    {
        return "{\"type\":0,\"guildID\":\"" + guildID + "\",\"linkID\":\"founder\",\"name\":\"Founder\",\"text\":\"" + text + "\"}";
    }

    [Fact]
    public void TheGuildChatShowsOnlyItsOwnGuildsLines()
    {
        string device = GameStart.NewSaveFolder();
        string guildID = GuildOfAnotherPlayer(device, "Keepers", GuildStatus.Open);
        SecondPlayer(device);
        ClanRoomRouter founderChat = OtherDevicesChat("founder", guildID, new List<string>());
        OpenGuilds();
        ViewFoundGuild("keepers").joinBtn.onClick.Invoke();
        GameStart.RunUntil(() => Menus.Instance.IsMenuOnTop("MyGuildMenu"), 100, "the joined guild");

        founderChat.SendMessageToRoom(Line("another guild", "elsewhere"));
        founderChat.SendMessageToRoom(Line(guildID, "welcome"));
        Assert.Equal(new[] { "Founder: welcome" }, GuildChatController.Instance.messages.ConvertAll(GuildChatController.GetDisplayText));
    }

    [Fact]
    public void APlayerUnder13JoinsAGuild_ButNeitherSendsNorGetsItsChat()
    {
        string device = GameStart.NewSaveFolder();
        string guildID = GuildOfAnotherPlayer(device, "Keepers", GuildStatus.Open);
        SecondPlayer(device);
        ClanRoomRouter founderChat = OtherDevicesChat("founder", guildID, new List<string>());
        Menus.Instance.mainMenu.guildsBtn.btn.onClick.Invoke();
        GuildTnCsDialog terms = Menus.Instance.guildTnCsDialog;
        terms.is12Tog.isOn = true;
        terms.storageTog.isOn = true;
        terms.enterGuildsBtn.onClick.Invoke();
        Menus.Instance.confirmDialog.okBtn.onClick.Invoke();
        GameStart.Run(5);
        ViewFoundGuild("keepers").joinBtn.onClick.Invoke();
        GameStart.RunUntil(() => Menus.Instance.IsMenuOnTop("MyGuildMenu"), 100, "the joined guild");

        Assert.True(PlayerProfile.Instance.guildData.IsInGuild());
        Assert.False(Menus.Instance.myGuildMenu.sendBtn.interactable);
        founderChat.SendMessageToRoom(Line(guildID, "welcome"));
        Assert.Empty(GuildChatController.Instance.messages);
    }

    [Fact]
    public void APlayerWhoLeftJoinsAgainInTheSameSession_AndChatsAgain()
    {
        string device = GameStart.NewSaveFolder();
        string guildID = GuildOfAnotherPlayer(device, "Keepers", GuildStatus.Open);
        SecondPlayer(device);
        ClanRoomRouter founderChat = OtherDevicesChat("founder", guildID, new List<string>());
        OpenGuilds();
        int exceptions = EngineLoop.exceptionCount;
        for (int join = 0; join < 2; join++)
        {
            if (join > 0)
            {
                Menus.Instance.myGuildMenu.optionsBtn.onClick.Invoke();
                Menus.Instance.guildOptionsDialog.leaveGuildBtn.onClick.Invoke();
                Menus.Instance.confirmDialog.yesBtn.onClick.Invoke();
                GameStart.RunUntil(() => Menus.Instance.IsMenuInStack("GuildsMenu"), 100, "leaving");
                Menus.Instance.confirmDialog.okBtn.onClick.Invoke();
            }
            ViewFoundGuild("keepers").joinBtn.onClick.Invoke();
            GameStart.RunUntil(() => Menus.Instance.IsMenuOnTop("MyGuildMenu"), 100, "the joined guild");
        }
        founderChat.SendMessageToRoom(Line(guildID, "welcome back"));
        Assert.Contains("Founder: welcome back", Menus.Instance.myGuildMenu.chatTxt.text);
        Assert.Equal(1, PlayerProfile.Instance.guildData.guildLeaveCount);
        Assert.Equal(exceptions, EngineLoop.exceptionCount);
    }

    [Fact]
    public void AMemberPutsGuildMarksIntoAShopItem_AndClaimsIt_PayingOnlyItsPrice()
    {
        string device = GameStart.NewSaveFolder();
        GuildOfAnotherPlayer(device, "Keepers", GuildStatus.Open);
        SecondPlayer(device);
        OpenGuilds();
        ViewFoundGuild("keepers").joinBtn.onClick.Invoke();
        GameStart.RunUntil(() => Menus.Instance.IsMenuOnTop("MyGuildMenu"), 100, "the joined guild");
        PlayerProfile.Instance.shownGuildMarksInfo = true;
        PlayerProfile.Instance.heroBattleData.AddGuildMarks(150);
        int portals = PlayerProfile.Instance.rewardItems.heroPortals.Count;
        int exceptions = EngineLoop.exceptionCount;

        Menus.Instance.myGuildMenu.guildShopBtn.onClick.Invoke();
        GuildShopMenu shop = Menus.Instance.guildShopMenu;
        GameStart.RunUntil(() => shop.content.transform.childCount > 0, 100, "the shop's items");
        GuildShopPane pane = shop.content.transform.GetChild(0).GetComponent<GuildShopPane>();
        Assert.Equal("fixedGuildShopItem3", pane.guildShopItem.skuID);
        pane.assignButton.onClick.Invoke();
        GameStart.RunUntil(() => pane.guildShopItem.ReadyToClaim(), 100, "the item's price paid in");
        Assert.Equal(50, (int)PlayerProfile.Instance.heroBattleData.guildMarks);

        pane.claimBtn.onClick.Invoke();
        for (int i = 0; i < 10 && Menus.Instance.IsMenuOnTop("RewardItemsDialog"); i++) Menus.Instance.rewardItemsDialog.DialogClicked();
        Assert.Equal(portals + 3, PlayerProfile.Instance.rewardItems.heroPortals.Count);
        Assert.False(pane.guildShopItem.ReadyToClaim());
        Assert.Equal(exceptions, EngineLoop.exceptionCount);
    }
}
