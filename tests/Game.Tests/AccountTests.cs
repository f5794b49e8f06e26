using System.IO;
using Renromex.Framework.Templates;
using Secure;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AccountTests
{
    /// <summary>Presses a sign-in button (its prefab's account button answers it). The account page signs in this
    /// machine's user.</summary>
    static void PressSignIn(GameObject button)
    {
        button.GetComponent<Button>().onClick.Invoke();
        GameStart.Run(5);
    }

    static void SignInFromThePrompt()
    {
        Menus.Instance.loginPromptDialog.Open();
        PressSignIn(Menus.Instance.loginPromptDialog.loginBtn.gameObject);
    }

    /// <summary>Another device of the same player: a save folder of its own, the same account service.</summary>
    static string OtherDevice(string device)
    {
        string other = GameStart.NewSaveFolder();
        Directory.CreateSymbolicLink(Path.Combine(other, "AccountService"), Path.Combine(device, "AccountService"));
        return other;
    }

    /// <summary>A device where the player is past the tutorial, with the profile saved, and signed in.</summary>
    static string SignedInDevice()
    {
        string device = GameStart.NewSaveFolder();
        GameStart.ToMainMenu(device);
        GameStart.PastTutorial();
        GameStart.Run(200);
        SignInFromThePrompt();
        return device;
    }

    static TKProfile Player { get { return TKProfileService.getSingleton().Player; } }

    [Fact]
    public void SigningInLinksTheProfileToAnAccount_WhichTheNextStartKeeps()
    {
        string device = GameStart.NewSaveFolder();
        GameStart.ToMainMenu(device);
        GameStart.PastTutorial();
        SignInFromThePrompt();
        Assert.NotNull(Player.LiNKAccount);
        Menus.Instance.optionsDialog.Open();
        Assert.True(Menus.Instance.optionsDialog.LoggedIn.activeSelf);
        string account = Player.LiNKAccount.ID;
        // a gift to the account's inbox that carries only currencies
        Servers.AccountService.Publish(Player.LiNKAccount.SessionID, new[] { "inbox" }, "{\"currencies\":[{\"name\":\"gold\",\"value\":250}]}", 0, 0, true);

        GameStart.ToMainMenu(device);
        Assert.Equal(account, Player.LiNKAccount.ID);
        Assert.True(PlayerProfile.Instance._prevLoggedIn);
        BaseMail gift = null;
        GameStart.RunUntil(() => (gift = PlayerProfile.Instance.mailbox.GetAllMail().Find(mail => mail.heading == "Gift")) != null, 200, "the gift");
        int gold = PlayerProfile.Instance.gold;
        Menus.Instance.mailDialog.Open(gift); // the mail pane's view button
        Menus.Instance.mailDialog.collectBtn.onClick.Invoke();
        for (int i = 0; i < 10 && Menus.Instance.IsMenuOnTop("RewardItemsDialog"); i++) Menus.Instance.rewardItemsDialog.DialogClicked();
        Assert.Equal(gold + 250, (int)PlayerProfile.Instance.gold);
    }

    [Fact]
    public void ASaveWrittenElsewhereFirstRaisesTheConflict_AndTheChosenServerSaveWins()
    {
        string phone = SignedInDevice();
        string phoneProfile = PlayerProfile.Instance.GUID;

        GameStart.ToMainMenu(OtherDevice(phone));
        GameStart.PastTutorial();
        GameStart.Run(200);
        int exceptions = EngineLoop.exceptionCount;
        SignInFromThePrompt();
        ConflictedDataSelectionView choice = Object.FindObjectOfType<ConflictedDataSelectionView>();
        Assert.NotNull(choice);
        choice.useRemote();

        GameStart.RunUntil(() => GameController.Instance != null && GameController.Instance.startProcessed && PlayerProfile.Instance.GUID == phoneProfile, 3000, "the server's save");
        Assert.NotNull(Player.LiNKAccount);
        Assert.Null(Object.FindObjectOfType<ConflictedDataSelectionView>());
        Assert.Equal(exceptions, EngineLoop.exceptionCount);
    }

    [Fact]
    public void KeepingThisDevicesSaveInAConflict_ReplacesTheServersSave_WhichTheOtherDeviceTakesOnItsNextStart()
    {
        string phone = SignedInDevice();

        GameStart.ToMainMenu(OtherDevice(phone));
        GameStart.PastTutorial();
        GameStart.Run(200);
        string tabletProfile = PlayerProfile.Instance.GUID;
        SignInFromThePrompt();
        Object.FindObjectOfType<ConflictedDataSelectionView>().useLocal();
        GameStart.Run(5);
        Assert.Equal(tabletProfile, PlayerProfile.Instance.GUID);

        GameStart.ToMainMenu(phone);
        Assert.Equal(tabletProfile, PlayerProfile.Instance.GUID);
    }

    [Fact]
    public void PlayedBefore_OnANewDevice_SigningInBringsTheAccountsProfileAtOnce()
    {
        string phone = SignedInDevice();
        string phoneProfile = PlayerProfile.Instance.GUID;

        GameStart.ToMainMenu(OtherDevice(phone));
        Menus.Instance.optionsDialog.Open();
        PressSignIn(Menus.Instance.optionsDialog.iVePlayedBeforeButton);

        GameStart.RunUntil(() => GameController.Instance != null && GameController.Instance.startProcessed && PlayerProfile.Instance.GUID == phoneProfile, 3000, "the account's profile");
        Assert.True(PlayerProfile.Instance.IsTutorialStateCompleted(TutorialState.CombatTutorial));
    }

    [Fact]
    public void BeatingTheBanditEncampment_TheNextStartPromptsASignIn_OnlyOnce()
    {
        string device = GameStart.NewSaveFolder();
        GameStart.ToMainMenu(device);
        GameStart.PastTutorial();
        PlayerProfile.Instance.AdventureCompleted(11, Difficulty.Normal); // as its victory's loot does
        PlayerProfile.Instance.Save(true);
        int exceptions = EngineLoop.exceptionCount;

        GameStart.ToMainMenu(device);
        Assert.True(Menus.Instance.IsMenuInStack("LoginPromptDialog"));
        Assert.Equal(exceptions, EngineLoop.exceptionCount);
        GameStart.Run(200);

        GameStart.ToMainMenu(device);
        Assert.False(Menus.Instance.IsMenuInStack("LoginPromptDialog"));
    }

    [Fact]
    public void AnotherDevicePlayingTheAccount_IsToldToThePlayer_AfterWhoseOkThisDevicesSavesReachTheAccountAgain()
    {
        SignedInDevice();
        string session = Player.LiNKAccount.SessionID;
        int exceptions = EngineLoop.exceptionCount;
        Servers.AccountService.ClaimPlaySession(session, "tablet"); // another device starts playing the account
        GameStart.RunUntil(() => !Servers.AccountService.IsPlaySessionActive(session, "tablet"), 1000, "the play session back");

        int version = Servers.AccountService.LoadSave(session).version;
        PlayerProfile.Instance.Save(true);
        GameStart.Run(5);
        Assert.Equal(version + 1, Servers.AccountService.LoadSave(session).version);
        Assert.Equal(exceptions, EngineLoop.exceptionCount);
    }
}
