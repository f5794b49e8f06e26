/*
 * Runs a matchmaking screen. Open shows the menu, starts a search through a
 * BMultiplayerController, and picks a random hero pair and tip to display. The controller's events
 * come back to handler methods that update the status label, retry the search, offer an AI match,
 * or exit on errors and disconnects. When a match is ready, either online or against the AI, the
 * player is charged gold and a battle ticket, the controller is handed to SessionData and the
 * "NewBattle" scene loads. The field mp holds the current controller, and Update calls mp.Update
 * each frame while one exists.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using Renromex.Framework.Utils;
using Secure;
using Renromex.Players;

public class FindMatchMenu : Menu
{
    public Button cancelBtn;
    public Button aiBtn;

    private BMultiplayerController mp;
    public TextMeshProUGUI lblMsg;
    public TextMeshProUGUI tipTxt;
    public Image heroAnimLeftImg;
    public Image heroAnimRightImg;
    public TextMeshProUGUI lblTitle;
    public TextMeshProUGUI lblAI;

    /// <summary>
    /// Static, so it counts FindGame calls across all menu instances; this class only increments
    /// it.
    /// </summary>
    public static int instanceCount = 0;

    private float restartSearchDuration;
    /// <summary>
    /// Recomputed each frame while searching as the timeout minus the time elapsed since
    /// startSearchTime.
    /// </summary>
    private float restartCountdownTimer;
    private FindMatchState state;

    private string matchNotFoundMsg
    {
        get
        {
            return Localization.Instance.GetText("FindMatchMenu.MatchNotFound");
        }
    }

    private float startSearchTime;
    /// <summary>
    /// With findMatchIndex, decides when to offer an AI match: the first not-found result makes
    /// index 1 and retries, and the second makes index 2 and shows the prompt. The index is reset
    /// only in Awake and is compared with ==, so not-found results after that retry without
    /// prompting.
    /// </summary>
    private int maxFindMatchCount = 2;
    private int findMatchIndex;

    /// <summary>
    /// Destroys any previous controller first, so at most one controller is subscribed to these
    /// handlers at a time.
    /// </summary>
    private BMultiplayerController CreateController(string debugName)
    {
        DestroyMP();
        BMultiplayerController controller = new BMultiplayerController();
        controller.debugName = debugName;
        controller.OnError += C_OnError;
        controller.OnGameReady += C_OnGameReady;
        controller.OnMatchNotFound += C_OnMatchNotFound;
        controller.OnMatchFound += C_OnMatchFound;
        controller.OnDisconnected += C_OnDisconnected;
        controller.OnCancel += C_OnCancel;
        return controller;
    }

    void C_OnCancel(BMultiplayerController sender)
    {
        state = FindMatchState.CanceledSearch;
        ExitMenu();
    }

    /// <summary>
    /// Exits first, which destroys the controller and hides the menu, and then shows the message as
    /// an OK dialog.
    /// </summary>
    void C_OnDisconnected(BMultiplayerController sender, bool self)
    {
        state = FindMatchState.MatchNotFound;
        lblMsg.text = Localization.Instance.GetText("FindMatchMenu.MatchDisconnected");
        ExitMenu();
        Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("FindMatchMenu.MatchDisconnected"));
    }

    void C_OnMatchNotFound(BMultiplayerController sender)
    {
        findMatchIndex++;
        if (findMatchIndex == maxFindMatchCount) // try two times
        {
            // Clears the session reference and unsubscribes, but leaves mp set until the player
            // answers: Yes reaches DestroyMP through StartAIGame, and No calls it directly.
            SessionData.Instance.multiplayerController = null;
            RemoveEvents();
            Menus.Instance.confirmDialog.YesClickedEvent += StartWizardsTowerYes;
            Menus.Instance.confirmDialog.NoClickedEvent += StartWizardsTowerNo;
            Menus.Instance.confirmDialog.ShowYesNo(Localization.Instance.GetText("FindMatchMenu.ConfirmStartAIMatch"));
        }
        else
        {
            DestroyMP();
            FindGame(false);
        }
    }

    /// <summary>
    /// Each dialog handler removes both subscriptions, so a later use of the shared confirmDialog
    /// does not call back into this menu.
    /// </summary>
    void StartWizardsTowerYes()
    {
        Menus.Instance.confirmDialog.YesClickedEvent -= StartWizardsTowerYes;
        Menus.Instance.confirmDialog.NoClickedEvent -= StartWizardsTowerNo;
        StartAIGame(false);
    }

    void StartWizardsTowerNo()
    {
        Menus.Instance.confirmDialog.YesClickedEvent -= StartWizardsTowerYes;
        Menus.Instance.confirmDialog.NoClickedEvent -= StartWizardsTowerNo;
        DestroyMP();
        FindGame(false);
        // FindGame(false) keeps the old start time, so it is reset here to restart the
        // elapsed-time display for the new search.
        startSearchTime = Time.realtimeSinceStartup;
    }

    void C_OnMatchFound(BMultiplayerController sender, string matchID, int peerID)
    {
        // The MatchFound state makes OnDestroy only unsubscribe instead of destroying the
        // controller.
        state = FindMatchState.MatchFound;
        lblMsg.text = Localization.Instance.GetText("FindMatchMenu.MatchFound");
        SoundManager.PlaySFX(AudioEffectType.UI_PLAY);
    }

    void C_OnGameReady(BMultiplayerController sender)
    {
        // Unsubscribes and drops mp before the scene change, so OnDestroy's DestroyMP does nothing
        // and the controller, now stored in SessionData, survives.
        RemoveEvents();
        mp = null;

        lblMsg.text = Localization.Instance.GetText("FindMatchMenu.Loading");
        state = FindMatchState.Loading;

        //withdraw
        BattleTierData battleTierData = DataAsset.Instance.def.formulas.GetBattleTierData(Secure.PlayerProfile.Instance.lordLevel);
        Secure.PlayerProfile.Instance.SubtractGold(battleTierData.goldCost);
        Secure.PlayerProfile.Instance.heroBattleData.UseBattleTicket();
        Secure.PlayerProfile.Instance.Save();

        SessionData.Instance.SetMultiplayerController(sender);
        sender.relay.EnableCheckRceivedMessageTimer(false);
        cancelBtn.gameObject.SetActive(false);
        aiBtn.gameObject.SetActive(false);
        SceneLoadHelper.getSingleton().LoadLevel("NewBattle");
    }

    void C_OnError(BMultiplayerController sender, string error)
    {
        lblMsg.text = Localization.Instance.GetText("FindMatchMenu.Error");
        state = FindMatchState.Error;
        ExitMenu();
        // The dialog text depends only on whether the error string contains this substring.
        if (error.Contains("NetworkError to url "))
        {
            Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("FindMatchMenu.NetworkErrorURL"));
        }
        else
        {
            Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("FindMatchMenu.NetworkError"));
        }
    }

    void OnDestroy()
    {
        // Match found or AI mode means the controller belongs to the battle, so only the
        // subscriptions are removed; otherwise it is torn down.
        if (state == FindMatchState.MatchFound || (mp != null && mp.aiMode))
        {
            RemoveEvents();
        }
        else
        {
            DestroyMP();
        }
    }

    /// <summary>
    /// Detaches handlers but leaves mp set; callers that want it gone null it themselves.
    /// </summary>
    void RemoveEvents()
    {
        if (mp != null)
        {
            mp.OnError -= C_OnError;
            mp.OnGameReady -= C_OnGameReady;
            mp.OnMatchNotFound -= C_OnMatchNotFound;
            mp.OnMatchFound -= C_OnMatchFound;
            mp.OnDisconnected -= C_OnDisconnected;
            mp.OnCancel -= C_OnCancel;
        }
    }

    void DestroyMP()
    {
        if (mp != null)
        {
            // Also clears the controller stored in SessionData, which happens every time a new
            // search or AI game starts.
            SessionData.Instance.multiplayerController = null;
            RemoveEvents();
            mp.DestroyAll();
            mp = null;
        }
    }

    /// <summary>
    /// Wraps the given units in one initialized stage.
    /// </summary>
    private List<StageDef> CreateTestStage(TeamMemberDef[] units)
    {
        List<StageDef> stages = new List<StageDef>();

        StageDef stage = new StageDef();
        stage.Init();
        stage.units.AddRange(units);

        stages.Add(stage);
        return stages;
    }

    private List<StageDef> CreateStages()
    {
        return DataAsset.Instance.def.formulas.CreatePvpStages();
    }

    void FindGame(bool firstSearch)
    {
        // Only the first search from Open sets the start time; retries keep counting from it.
        if (firstSearch)
        {
            startSearchTime = Time.realtimeSinceStartup;
        }
        restartSearchDuration = TKProfileService.getSingleton().LiNK.Options.TimeoutSeconds;
        restartCountdownTimer = restartSearchDuration;
        lblMsg.text = Localization.Instance.GetFormatedText("FindMatchMenu.Searching", "Time", "0");

        instanceCount += 1;
        state = FindMatchState.Searching;
        // Falls back to an empty display name when the account or its name is null.
        string displayName = string.Empty;
        if (GameController.Instance.profile.LiNKAccount != null && GameController.Instance.profile.LiNKAccount.DisplayName != null)
        {
            displayName = GameController.Instance.profile.LiNKAccount.DisplayName;
        }

        DestroyMP();
        mp = CreateController(displayName);
        List<StageDef> stages = CreateStages();
        mp.FindMatch(displayName, TKProfileService.getSingleton().Player.LiNKAccount.ID, (int)Secure.PlayerProfile.Instance.lordLevel, stages);
    }

    void Awake()
    {
        findMatchIndex = 0;

        lblTitle.text = Localization.Instance.GetText("FindMatchMenu.Title");
        lblAI.text = Localization.Instance.GetText("FindMatchMenu.WizardsChosenBtn");
        aiBtn.gameObject.SetActive(false);

        cancelBtn.GetComponentInChildren<TextMeshProUGUI>().text = Localization.Instance.GetText("FindMatchMenu.CanelSearch");
        cancelBtn.onClick.AddListener(btnCancelClicked);

        aiBtn.onClick.AddListener(aiBtnClicked);
    }

    void aiBtnClicked()
    {
        StartAIGame(true);
    }

    /// <summary>
    /// Builds a controller through the constructor, not CreateController, so none of the C_
    /// handlers are attached to it. Player 1 uses the setup data; player 2 is a random
    /// wizards-chosen team whose size comes from the tier's numOfBattleTeams, with the chosen teams
    /// written into mp.wizardsChosenTeams by ref.
    /// </summary>
    void StartAIGame(bool clickedBtn)
    {
        DestroyMP();
        mp = new BMultiplayerController();

        string displayName = string.Empty;

        if (GameController.Instance.profile.LiNKAccount != null && GameController.Instance.profile.LiNKAccount.DisplayName != null)
        {
            displayName = GameController.Instance.profile.LiNKAccount.DisplayName;
        }

        mp.debugName = displayName;
        List<StageDef> stages = CreateStages();
        mp.gameData = new BMultiplayerGameData(displayName, TKProfileService.getSingleton().Player.LiNKAccount.ID, (int)Secure.PlayerProfile.Instance.lordLevel, stages);
        // aiMode makes OnDestroy keep this controller alive after the scene change.
        mp.aiMode = true;
        mp.clickedWizardsChosenButton = clickedBtn;

        mp.wizardsChosenTeams = new List<WizardsChosenTeam>();
        BattleTierData battleTierData = DataAsset.Instance.def.formulas.GetBattleTierData(Secure.PlayerProfile.Instance.lordLevel);
        int numberOfTeams = battleTierData.numOfBattleTeams;

        mp.gameData.p1Data = mp.gameData.setupData;
        mp.gameData.p2Data = DataAsset.Instance.def.wizardsChosen.CreateRandomTeam(Secure.PlayerProfile.Instance.lordLevel, numberOfTeams, ref mp.wizardsChosenTeams);
        mp.gameData.isPlayer1 = true;

        lblMsg.text = Localization.Instance.GetText("FindMatchMenu.Loading");
        state = FindMatchState.Loading;

        //withdraw
        Secure.PlayerProfile.Instance.SubtractGold(battleTierData.goldCost);
        Secure.PlayerProfile.Instance.heroBattleData.UseBattleTicket();
        Secure.PlayerProfile.Instance.Save();

        SessionData.Instance.SetMultiplayerController(mp);
        cancelBtn.gameObject.SetActive(false);
        aiBtn.gameObject.SetActive(false);
        SceneLoadHelper.getSingleton().LoadLevel("NewBattle");
    }

    public override void BackClicked()
    {
        // Ignores repeated presses once a cancel is underway; only the CancelSearch state is
        // checked.
        if (state == FindMatchState.CancelSearch)
            return;
        FindMatchState oldState = state;
        cancelBtn.gameObject.SetActive(false);
        aiBtn.gameObject.SetActive(false);
        lblMsg.text = Localization.Instance.GetText("FindMatchMenu.CanelSearch");
        state = FindMatchState.CancelSearch;
        if (mp != null)
            mp.CancelSearch();
        // Reports the remaining timeout: with a 30 s timeout and 12.4 s elapsed this is 17.6,
        // which the int cast truncates to 17. It becomes 0 when the menu was not searching.
        float duration = restartSearchDuration - (Time.realtimeSinceStartup - startSearchTime);
        if (oldState != FindMatchState.Searching)
            duration = 0;

        Singleton<AnalyticsManager>.singleton.CancelHeroBattle((int)duration, oldState);
    }

    public void btnCancelClicked()
    {
        BackClicked();
    }

    void ExitMenu()
    {
        DestroyMP();
        Hide();
    }

    /// <summary>
    /// base.Update runs first, then the controller is updated before the label is refreshed.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        if (mp != null)
        {
            mp.Update();
        }
        if (state == FindMatchState.Searching)
        {
            restartCountdownTimer = restartSearchDuration - (Time.realtimeSinceStartup - startSearchTime);
            float duration = Time.realtimeSinceStartup - startSearchTime;
            // N0 rounds to whole seconds with group separators, so 7.6 s elapsed shows as "8".
            lblMsg.text = Localization.Instance.GetFormatedText("FindMatchMenu.Searching", "Time", duration.ToString("N0"));
        }
    }

    /// <summary>
    /// Show comes before FindGame(true), which records the search start time used by Update and
    /// BackClicked.
    /// </summary>
    public void Open()
    {
        Show();
        FindGame(true);
        SetNewAnimHeroes();
        ShowTip();
    }

    public void SetNewAnimHeroes()
    {
        List<Hero> heroes = Secure.PlayerProfile.Instance.heroes;
        // Random.Range with ints excludes the upper bound, so the index is always within the list.
        Hero hero = heroes[UnityEngine.Random.Range(0, heroes.Count)];
        heroAnimLeftImg.sprite = hero.Icon;

        List<UnitAsset> identities = DataAsset.Instance.def.heroes;
        UnitAsset identity = identities[UnityEngine.Random.Range(0, identities.Count)];
        heroAnimRightImg.sprite = identity.icon;
    }

    public void ShowTip()
    {
        List<TipDef> tips = DataAsset.Instance.def.GetUnlockedTips(Secure.PlayerProfile.Instance.lordLevel);
        // An empty tip list gives index 0 and the indexer throws.
        TipDef tip = tips[UnityEngine.Random.Range(0, tips.Count)];
        tipTxt.text = Localization.Instance.GetText("FindMatchMenu.Tip") + ": " + tip.TipString;
    }

    public void OnApplicationPause(bool pauseStatus)
    {
        // Pausing the app cancels the search as if the back button were pressed; resuming does
        // nothing here.
        if (pauseStatus)
        {
            BackClicked();
        }
    }
}
