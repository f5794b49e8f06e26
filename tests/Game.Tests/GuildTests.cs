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
        GameStart.ToMainMenu(device);
        GameStart.PastTutorial();
        TKProfileService.getSingleton().Player.LiNKAccountController.LogPlayerIn(AccountService.SignIn("local", "friend", "Friend"));
        List<string> leaderHears = new List<string>();
        ClanRoomRouter leaderChat = OtherDevicesChat(leaderID, guildID, leaderHears);

        OpenGuilds();
        GuildsMenu guilds = Menus.Instance.guildsMenu;
        guilds.searchInput.text = "keep";
        guilds.goBtn.onClick.Invoke();
        GameStart.Run(5);
        GuildPane found = guilds.content.transform.GetChild(0).GetComponent<GuildPane>();
        Assert.Equal("Keepers", found.nameTxt.text);
        found.viewBtn.onClick.Invoke();
        GameStart.Run(5);
        OtherGuildMenu other = Menus.Instance.otherGuildMenu;
        Assert.Equal(System.Environment.UserName, other.guildLeaderNameTxt.text);
        other.joinBtn.onClick.Invoke();
        GameStart.RunUntil(() => Menus.Instance.IsMenuOnTop("MyGuildMenu"), 100, "the joined guild");
        Assert.Equal(guildID, PlayerProfile.Instance.guildData.guildID);
        Assert.Equal(2, GuildController.guildSystem.GetGuildForID(guildID).numMembers);

        MyGuildMenu myGuild = Menus.Instance.myGuildMenu;
        myGuild.chatInput.text = "hello";
        myGuild.sendBtn.onClick.Invoke();
        Assert.Contains(leaderHears, body => body.Contains("\"text\":\"hello\""));
        leaderChat.SendMessageToRoom("{\"type\":0,\"guildID\":\"" + guildID + "\",\"linkID\":\"" + leaderID + "\",\"name\":\"Leader\",\"text\":\"hi\"}");
        Assert.Contains("Leader: hi", myGuild.chatTxt.text);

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
}
