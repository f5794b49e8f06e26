/*
 * Runs one battle scene. Awake picks the adventure, both stage lists and the player team from the
 * session singleton or a stored replay, builds the battle model and replay record, and loads
 * background and music. Start begins stage 0. Update then runs a state machine: it turns clicks
 * into unit selections, asks the battle model for turns (in live multiplayer, once both sides'
 * turn data is queued), and ends stages through CheckPlayingState and transition coroutines. Every
 * battle end passes through BattleComplete into a win or loss countdown that applies loot once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Renromex.Framework.Utils;
using Renromex.Framework;

/// <summary>
/// One instance per battle scene. Start's StartStage needs battleModel, stages and the team views,
/// which Awake prepares.
/// </summary>
public class BGameControllerView : MonoBehaviour
{
	/// <summary>
	/// Signature for OnLogAction listeners; LogAction hands each message to them as given.
	/// </summary>
	public delegate void OnLogActionHandler(string msg);

	public bool replayTestHack;
	public bool enablePauseOnLostFocus;

	/// <summary>
	/// When set, Awake caps Application.targetFrameRate at fixedFrameRate and sets vSyncCount to 0,
	/// because Unity ignores targetFrameRate while vSync is on.
	/// </summary>
	public bool useFixedFrameRate;
	public int fixedFrameRate = 30;

    /// <summary>
    /// Awake sets XFlip on each of these cameras when invertGame is set. Awake also forces
    /// invertGame whenever the local player controls the right side.
    /// </summary>
    public List<InvertCamera> invertedCameras;

    public event OnLogActionHandler OnLogAction;
    /// <summary>
    /// Result of each finished stage. EndStage adds one entry per stage and
    /// SetRemainningRoundStates pads the list. IsMatchComplete, P1Won and P2Won count the entries.
    /// </summary>
    public List<RoundState> roundStates = new List<RoundState>();

    /// <summary>
    /// Linear count of matching entries; e.g. [P1Won, Draw, P1Won] gives 2 for P1Won, 1 for Draw
    /// and 0 for P2Won.
    /// </summary>
    public int GetRoundStateCount(RoundState state)
    {
        int count = 0;
        foreach (RoundState rs in roundStates)
        {
            if (rs == state)
                count++;
        }
        return count;
    }

	#region QuickMember_Declaration

	public BCameraShake cameraShake;

	public bool invertGame;

    /// <summary>
    /// True when the local player drives the left (p1) team. Offline it is always true; otherwise
    /// it comes from the multiplayer game data, and a stored replay's value overrides both.
    /// </summary>
    private bool _controlLeftSide;
    public bool controlLeftSide { get { return _controlLeftSide; } }

    /// <summary>
    /// Awake sets it from whether a session multiplayer controller exists. During playback it is
    /// recomputed from the replay's game mode instead.
    /// </summary>
    private bool _isMultiplayer;
    public bool isMultiplayer { get { return _isMultiplayer; } }

    /// <summary>
    /// Reads through to the session singleton on every access, so it becomes null once
    /// DestroyMultiplayer clears the session field.
    /// </summary>
    public BMultiplayerController multiplayerController2
    {
        get
        {
            return SessionData.Instance.multiplayerController;
        }
    }

	public BBattleModel battleModel;
	/// <summary>
	/// Captured once in Awake from battleModel.currentCombat. The four event handlers are attached
	/// to this object and removed from it in OnDestroy.
	/// </summary>
	public BCombatModel combatModel;

	public BActiveTurn activeTurn;
	public BGameConfig config;
	public DataAsset data;  //reference to game data
	/// <summary>
	/// While true, Update's Playing branch skips input and turns, MovingToNextStage cannot finish,
	/// and BattleWon_WaitForAnimationToComplete keeps polling. WaitForWonCountdown sets it when the
	/// boss-defeated panel opens.
	/// </summary>
	public bool playingTransitionAnimation;

	public BGameState state;
	public BUIControllerView uiController;
	public BGameStats stats;
	public bool tutorial;
	public bool testTower;
    public bool autoStart;

	/// <summary>
	/// EndStage increments it when a stage ends. After the last single-player stage it equals
	/// stages.Count, which CheckPlayingState treats as victory.
	/// </summary>
	public int stageIndex; //current stage being processed
	public BTeamView playerTeam;
	public BTeamView enemyTeam;
	public List<TeamMemberDef> playerTeamDef;
	public Transform fadeOutEnemyTeamContainer;

    public BDebugSettings debugSettings;

	public Transform particleContainer;
	public Transform unitPrefab;
	public AdventureDef adventure;
	public Difficulty difficulty;
	/// <summary>
	/// Only assigned in Awake from the tutorial manager. When set, stage start and end triggers are
	/// forwarded to it, and ReturnToMainMenu fires ExitCombat on it instead of loading a scene.
	/// </summary>
	private Animator animator;
	public bool panning;
	public Transform loadingScreenContainer;
	/// <summary>
	/// Counts Update ticks in the StartWalkIn state. The first tick only counts and returns, so the
	/// idle check starts one frame later.
	/// </summary>
	private int startWalkInTickCount = 0;

	public LayerMask lootClickLayerMask;
	public bool aiPaused;

	/// <summary>
	/// Incremented once for each started turn, including time-up turns in playback and multiplayer.
	/// </summary>
	[HideInInspector]public int turnIndex;
	public bool processingSoulSkillRequest;
	/// <summary>
	/// Update may request a turn only while this is true. It is cleared when a turn starts and set
	/// again when StartupCountdown or a stage move brings the state to Playing.
	/// </summary>
	public bool canRequestNextTurn = true;

	/// <summary>
	/// WonBattle and GameOver both check it. Whichever runs first sets it and applies loot; the
	/// other returns at once.
	/// </summary>
	private bool lootApplied;

	//----- Multiplayer Params Begin -------
	public GameMode gameMode;
	[HideInInspector]
	public List<StageDef> stages;
	[HideInInspector]
	public List<StageDef> p1Stages;
	[HideInInspector]
	public CombatLoot combatLoot;
	[HideInInspector]
	public bool stageMovementPaused;
	[HideInInspector]
	public float yUnitOffset;
	/// <summary>
	/// Set by the controller's OnGameOver event. Once set, disconnect notifications are ignored.
	/// </summary>
	private bool pvpGameOverTriggered;
	/// <summary>
	/// Limits InstantWin and InstantLose to a single run. GameOver also reads it to build the flag
	/// it passes to CombatLost.
	/// </summary>
	public bool instantEndGameTriggered;
    /// <summary>
    /// Set by the first BattleComplete call; later calls return at once through
    /// PvpGameCompleteProcessed.
    /// </summary>
    private bool gameCompleteTriggered;
	[HideInInspector]
	public Animator bossBackgroundAnimator;
	/// <summary>
	/// Set when the boss intro trigger fires. StartupCountdown yields every frame until
	/// BackgroundIntroAnimationCompleted clears it.
	/// </summary>
	public bool playingBackgroundIntroAnimation;
	//----- Multiplayer Params End -------

	//----- Boss Params Begin -------
	[HideInInspector]
	public bool devTestPvp;
	/// <summary>
	/// Lets UploadBossDamageDone do its work once, although time-up, battle completion and quitting
	/// all call it.
	/// </summary>
	private bool bossDamageDoneUploaded;
	//----- Boss Params End -------

	#endregion

	#region Tower_Params
	private bool stageTimeUpTriggered;

	/// <summary>
	/// Local double-damage request. The next turn sent carries it as a DoubleDamage event, and
	/// combat switches the mode on only after the opponent's turn also carries that event.
	/// StartStage and the transitions reset it.
	/// </summary>
	[HideInInspector]
	public bool pvpDoubleDamageTriggered;
	/// <summary>
	/// Latched when a peeked opponent turn carries DoubleDamage; StartStage resets it.
	/// </summary>
	private bool pvpDoubleDamageOponentRecv;
	#endregion

	/// <summary>
	/// True from sending the startup turn until the state leaves Startup. Meanwhile the syncing
	/// dialog stays up and Update keeps the receive timer eligible to run.
	/// </summary>
	private bool syncing;
	/// <summary>
	/// Keeps OnDesync from refunding more than one battle ticket.
	/// </summary>
	private bool desyncRefunded;
	/// <summary>
	/// Makes the right-side camera offset in the Startup state apply only once.
	/// </summary>
	private bool cameraStartupOffsetTriggered;

	private bool multiplayerValdidationProcessed;

    public int activeProjectileCount = 0;
    public DRandom projectileRand = new DRandom();
    private string hackSendDebugInfoMsg = string.Empty;

    [HideInInspector]
    public bool enableInput = true; //must be public to set from outside
    [HideInInspector]
    public bool enableStandardRewards = true;

    /// <summary>
    /// Collects the surviving units' health percents from every cleared stage. WonBattle passes the
    /// whole list to CombatWon.
    /// </summary>
    List<float> stageClearedHpPercents = new List<float>();
    /// <summary>
    /// Time scale saved by LockNormalSpeed and restored by UnlockNormalSpeed. A second Lock before
    /// an Unlock saves 1.0 in its place.
    /// </summary>
    float prevNormalSpeed = 1.0f;

    bool invalidHP;
    /// <summary>
    /// Set when the local side disconnects. Update then stops pumping the controller, and
    /// GameOver's loss flag changes.
    /// </summary>
    bool disconnected;
    bool firstTurn = true;

	#region Monobehaviour

	/// <summary>
	/// Order matters. Side and inversion are fixed first. Next the team and stage source is chosen:
	/// multiplayer, test tower, session stages, or adventure/tutorial. Then the battle model is
	/// built and its combat events hooked, a replay is recorded fresh or unpacked, Setup runs, and
	/// background, music, UI and loot follow.
	/// </summary>
	void Awake()
	{
		if (useFixedFrameRate)
		{
			Application.targetFrameRate = fixedFrameRate;
			QualitySettings.vSyncCount = 0;
		}

        // runInBackground keeps the game updating while the window is unfocused.
        if (devTestPvp) {
			Application.runInBackground = true;
		}

        //if invertGame is set inside scene
        _isMultiplayer = (multiplayerController2 != null);
        if (multiplayerController2 == null)
            _controlLeftSide = true;
        else
            _controlLeftSide = multiplayerController2.gameData.isPlayer1;

        // Check for existence of previous replay
        BReplay replayTest = null;
        // A stored replay decides which side is controlled. The same deserialized object is used
        // later in place of a new recording.
        if (!String.IsNullOrEmpty(SessionData.Instance.replayData))
        {
            replayTest = BReplay.Deserialize(SessionData.Instance.replayData);
            _controlLeftSide = replayTest.controlLeftSide;
        }

        // Controlling the right side forces the inverted view, even if the scene left invertGame
        // off.
        if (!controlLeftSide)
        {
            invertGame = true;
        }

        if(invertGame)
        {
            foreach (var c in invertedCameras)
            {
                c.XFlip = true;
            }
        }

        // clear previous logs
        Reporter.ResetAutoOpenOnError();

		// activeTurn receives each started skill in CombatModel_OnStartTurn.
		activeTurn = new BActiveTurn();
		activeTurn.Init(this);

        gameMode = SessionData.Instance.gameMode;
        // Multiplayer: the opponent's stages become the enemy list, p1's own stages are kept
        // apart, and the player team is a clone of the units in p1's first stage.
        if (isMultiplayer)
        {
            adventure = new AdventureDef();
            adventure.advId = -1;
			adventure.adventureLevel = 1;
			adventure.backgroundType = SessionData.Instance.multiplayerController.gameData.p1Data.backgroundType;
			stages = SessionData.Instance.multiplayerController.gameData.p2Data.stages;
			p1Stages = SessionData.Instance.multiplayerController.gameData.p1Data.stages;
			difficulty = Difficulty.Normal;
            playerTeamDef = null;
            playerTeamDef = TeamMemberDef.CloneTeam(SessionData.Instance.multiplayerController.gameData.p1Data.stages[0].units);

			// DestroyMultiplayer removes these subscriptions. It runs from OnDestroy and from
			// GameOver in live multiplayer.
			SessionData.Instance.multiplayerController.OnDisconnected += MultiplayerController_OnDisconnected;
			SessionData.Instance.multiplayerController.OnGameOver += MultiplayerController_OnGameOver;
			SessionData.Instance.multiplayerController.OnError += MultiplayerController_OnError;
		}
        else if (testTower)
        {
			adventure = Secure.PlayerProfile.Instance.tower.CreateTestTowerAdventure(DataAsset.Instance);
			stages = adventure.CreateStages(Difficulty.Normal);
			difficulty = Difficulty.Normal;
			playerTeamDef = SessionData.Instance.CreatePlayerTeam();
        }
		else if (SessionData.Instance.stages.Count > 0)
		{
            // A test setup brings its own background and team. If the session did not come from
            // the battle scene, the adventure is built from the originating scene. Otherwise it is
            // looked up by adventure id.
            if (SessionData.Instance.test != null)
            {
                adventure = new AdventureDef();
                adventure.advId = -1;
                adventure.backgroundType = SessionData.Instance.test.backgroundType;
                playerTeamDef = TeamMemberDef.CloneTeam( SessionData.Instance.test.playerTeam );
            }
            else if (!IsAdventureIDValid())
            {
                if (SessionData.Instance.sceneCameFrom == SceneID.Catacombs)
                {
                    adventure = CreateAdventure(SessionData.Instance.stages, BackgroundType.Catacombs, (int)Secure.PlayerProfile.Instance.lordLevel);
                }
                else if (SessionData.Instance.sceneCameFrom == SceneID.WizardsTower)
                {
                    adventure = CreateAdventure(SessionData.Instance.stages, BackgroundType.WizardsTower, (int)Secure.PlayerProfile.Instance.lordLevel);
                }
                else if (SessionData.Instance.sceneCameFrom == SceneID.BossPortal)
                {
                    adventure = CreateAdventure(SessionData.Instance.stages, BackgroundType.BossArena, (int)Secure.PlayerProfile.Instance.lordLevel);
                }
                else
                {
                    adventure = Secure.PlayerProfile.Instance.tower.CreateTestTowerAdventure(DataAsset.Instance);
                }
            }
            else
            {
    			// A negative id selects the session's dynamic adventure; other ids are resolved
    			// through the player profile.
    			if (SessionData.Instance.adventureID < 0)
    			{
    				adventure = SessionData.Instance.dynamicAdventureDef;
    			}
    			else
    			{
    				adventure = Secure.PlayerProfile.Instance.GetAdventure(SessionData.Instance.adventureID).adventureDef;
    			}
            }

            // One-shot flag, cleared here so the next battle loads its background again.
            if (SessionData.Instance.testWithoutBG)
            {
                SessionData.Instance.testWithoutBG = false;
                adventure.backgroundType = BackgroundType.None;
            }

			stages = SessionData.Instance.stages;
			difficulty = SessionData.Instance.difficulty;

            // For a test run, playerTeamDef was already set above from the test's team.
            if (SessionData.Instance.test == null)
            {
                playerTeamDef = SessionData.Instance.CreatePlayerTeam();
            }
		}
        else if (String.IsNullOrEmpty(SessionData.Instance.replayData))
        {
            // The tutorial party is used once: it is taken here and cleared on the session, so
            // later battles use the profile team.
            if (SessionData.Instance.tutorialParty != null && SessionData.Instance.tutorialParty.Count > 0)
            {
                playerTeamDef = SessionData.Instance.tutorialParty;
                SessionData.Instance.tutorialParty = null;
            }

            // An empty team falls back to the team built from the profile.
            if (playerTeamDef.Count == 0)
            {
                playerTeamDef = SessionData.Instance.CreatePlayerTeam();
            }

			// The session tutorial flag is also used once. The scene field tutorial stays set and
			// switches the adventure lookup to the tutorial campaign.
			if (SessionData.Instance.tutorial)
			{
                SessionData.Instance.tutorial = false;
                tutorial = true;
                animator = BNewTutorialManager.Instance.animator;
            }

			if (tutorial)
			{
                adventure = DataAsset.Instance.def.tutorial.tutorialCampaignAsset.GetAdventure(SessionData.Instance.adventureID);
            }
            else
            {
                // Positive ids reload the inspector-assigned adventure from game data; other ids
                // keep the serialized one.
                if (adventure.advId > 0)
                {
                    adventure = DataAsset.Instance.def.GetAdventure(adventure.advId);
                }
            }

            stages = adventure.CreateStages(difficulty);
		}

        playerTeam.gameControllerView = this;
        enemyTeam.gameControllerView = this;

        // Orthographic sort mode orders transparent sprites by distance along the camera's view
        // axis, not by distance from the camera position.
        Camera.main.transparencySortMode = TransparencySortMode.Orthographic;

		battleModel = new BBattleModel();

		battleModel.isMultiplayer = isMultiplayer;

		combatModel = battleModel.currentCombat;
		// Subscribed before battleModel.Setup is called further down.
		combatModel.OnStartTurn += CombatModel_OnStartTurn;
		combatModel.OnSpawnUnit += CombatModel_OnSpawnUnit;
		combatModel.OnTeamCreated += CombatModel_OnTeamCreated;
		combatModel.OnDebugMsg += CombatModel_OnDebugMsg;

        // No stored replay: a new recording is built. It holds both sides' stage unit lists in
        // fresh StageDef lists, plus names and keeper levels.
        if (String.IsNullOrEmpty(SessionData.Instance.replayData))
        {
            replayTest = new BReplay();
            replayTest.gameMode = gameMode;
            // AI mode is recorded only for multiplayer; offline it is false.
            replayTest.aiMode = isMultiplayer && multiplayerController2.aiMode;

            BReplayGameData p1Data = new BReplayGameData();
            p1Data.stages = new List<StageDef>();
            // Any exception while filling the replay is only logged, and replayTest keeps whatever
            // was set before the failure.
            try
            {
                if (isMultiplayer)
                {
                    // Each p1 stage becomes a new StageDef holding the same unit entries. Offline,
                    // the single player team becomes one stage.
                    foreach (var team in p1Stages)
                    {
                        StageDef stageInfo = new StageDef();
                        stageInfo.Init();
                        foreach (var member in team.units)
                        {
                            stageInfo.units.Add(member);
                        }
                        p1Data.stages.Add(stageInfo);
                    }
                }
                else
                {
                    StageDef stageInfo2 = new StageDef();
                    stageInfo2.Init();
                    foreach (var member in playerTeamDef)
                    {
                        stageInfo2.units.Add(member);
                    }
                    p1Data.stages.Add(stageInfo2);
                }
                // Names and keeper levels come from the multiplayer game data first, then the
                // tower session data, then fixed test labels.
                if (SessionData.Instance.multiplayerController != null)
                {
                    p1Data.userName = SessionData.Instance.multiplayerController.gameData.p1Data.userName;
                    p1Data.keeperLevel = SessionData.Instance.multiplayerController.gameData.p1Data.keeperLevel;
                }
                else if (SessionData.Instance.towerSessionData != null)
                {
                    p1Data.userName = "Player1";
                    p1Data.keeperLevel = (int)Secure.PlayerProfile.Instance.lordLevel;
                }
                else
                {
                    p1Data.userName = "TestPlayer1";
                    p1Data.keeperLevel = 0;
                }

                BReplayGameData p2Data = new BReplayGameData();
                p2Data.stages = new List<StageDef>();
                foreach (var stage in stages)
                {
                    p2Data.stages.Add(stage);
                }
                if (SessionData.Instance.multiplayerController != null)
                {
                    p2Data.userName = SessionData.Instance.multiplayerController.gameData.p2Data.userName;
                    p2Data.keeperLevel = SessionData.Instance.multiplayerController.gameData.p2Data.keeperLevel;
                }
                else if (SessionData.Instance.towerSessionData != null)
                {
                    p2Data.userName = SessionData.Instance.towerSessionData.hostName;
                    p2Data.keeperLevel = SessionData.Instance.towerSessionData.lordLevel;
                }
                else
                {
                    p2Data.userName = "TestPlayer2";
                    p2Data.keeperLevel = 0;
                }

                replayTest.difficulty = difficulty;
                replayTest.backgroundType = adventure.backgroundType;
                replayTest.p1Data = p1Data;
                replayTest.p2Data = p2Data;
                
                replayTest.controlLeftSide = controlLeftSide;
                replayTest.adventureLevel = adventure.adventureLevel;
                // Attack Tower takes the host name from tower session data, replacing the p2 name
                // set above.
                if (gameMode == GameMode.AttackTower)
                {
                    p2Data.userName = SessionData.Instance.towerSessionData.hostName;
                }

                // recording = true is what makes IsReplay return false for this battle.
                replayTest.recording = true;
            }
            catch (Exception e)
            {
                Debug.LogError("GC Awake(): " + e);
            }
        }
        else
        {
            if (replayTest == null)
            {
                Debug.LogError("Old replay version");
            }

            // Cleared so the next Awake sees an empty string and starts a live battle.
            SessionData.Instance.replayData = null;

            gameMode = replayTest.gameMode;
            // In playback only HeroBattleParty1 counts as multiplayer; the live controller is not
            // consulted.
            _isMultiplayer = (gameMode == GameMode.HeroBattleParty1);
			battleModel.isMultiplayer = isMultiplayer;

			// Setup necessary variables to use later in Replay mode
			SessionData.Instance.gameMode = replayTest.gameMode;
			adventure = new AdventureDef();
			adventure.Init();
			adventure.backgroundType = replayTest.backgroundType;
			adventure.adventureLevel = replayTest.adventureLevel;
            // The rebuilt adventure takes the replay's enemy stages, and the player team is the
            // first stage of the replay's player data.
            adventure.normalStages = replayTest.GetEnemyData().stages;
			_controlLeftSide = replayTest.controlLeftSide;

            stages = replayTest.p2Data.stages;
            difficulty = replayTest.difficulty;
            p1Stages = replayTest.p1Data.stages;
            playerTeamDef = replayTest.GetPlayerData().stages[0].units;
        }

        // Makes sure battleModel.Setup always gets at least one p1 stage.
        if (p1Stages == null || p1Stages.Count == 0)
        {
            p1Stages = new List<StageDef>();
            StageDef stageInfo = new StageDef();
            stageInfo.Init();
            stageInfo.units = playerTeamDef;
            stageInfo.InitGear();
            p1Stages.Add(stageInfo);
        }

        // Setup receives the replay object, whether it is recording or playing back.
        battleModel.Setup(p1Stages, stages, controlLeftSide, replayTest, isMultiplayer);

        //if true then the battle will auto start
        autoStart = IsTower;
        // autoStart is true after this line whatever IsTower returned, so Update's Startup branch
        // always starts the battle.
        autoStart = true;

        bool loadBG = true;
        // The caravan rescue background must be set before LoadBG reads adventure.backgroundType.
        if (IsCaravanRescueStage())
        {
            BNewTutorialManager.Instance.StartCaravanRescueTutorial();
            adventure.backgroundType = BackgroundType.FirstTimeCaravanRescue;
        }

        if (loadBG)
		    LoadBG();

        if (adventure != null)
        {
            // The speed button stays hidden until adventure 1 has been completed on Normal.
            if (!Secure.PlayerProfile.Instance.IsAdventureModeComplete(1, Difficulty.Normal) && uiController != null && uiController.hud != null)
            {
                uiController.hud.SetSpeedButtonVisible(false);
            }

            var campaign = Secure.PlayerProfile.Instance.GetCampaignDataForAdvID(adventure.advId);
            if (campaign != null)
            {
                // Campaign music is used only if it lies in the BGM_CAMPAIGN1 to BGM_CAMPAIGN5
                // range; any other value falls back to BGM_CAMPAIGN1.
                if (campaign.campaignDef.bgMusic >= AudioEffectType.BGM_CAMPAIGN1 && campaign.campaignDef.bgMusic <= AudioEffectType.BGM_CAMPAIGN5)
                    SoundManager.PlayMusic(campaign.campaignDef.bgMusic, 0.5f, 2f, true);
                else
                    SoundManager.PlayMusic(AudioEffectType.BGM_CAMPAIGN1, 0.5f, 2f, true);
            }
            else if (SessionData.Instance.sceneCameFrom == SceneID.Catacombs)
            {
                SoundManager.PlayMusic(AudioEffectType.BGM_CATACOMBS, 0.75f, 2f, true);
            }
            else if (SessionData.Instance.sceneCameFrom == SceneID.WizardsTower)
            {
                SoundManager.PlayMusic(AudioEffectType.BGM_WIZARDTOWER, 0.5f, 2f, true);
            }
            else if (SessionData.Instance.sceneCameFrom == SceneID.BossPortal)
            {
                SoundManager.PlayMusic(AudioEffectType.BGM_BOSS5, 0.5f, 2f, true);
            }
            else
            {
                Debug.Log("No specific music for this battle :(");
                SoundManager.PlayMusic(AudioEffectType.BGM_CAMPAIGN1, 0.5f, 2f, true);
            }
        }

		uiController.InitCombat();

		CreateCombatLoot ();

        // Adventure 1 also hides the pause button until it has been completed on Normal.
        if (adventure.advId == 1 && !Secure.PlayerProfile.Instance.IsAdventureModeComplete(adventure.advId, Difficulty.Normal))
        {
            uiController.hud.btnPause.gameObject.SetActive(false);
        }

        // StartupCountdown reads this counter; from the second hard game on it may show the fast
        // forward tutorial.
        if (difficulty == Difficulty.Hard)
        {
            Secure.PlayerProfile.Instance.numberOfHardModeGamesPlayed++;
        }
	}

	void CombatModel_OnDebugMsg (string msg)
	{
		// Messages reach the Unity log only when the debug settings ask for the full log.
		if (debugSettings.ShowFullLog)
		{
			Debug.Log(msg);
		}
	}

	void CombatModel_OnTeamCreated (BTeamModel team)
	{
		// Each created team model is bound to the matching view by its player-team flag.
		if (team.IsPlayerTeam)
			playerTeam.teamModel = team;
		else
			enemyTeam.teamModel = team;
	}

	void CreateCombatLoot ()
	{
		// A recording battle computes real loot from mode, adventure, difficulty and enemy stages,
		// with both difficulty multipliers fixed at 1.0.
		if (battleModel.replay.recording)
		{
            float playerDifficultyMultiplier = 1.0f;
            float enemyDifficultyMultiplier = 1.0f;

            combatLoot = new CombatLoot(gameMode, adventure, difficulty, stages, playerDifficultyMultiplier, enemyDifficultyMultiplier);
		}
		else
		{
			//used for replay
			combatLoot = new CombatLoot();
		}
	}

	/// <summary>
	/// Unit views call this. No HP bar is made without a UI controller.
	/// </summary>
	public void UnitCreated(BUnitView unit)
	{
        if(uiController != null)
            uiController.hpBarManager.CreateHPBar(unit);
	}

	/// <summary>
	/// Unity runs Start after every Awake in the scene, so teams, models and UI are ready when
	/// stage 0 begins.
	/// </summary>
	void Start ()
	{
		StartStage();
		FixedCameraWidth();
	}

	/// <summary>
	/// Instantiates the unit prefab and gives its Animator the asset's controller. Skin and weapon
	/// theme come from the team member. The unit is parented to the team and placed by row, column
	/// and mirror index before Create runs. isPlayer sets the facing direction, and the view is
	/// added to team.units.
	/// </summary>
	public BUnitView SpawnUnit ( BTeamView team, BUnitModel unitModel, bool isPlayer )
	{
		Transform unitTrans = GameObject.Instantiate(unitPrefab);

		UnitAsset data = unitModel.unitAsset;

		//create a new view
		BUnitView unit = unitTrans.GetComponent<BUnitView>();
		unit.unitAsset = data; //link to data
		var anim = unit.GetComponent<Animator>();

		//Setup the animator and set some properties that we will use later on in this controller
		var animator = data.LoadAnimatorController();
		anim.runtimeAnimatorController = animator;

		unit.unitAnimator = animator;
		unit.animatorSetToUnit = true;

		int faceLevel = (unitModel.soulSkill == null)? 1 : unitModel.soulSkill.skillLevel;
        
		//set the custom skin atlas
		unit.armature.skeletonName = unit.unitAsset.view.GetSkeletonName(unitModel.teamMember.skin);
		unit.armature.armatureName = unit.unitAsset.view.GetArmatureName(unitModel.teamMember.skin);
        unit.armature.tempCharacterSkin = unit.unitAsset.view.tempCharacterSkin;
        unit.armature.baseColor = unit.unitAsset.view.baseColor;

		//load the correct skin for the weapon
		var armatureWeaponThemeView = unit.armature.GetComponent<DragonBoneArmatureWeaponThemeView>();
		if (unit.unitAsset.weaponClassType != WeaponClassType.None)
			armatureWeaponThemeView.skinThemeAtlas = unit.unitAsset.GetWeaponSkinAtlasTheme();
		if (unitModel.teamMember.HasWeapon())
			armatureWeaponThemeView.theme = unitModel.teamMember.weapon.weaponCode.ToString();

        // The prefab's bone list is replaced by the asset's weapon skin bone names.
        armatureWeaponThemeView.skinnedBoneNames.Clear();
        armatureWeaponThemeView.skinnedBoneNames.AddRange(unit.unitAsset.view.weaponSkinBoneNames);
        unit.teamView = team;
		unit.facingRight = isPlayer;

		unitTrans.SetParent(team.transform);
		unitTrans.position = team.GetSpawnPos( unitModel.row, unitModel.column, unitModel.mirrorImageIndex );

        unit.Create( this, unitModel );

        // For example, a player unit in row 1, column 2 gets the name "P_" + unitCode + " (1, 2)".
        unitTrans.name = (isPlayer ? "P_" : "E_") + unit.unitAsset.unitCode + " (" + unit.row + ", " + unit.column + ")";

        //add to the team collection since we allow user to use multiple teams in single combat
        team.units.Add( unit );

        // With a boss background present, the main boss is placed at x = 10000, far from the
        // battle area.
        if (unit.unitAsset.IsMainBoss() && bossBackgroundAnimator != null)
        {
            unit.transform.position = new Vector3(10000, 0, 0);
        }

        return unit;

	}
    
	public void StartupCountdownCoroutine() {
        StartCoroutine(StartupCountdown());
    }

	/// <summary>
	/// Opens the catacombs dialog after 0.2 s. StartStage meanwhile sets ProcessingCatacombsDialog,
	/// which no branch of Update's switch handles.
	/// </summary>
	public IEnumerator CatacombsStartupCountdown ()
	{
		yield return new WaitForSeconds(0.2f);
		uiController.catacombsDialog.Show ();
	}

	/// <summary>
	/// ShowStartEndDialogs always returns true, so the wait is 4.5 s in multiplayer or 1.2 s
	/// otherwise. Then it waits every frame while a boss intro plays. It moves to Playing only if
	/// the state is still StartupCountdown, so an end of game during the wait is not overwritten.
	/// </summary>
	public IEnumerator StartupCountdown ()
	{
		state = BGameState.StartupCountdown;
        if (ShowStartEndDialogs)
        {
            if (isMultiplayer)
                yield return new WaitForSeconds(4.5f);
            else
                yield return new WaitForSeconds(1.2f);
        }
        else
        {
            yield return new WaitForSeconds(0.1f);
        }

        while (playingBackgroundIntroAnimation)
        {
            // In a Unity coroutine, yielding any plain value such as false waits one frame, like
            // yield return null.
            yield return false;
        }

        if (state == BGameState.StartupCountdown)
        {
            state = BGameState.Playing;
            canRequestNextTurn = true;

            if (gameMode == GameMode.Adventure && Secure.PlayerProfile.Instance.numberOfHardModeGamesPlayed >= 2 && uiController.hud.btnSpeed != null && uiController.hud.btnSpeed.gameObject.activeInHierarchy)
            {
                BNewTutorialManager.Instance.ShowFastFowardTutorial();
            }
        }
	}

    bool ShowStartEndDialogs
    {
        get
        {
            return true;
        }
    }

    public void ShowBattleIntroTxtStartCoroutine() {
        StartCoroutine(ShowBattleIntroTxt());
    }

    /// <summary>
    /// After 0.2 s, multiplayer enters StartupCountdown and shows the start banner. Single player
    /// stays in Startup and either fires the boss background intro or shows the intro text. Nothing
    /// happens without a UI controller.
    /// </summary>
    private IEnumerator ShowBattleIntroTxt()
    {
        yield return new WaitForSeconds(0.2f);
		
        if (uiController != null)
        {
            if (isMultiplayer)
            {
                state = BGameState.StartupCountdown;
                uiController.stageAnimationsUI.ShowStartBattle();
            }
            else
            {
                state = BGameState.Startup;
				if (IsMainBossBattle())
				{
					bossBackgroundAnimator.SetTrigger("StartIntro");
					playingBackgroundIntroAnimation = true;

                    uiController.ShowFinalBattleAnimation();
				}
				else
				{
				    uiController.ShowBattleIntroTxt();
				}
            }
        }
    }

	/// <summary>
	/// Returns the first enemy view whose asset is flagged as boss, or null. UploadBossDamageDone
	/// treats null as the boss having lost its full session HP.
	/// </summary>
	public BUnitView GetBoss()
	{
		foreach (var unitView in enemyTeam.units)
		{
			if (unitView.unitAsset.isBoss)
				return unitView;
		}

		return null;
	}

	public void BackgroundIntroAnimationCompleted()
	{
		playingBackgroundIntroAnimation = false;
	}

	/// <summary>
	/// Start calls it for stage 0 and the transition coroutines call it for later stages. Intro
	/// text shows only on stage 0, and in multiplayer only during playback. From stage 1 on,
	/// existing views are reset before the battle model starts the stage. Then views run their
	/// StartStage, default targets are set, and live multiplayer sends an opening turn.
	/// </summary>
	public void StartStage ()
	{
		if (ShowStartEndDialogs)
		{
			if (stageIndex == 0  && (!isMultiplayer || IsReplay())
            )
            {
                //Show the txt the first time only
				if (gameMode == GameMode.Catacombs){
					StartCoroutine(CatacombsStartupCountdown());
					state = BGameState.ProcessingCatacombsDialog;
				}
                else StartCoroutine( ShowBattleIntroTxt() );
            }
        }
        

		if (stageIndex > 0) //reset all units when going to a new stage
		{
			foreach (var unitView in playerTeam.units)
			{
				unitView.EndStageHACK();
			}
			
			foreach (var unitView in enemyTeam.units)
			{
				unitView.EndStageHACK();
			}
		}

		battleModel.StartNextStage();
        uiController.pvpDoubleDamageWarningDialog.Close();
        // Double damage state starts fresh each stage.
        pvpDoubleDamageOponentRecv = false;
        pvpDoubleDamageTriggered = false;

        uiController.skillStack.DisplayStack();

        if (uiController != null && uiController.hud != null)
		{
			// The HUD shows a 1-based stage number; e.g. stageIndex 0 with 3 stages displays 1 of
			// 3.
			uiController.hud.UpdateStageInfo(this.stageIndex + 1, this.stages.Count);
		}

		foreach (var unitView in playerTeam.units)
		{
			unitView.StartStage(stageIndex == 0);
		}

        var index = 0;
		foreach (var unitView in enemyTeam.units)
		{
            index++;
            unitView.StartStage(stageIndex == 0);
		}

        // Default targets: the player team aims at the enemy's first selectable unit. In
        // multiplayer the enemy team aims back at the player's first selectable unit. Tutorial
        // mode skips both.
        var enemySelectionUnit = enemyTeam.GetFirstSelectUnit();
        if (gameMode != GameMode.Tutorial && enemySelectionUnit != null)
            playerTeam.teamModel.SelectedEnemyUnit = enemySelectionUnit.unitModel;

        var playerSelectionUnit = playerTeam.GetFirstSelectUnit();
        if (isMultiplayer && gameMode != GameMode.Tutorial && playerSelectionUnit != null)
            enemyTeam.teamModel.SelectedEnemyUnit = playerSelectionUnit.unitModel;

        // Each live multiplayer stage after the first opens with a turn sent at once, with
        // requestedSoulSkillIndex set to 255.
        if (isMultiplayer)
        {
        	firstTurn = true;
	        if (stageIndex != 0 && !IsReplay()) {
				BTurnData turnData = CreateMultiplayerTurn();
				turnData.requestedSoulSkillIndex = 255;
				multiplayerController2.SendTurn( turnData );
	        }

            if (!IsReplay())
            {
                Singleton<AnalyticsManager>.singleton.StartHeroBattle(SessionData.Instance.multiplayerController, Secure.PlayerProfile.Instance, stageIndex);
                if (gameMode == GameMode.HeroBattleParty1 && multiplayerController2.aiMode)
                {
                    Singleton<AnalyticsManager>.singleton.StartWizardsChosenStage(SessionData.Instance.multiplayerController.wizardsChosenTeams[stageIndex].id, stageIndex, multiplayerController2.clickedWizardsChosenButton);
                }
            }
        }

        // HUD Setup runs on stage 0 and on every multiplayer stage; the debug maximum soul bar
        // follows it.
        if (stageIndex == 0 || isMultiplayer)
        {
            if (uiController != null && uiController.hud != null)
            {
                uiController.hud.Setup();
            }

            if (uiController != null && uiController.hud != null && debugSettings.autoMaxSoulSkillBar)
            {
                uiController.hud.DebugMaxSoulBar();
            }
        }

        if (uiController != null && uiController.hud != null)
        {
            uiController.hud.StartStage();
        }
	}

    /// <summary>
    /// Polls every 0.1 s while the boss-defeated animation runs, then applies the win.
    /// </summary>
    IEnumerator BattleWon_WaitForAnimationToComplete()
    {
        while (playingTransitionAnimation)
        {
            yield return new WaitForSeconds(0.1f);
        }

        WonBattle();        
    }

	public BTeamView GetControlledTeamView()
	{
		// Left side maps to playerTeam, right side to enemyTeam.
		return (this.controlLeftSide) ? this.playerTeam : this.enemyTeam;
	}

    public bool CanProcessSkill()
    {
        return playerTeam.CanProcessSkill() && enemyTeam.CanProcessSkill();
    }

    /// <summary>
    /// Applies the victory rewards once. The controlled team's health percents are added to those
    /// of earlier stages. Heroes are the player's team definition, or the units of the last enemy
    /// stage when the right side is controlled. Loot is applied and the complete panel shown only
    /// when a UI controller exists.
    /// </summary>
    void WonBattle() {
        if (lootApplied)
            return;
        lootApplied = true;

        // stageIndex can equal stages.Count after the last stage; only a larger value is logged.
        if (stageIndex > stages.Count)
        {
            Debug.LogError("WonBattle: " + stageIndex + " : " + stages.Count);
        }

		var teamView = GetControlledTeamView();

		//remember the health levels of the surviving members
		stageClearedHpPercents.AddRange(teamView.GetHealthPercents());
		var hero = (controlLeftSide)? playerTeamDef : stages[stages.Count - 1].units;
		//exp for quests for stage won
		combatLoot.CombatWon(teamView.GetAliveCount(), stageClearedHpPercents, hero, teamView.teamModel.units, stageIndex, battleModel.replay);
		combatLoot.AddBonus(teamView.teamModel.goldMultiplier, teamView.teamModel.tpMultiplier);

		if (uiController != null)
        {
            uiController.HideGameUI();
			combatLoot.Apply();
            uiController.completePanelView.Show(combatLoot);
        }
    }

    private bool PvpGameCompleteProcessed()
    {
        return gameCompleteTriggered;
    }

    /// <summary>
    /// Every battle end enters here, and the work runs at most once. Time scale returns to 1 for
    /// the end sequence. When watching a Defend Tower replay, wins and losses are swapped before
    /// BattleComplete2; draws pass through unchanged.
    /// </summary>
    void BattleComplete(RoundState roundState) {
        if (PvpGameCompleteProcessed())
        {
            return;
        }
        Time.timeScale = 1.0f;
        gameCompleteTriggered = true;
        if (roundState == RoundState.Draw)
        {

            BattleComplete2(roundState);
        }
        else if (IsReplay() && SessionData.Instance.replayHistoryType == BattleHistoryType.DefendTower)
        {
            BattleComplete2((roundState == RoundState.P1Won) ? RoundState.P2Won : RoundState.P1Won);
        }
        else
        {
            BattleComplete2(roundState);
        }

    }

    /// <summary>
    /// Runs in BossPortal only, and once. Damage is the session boss HP minus the boss view's
    /// remaining hp, or the full session HP with no boss view; e.g. bossHP 5000 and hp 1200 give
    /// 3800. The value is stored on SessionData, sent to analytics and uploaded; the upload
    /// callback only logs.
    /// </summary>
    void UploadBossDamageDone()
    {
        if (gameMode == GameMode.BossPortal && !bossDamageDoneUploaded)
        {
            bossDamageDoneUploaded = true;
			BUnitView boss = GetBoss();
			int damageDone = 0;

			if (boss == null)
			{
				damageDone = SessionData.bossHP;
			}
			else
			{
            	damageDone = SessionData.bossHP - boss.hp;
			}
			
            SessionData.bossDamage = damageDone;
            Singleton<AnalyticsManager>.singleton.AttackBossEnd(SessionData.bossStage, damageDone);

            BossPortalData data = new BossPortalData();
            data.UploadDamageDone(damageDone, (bool valid) =>
            {
                Debug.Log("Applied damage done: " + valid + " " + damageDone);
            });
        }
    }

    /// <summary>
    /// Live multiplayer reports a won flag for the local side to the controller. Victory poses go
    /// to the controlled side's team when it wins, and to the opposing team on a draw. Outside
    /// playback, each hero's lifetime completed stats rise, and won stats too when the local side
    /// wins. A local win leads to WonCountdown; anything else, draws included, to
    /// GameOverCountdown.
    /// </summary>
    void BattleComplete2(RoundState roundState) {
        Time.timeScale = 1.0f;

        UploadBossDamageDone();

        if (isMultiplayer && !IsReplay()) {
            // Examples: P2Won with controlLeftSide false reports true, a Draw reports false, and
            // P1Won with controlLeftSide false reports false.
            multiplayerController2.GameOver( (roundState == RoundState.Draw)? false : (roundState==RoundState.P1Won && controlLeftSide || roundState==RoundState.P2Won && !controlLeftSide ) );
			uiController.hud.ShowPvPRoundWonIcon();
        }

		if (roundState == RoundState.Draw)
		{
			if (controlLeftSide)
			{
				enemyTeam.ShowVictory();
			}
			else
			{
				playerTeam.ShowVictory();
			}
		}
		else if (controlLeftSide && roundState == RoundState.P1Won)
		{
            playerTeam.ShowVictory();
        }
        else if (!controlLeftSide && roundState == RoundState.P2Won)
        {
            enemyTeam.ShowVictory();
        }

        //Analytics data
        if (!IsReplay())
        {
            foreach (var unitView in GetControlledTeamView().units)
            {
                if (unitView.unitModel.hero != null)
                {
                    switch (gameMode)
                    {
                        case GameMode.AttackTower:
                            unitView.unitModel.hero.lifetimeStats.towerAttacksCompleted += 1;
                            break;
                        case GameMode.Adventure:
                            unitView.unitModel.hero.lifetimeStats.campaignsCompleted += 1;
                            break;
                        case GameMode.HeroBattleParty1:
                            unitView.unitModel.hero.lifetimeStats.heroBattlesCompleted += 1;
                            break;
                    }
                }
            }
        }

        if ((roundState == RoundState.P1Won && controlLeftSide) || (roundState == RoundState.P2Won && !controlLeftSide))
        {
            if (!IsReplay())
            {
                foreach (var unitView in GetControlledTeamView().units)
                {
                    if (unitView.unitModel.hero != null)
                    {
                        switch (gameMode)
                        {
                            case GameMode.AttackTower:
                                unitView.unitModel.hero.lifetimeStats.towerAttacksWon += 1;
                                break;
                            case GameMode.Adventure:
                                unitView.unitModel.hero.lifetimeStats.campaignsWon += 1;
                                break;
                            case GameMode.HeroBattleParty1:
                                unitView.unitModel.hero.lifetimeStats.heroBattlesWon += 1;
                                break;
                        }
                    }
                }
            }

            state = BGameState.WonCountdown;

            StartCoroutine( WaitForWonCountdown() );
        }
        else
        {
            state = BGameState.GameOverCountdown;
            combatModel.State = BCombatModelState.GameOver;
            StartCoroutine( WaitForGameOver() );
        }
    }

    /// <summary>
    /// Holds the BattleComplete state for 1.5 s before the battle is resolved.
    /// </summary>
    IEnumerator OnBattleCompleteStandard(RoundState roundState)
    {
        state = BGameState.BattleComplete;
        yield return new WaitForSeconds(1.5f);
        BattleComplete(roundState);
    }

    /// <summary>
    /// Single-player stage change. After 1.5 s and any stageMovementPaused wait, player units walk
    /// on, while summoned units get no trigger. Enemy views move under the fade-out container and
    /// fade. The camera pans, and both spawn points shift one step: up by towerFloorHeight in
    /// towers, right by nextStageDistance otherwise. StartStage then spawns the next stage.
    /// </summary>
    IEnumerator OnCanMoveToNextStage(){
        yield return new WaitForSeconds(1.5f);
		stageTimeUpTriggered = false;
        pvpDoubleDamageTriggered = false;

        if (stageIndex >= stages.Count)
        {
            Debug.Log("Should call OnBattleCompleteStandard() instead");
        }
        else
        {
            while (stageMovementPaused)
            {
                yield return new WaitForSeconds(0.1f);
            }

            state = BGameState.MovingToNextStage;

            // The final battle animation plays when entering the last stage, e.g. stageIndex 2
            // with 3 stages.
            if (uiController != null && ShowStartEndDialogs && stageIndex == (stages.Count - 1))
            {
                uiController.ShowFinalBattleAnimation();
            }
        
            foreach (BUnitView unitView in playerTeam.units)
            {
                unitView.facingRight = controlLeftSide;

				if (!unitView.unitModel.summoned)
				{
	                unitView.animator.SetTrigger( "MoveToNextStage" );
				}
            }

            foreach (BUnitView unitView in enemyTeam.units ){
				unitView.transform.parent = fadeOutEnemyTeamContainer;

				if (!unitView.unitModel.summoned)
				{
                	unitView.animator.SetTrigger( "DeadFadeOut" );
				}
            }
            // Clearing the list before StartStage keeps the fading views out of its per-unit
            // resets and target selection.
            enemyTeam.units.Clear();

            StartCoroutine( PanCamera() );

            //move the enemy NPC team and the player's team to the right by a predefined fixed distance
            Vector3 spawnPos = enemyTeam.SpawnPos;

            if (IsTower)
            {
                spawnPos.y += config.towerFloorHeight;
            }
            else
            {
                spawnPos.x += config.nextStageDistance;
            }
            enemyTeam.SpawnPos = spawnPos;

            spawnPos = playerTeam.SpawnPos;

            if (IsTower)
            {
                spawnPos.y += config.towerFloorHeight;
            }
            else
            {
                spawnPos.x += config.nextStageDistance;
            }
            playerTeam.SpawnPos = spawnPos;

            StartStage();
            playerTeam.SetHPBarsVisible(false);
            enemyTeam.SetHPBarsVisible(false);
		}
    }
    
    /// <summary>
    /// Advances stageIndex and records the result: both teams alive or both dead is a Draw,
    /// otherwise the surviving side wins. Live battles also add defeated levels to the replay
    /// totals, with defender levels taken from the team opposing the controlled side. They log the
    /// same result into the replay's own round list.
    /// </summary>
    private void EndStage()
    {
        stageIndex++;
        bool p1Alive = playerTeam.IsAlive();
        bool p2Alive = enemyTeam.IsAlive();

        if(p1Alive==p2Alive)
        {
            roundStates.Add(RoundState.Draw);
        }else if(p1Alive)
        {
            roundStates.Add(RoundState.P1Won);
        }
        else
        {
            roundStates.Add(RoundState.P2Won);
        }

        
        //Analytics data
        if (!IsReplay())
        {
            if (controlLeftSide)
            {
                battleModel.replay.totalDefeatedDefenderLevels += enemyTeam.GetTotalDefeatedDefenderLevels();
                battleModel.replay.totalDefeatedAttackerLevels += playerTeam.GetTotalDefeatedDefenderLevels();
            }
            else
            {
                battleModel.replay.totalDefeatedDefenderLevels += playerTeam.GetTotalDefeatedDefenderLevels();
                battleModel.replay.totalDefeatedAttackerLevels += enemyTeam.GetTotalDefeatedDefenderLevels();
            }

            if (p1Alive == p2Alive)
            {
                battleModel.replay.roundStates.Add(RoundState.Draw);
            }
            else if (p1Alive)
            {
                battleModel.replay.roundStates.Add(RoundState.P1Won);
            }
            else
            {
                battleModel.replay.roundStates.Add(RoundState.P2Won);
            }
        }

    }

    /// <summary>
    /// After 1.5 s, live matches report the last stage (stageIndex - 1, since EndStage already
    /// advanced it) to analytics as a draw, win or loss for the controlled team. AI matches use the
    /// id "WC". BattleComplete then gets the overall result from the round counts.
    /// </summary>
    IEnumerator OnMultiplayerMatchComplete()
    {
        state = BGameState.BattleComplete;
        yield return new WaitForSeconds(1.5f);

        BTeamView controlledTeam = GetControlledTeamView();

        if (!IsReplay())
        {
            var gameId = SessionData.Instance.multiplayerController.gameData.matchID;
            if (SessionData.Instance.multiplayerController.aiMode)
                gameId = "WC";

            if (P1Won() == P2Won())
                Singleton<AnalyticsManager>.singleton.EndHeroBattle(AnalyticsManager.CombatStatus.Draw, stageIndex - 1, gameId);
            else if (controlledTeam.IsAlive())
                Singleton<AnalyticsManager>.singleton.EndHeroBattle(AnalyticsManager.CombatStatus.Win, stageIndex - 1, gameId);
            else
                Singleton<AnalyticsManager>.singleton.EndHeroBattle(AnalyticsManager.CombatStatus.Loss, stageIndex - 1, gameId);
        }

        BattleComplete(GetBattleCompleteRoundState());
    }

	IEnumerator OnCanMoveToNextStageMultiplayer()
    {
        invalidHP = false;
        yield return new WaitForSeconds(1.5f);
        stageTimeUpTriggered = false;
        pvpDoubleDamageTriggered = false;

		if (IsMatchComplete())
		{
			Debug.Log("Should call OnMultiplayerMatchComplete instead");
		}
		else
		{
            if(!IsReplay())
                Singleton<AnalyticsManager>.singleton.EndHeroBattle(AnalyticsManager.CombatStatus.Empty, stageIndex - 1, SessionData.Instance.multiplayerController.gameData.matchID);

            // Only the controlled team's health percents are kept, and only when that team won the
            // stage.
            if (GetControlledTeamView().CanMoveToTheNextStage())
            {
                stageClearedHpPercents.AddRange(GetControlledTeamView().GetHealthPercents());
            }

            // If the player team cannot move on, the enemy team is treated as the one moving,
            // including when neither team can.
            bool p1Moving = playerTeam.CanMoveToTheNextStage();
            BTeamView movingTeam = (p1Moving) ? playerTeam : enemyTeam;
			BTeamView killedTeam = (p1Moving) ? enemyTeam : playerTeam;

			while( stageMovementPaused ) {
                yield return new WaitForSeconds(0.1f);
            }

            state = BGameState.MovingToNextStage;

			// The winner jumps off screen and the loser fades out. Both lists are emptied so
			// StartStage begins with no views, and the freshly spawned teams then run in.
			foreach (BUnitView unitView in movingTeam.units )
			{
				unitView.MultiplayerWinnerJumpOffScreen();
			}
			movingTeam.units.Clear();


			foreach (BUnitView unitView in killedTeam.units )
			{
				unitView.transform.parent = fadeOutEnemyTeamContainer;
				unitView.animator.SetTrigger( "DeadFadeOut" );
			}
			killedTeam.units.Clear();

            // MultiplayerPanCamera does not move the camera; it only holds panning true for up to
            // 4 s.
            StartCoroutine( MultiplayerPanCamera() );

			Vector3 enemyPos = enemyTeam.SpawnPos;
            enemyTeam.SpawnPos = enemyPos;

			Vector3 playerPos = playerTeam.SpawnPos;
            playerTeam.SpawnPos = playerPos;
            
            StartStage();

			foreach (BUnitView unitView in playerTeam.units )
			{
				unitView.RunIn();

				if (!unitView.unitModel.summoned)
				{
	                unitView.animator.SetTrigger( "MoveToNextStage" );
				}
			}

			foreach (BUnitView unitView in enemyTeam.units )
			{
				unitView.RunIn();

				if (!unitView.unitModel.summoned)
				{
	                unitView.animator.SetTrigger( "MoveToNextStage" );
				}
			}

			playerTeam.SetHPBarsVisible(false);
			enemyTeam.SetHPBarsVisible(false);
        }
    }

    public bool IsTower
    {
        get
        {
            return adventure.backgroundType == BackgroundType.Tower || adventure.backgroundType == BackgroundType.WizardsTower;
        }
    }

    //Once the battle is over we prepare the data to return back to the menus scene
    void GameOver(bool timeUp)
    {
        // Time scale is reset first, and the lootApplied guard makes the rest run once.
        // CombatLost's flag is true on time-up, or when the battle ended with no disconnect and no
        // instant end. Live multiplayer tears down the controller before the loot is applied.
        Time.timeScale = 1.0f;

        if (lootApplied)
            return;
        lootApplied = true;

        state = BGameState.GameOver;

		if (uiController != null)
			uiController.HideGameUI();

        //always reward something even when loosing the battle
		bool isReplay = IsReplay();
		combatLoot.CombatLost(battleModel.replay, timeUp || (!disconnected && !instantEndGameTriggered), stageIndex);

        if ((uiController != null) && uiController.gameOverPanelView)
        {
            uiController.gameOverPanelView.Show(timeUp);
        }

        if (isMultiplayer && !isReplay)
            DestroyMultiplayer();

        combatLoot.Apply();
    }

    IEnumerator WaitForGameOver() {
        state = BGameState.GameOverCountdown;
        yield return new WaitForSeconds (1.5f);

        GameOver(false);
    }

	public bool IsMainBossBattle()
	{
		return bossBackgroundAnimator != null;
	}

    /// <summary>
    /// Waits 3 s after a main boss battle and 0.8 s otherwise. Rewards are applied at once unless
    /// the combat has a boss unit and boss animations are allowed. In that case the boss-defeated
    /// panel shows first, and rewards wait until playingTransitionAnimation clears.
    /// </summary>
    IEnumerator WaitForWonCountdown()
    {
		if (IsMainBossBattle())
		{
			yield return new WaitForSeconds(3);
		}
		else
		{
        	yield return new WaitForSeconds(0.8f);
		}

        state = BGameState.BattleComplete;

		if ((combatModel.GetBossUnitCode() == UnitCode.None) || !CanShowBossBattleAnimations())
		{
      		WonBattle();        
		}
		else
		{
			uiController.pnlBossDefeated.gameObject.SetActive(true);
			playingTransitionAnimation = true;

			StartCoroutine(BattleWon_WaitForAnimationToComplete());
		}
    }

	#endregion Monobehaviour
    #region GameIsOver
	/// <summary>
	/// In playback the value comes from the recorded p1 stage count: one stage gives 1, any other
	/// count gives 2. Live multiplayer reads it from game data, and single player gets 0.
	/// </summary>
	public int GetmpBestOutOf()
	{
        if (IsReplay())
        {
            if (battleModel.replay.p1Data.stages.Count == 1)
                return 1;
            else
                return 2;
        }

		if (multiplayerController2 != null)
		{
			return multiplayerController2.gameData.mpBestOutOf;
		}

		return 0;
	}

	/// <summary>
	/// Draws count toward both sides. With bestOutOf 2, [P1Won, Draw] gives 1 + 1 = 2 and the match
	/// is complete, while [P1Won, P2Won] gives 1 each and it is not. With 0 the result is always
	/// complete.
	/// </summary>
	private bool IsMatchComplete()
	{
        int bestOutOf = GetmpBestOutOf();
		int p1Won = GetRoundStateCount(RoundState.P1Won);
		int p2Won = GetRoundStateCount(RoundState.P2Won);
        int draw = GetRoundStateCount(RoundState.Draw);

		if (p1Won + draw >= bestOutOf)
			return true;

		if (p2Won + draw >= bestOutOf)
			return true;

		return false;
	}

	private bool P1Won()
	{
		// A side wins only when the match is complete and it has strictly more stage wins.
		if (!IsMatchComplete())
			return false;

        return (GetRoundStateCount(RoundState.P1Won) > GetRoundStateCount(RoundState.P2Won));
	}

	private bool P2Won()
	{
		if (!IsMatchComplete())
			return false;

        return (GetRoundStateCount(RoundState.P2Won) > GetRoundStateCount(RoundState.P1Won));
	}

	private RoundState GetBattleCompleteRoundState()
	{
		// Both false, from a tie or an unfinished match, maps to Draw.
		if (P1Won() == P2Won())
			return RoundState.Draw;

		if (P1Won())
			return RoundState.P1Won;
		
		return RoundState.P2Won;
	}

	/// <summary>
	/// Returns false when a stage ended and a transition started, so Update skips input and turns
	/// this frame. It always returns true while panning. Multiplayer ends a stage when either team
	/// can move on. Single player ends it when the player team can; a wiped player team loses, and
	/// stageIndex reaching stages.Count wins.
	/// </summary>
	private bool CheckPlayingState()
	{
		 
		 if (panning){
			 return true;
		 }

	    if (isMultiplayer) {
                bool p1Alive = playerTeam.IsAlive();
			BTeamView controlledTeam = GetControlledTeamView();

            // EndStage runs in the same frame the stage ends, so IsMatchComplete already counts
            // this stage's result.
            bool teamMoved = playerTeam.CanMoveToTheNextStage() || enemyTeam.CanMoveToTheNextStage();
			if (teamMoved) {
                EndStage();
            }

			if (IsMatchComplete())
			{
				multiplayerValdidationProcessed = false;
                StartCoroutine( OnMultiplayerMatchComplete() );
			}
			else if (teamMoved)
			{
				Debug.Log("-------- END ROUND: p1HP:" + playerTeam.teamModel.GetTotalHPMsg() + ", p2HP:" + enemyTeam.teamModel.GetTotalHPMsg());
				multiplayerValdidationProcessed = false;
				// Live human matches send validation data: the combat random read index, plus the
				// left team's model if that team is alive, otherwise the right team's.
				if (!IsReplay() && !multiplayerController2.aiMode)
					multiplayerController2.SendEndStageValidationData( battleModel.currentCombat.random.readIndex, (p1Alive)? playerTeam.teamModel : enemyTeam.teamModel);

				if (animator != null)
				{
					animator.SetInteger(BUnitAnimationHashID.stageIndex, stageIndex);
					animator.SetTrigger(BUnitAnimationHashID.endStageTrigger);
				}
                StartMoveToNextStageCoroutine();
                    state = BGameState.ProcessingEndStage;
                    return false;
            }
        }
        else//single player
        {
			bool teamMoved1 = playerTeam.CanMoveToTheNextStage();
			if (teamMoved1) {
                EndStage();
            }

			// A wiped player team records the stage and loses the battle after 1.5 s.
			if (!playerTeam.IsAlive()) {
				EndStage();
				StartCoroutine( OnBattleCompleteStandard(RoundState.P2Won) );
                return false;
            }

			// After EndStage, stageIndex equal to stages.Count means the last stage was cleared.
			if (stageIndex >= stages.Count) {
				StartCoroutine( OnBattleCompleteStandard(RoundState.P1Won) );
			}
			else if (teamMoved1){


				if (this.animator != null)
				{
					this.animator.SetInteger(BUnitAnimationHashID.stageIndex, stageIndex);
					this.animator.SetTrigger(BUnitAnimationHashID.endStageTrigger);
				}
				
				StartMoveToNextStageCoroutine();
				state = BGameState.ProcessingEndStage;
				return false;
            }
        }
        return true;
    }

	private void StartMoveToNextStageCoroutine()
	{
		if (isMultiplayer)
		{
			StartCoroutine( OnCanMoveToNextStageMultiplayer() );
		}
		else
		{
			StartCoroutine( OnCanMoveToNextStage() );
		}
	}

	/// <summary>
	/// Moves the camera one stage step over 1.5 s with SmoothStep easing; e.g. at 0.375 s the ratio
	/// 0.25 eases to 3(0.25)² − 2(0.25)³ = 0.15625. panning stays true throughout, so
	/// CheckPlayingState returns early and MovingToNextStage waits. HP bars reappear at the end.
	/// </summary>
	public IEnumerator PanCamera()
	{
		panning = true;
		Transform cameraTransform = Camera.main.transform;

		Vector3 pos = cameraTransform.position;
		Vector3 target = pos;

        if (IsTower)
            target.y += config.towerFloorHeight;
        else
            target.x += config.nextStageDistance;
		
		Vector3 startPos = pos;
		float timeDelta = 0;
        float duration = 1.5f;
		float ratio = 0;
		float ratioTotal = 0;
		// The loop ends once the eased ratio reaches 1, which happens when the elapsed time
		// reaches the duration.
		while (ratioTotal < 1f) 
		{
			timeDelta += Time.deltaTime;
			ratio = timeDelta / duration;
			ratioTotal = Mathf.SmoothStep(0, 1, ratio);
			pos = Vector3.Lerp(startPos, target, ratioTotal);
			cameraTransform.position = pos;
			yield return null;
		}
		cameraTransform.position = pos;
		
		panning = false;

		playerTeam.SetHPBarsVisible(true);
		enemyTeam.SetHPBarsVisible(true);
	}

	public IEnumerator MultiplayerPanCamera()
	{
		panning = true;
		yield return new WaitForSeconds(4.0f);

		panning = false;
	}

	/// <summary>
	/// Clears panning before MultiplayerPanCamera's 4 s wait ends.
	/// </summary>
	public void MultiplayerStageTransitionComplete()
	{
		panning = false;
	}
    #endregion GameIsOver

    #region Tower_Methods

    void FixedCameraWidth()
    {
	}

	/// <summary>
	/// In AttackTower, WizardsTower and BossPortal a time-up ends the battle as a time-up loss. The
	/// battle model is told, the stage recorded, boss damage uploaded and GameOver(true) run.
	/// Wizards Tower first stores the living enemy floor team. Other modes only set
	/// stageTimeUpTriggered, which the next multiplayer turn sends as a StageTimeUpTriggered event.
	/// </summary>
	public void TimeUp()
	{
        Time.timeScale = 1.0f;
        if (gameMode == GameMode.WizardsTower)
		{
			stageTimeUpTriggered = true;
			StoreWizardTowerStage();
		}

		if (gameMode == GameMode.AttackTower || gameMode == GameMode.WizardsTower || gameMode == GameMode.BossPortal)
		{
			battleModel.TimeUp();
			EndStage();
            UploadBossDamageDone();

            GameOver(true);
		}
		else
		{
			stageTimeUpTriggered = true;
		}
	}

    /// <summary>
    /// On touch devices it checks the first touch's finger id against the EventSystem, then the
    /// mouse pointer id -1.
    /// </summary>
    bool ClickedUI()
    {
		if (Input.touchSupported)
		{
			if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
			{
				return true;
			}
		}

        if (EventSystem.current.IsPointerOverGameObject(-1))
		{
			  return true;
		}

		return false;
    }

    #endregion Tower_Methods

    #region Multiplayer

    void MultiplayerError()
    {
    }

    /// <summary>
    /// Runs in live battles only, and once. It writes a SyncError event to the replay's last turn,
    /// gives back one battle ticket and lowers the total game count by one.
    /// </summary>
    void OnDesync()
	{

		if (!desyncRefunded && !IsReplay())
		{
			battleModel.replay.SetLastTurnEvent(false, BTurnDataEvent.SyncError);
			Secure.PlayerProfile.Instance.heroBattleData.AddBattleTickets(1);
			Secure.PlayerProfile.Instance.heroBattleData.totalGames--;
			desyncRefunded = true;
		}
		
	}
    #endregion Multiplayer

    #region Debug_Methods
    void HandleLog(string logString, string stackTrace, LogType type) {
    }
    #endregion Debug_Methods

	#region Main_GameController_Loop

    public void SetcheckRceivedMessageTimer2(bool enabled)
    {
        if(multiplayerController2!=null && multiplayerController2.relay!=null)
            multiplayerController2.relay.EnableCheckRceivedMessageTimer(enabled);
    }

    /// <summary>
    /// Pumps the controller unless disconnected. The relay's receive timer stays enabled only while
    /// playing or syncing with every unit idle. The syncing dialog hides once the state has left
    /// Startup, then the state switch runs.
    /// </summary>
    void Update() {
        if((multiplayerController2!=null) && !disconnected)
            multiplayerController2.Update();

		FixedCameraWidth();

        SetcheckRceivedMessageTimer2((state == BGameState.Playing || syncing) && playerTeam.AllUnitsInIdleState() && enemyTeam.AllUnitsInIdleState());
        if (state != BGameState.Startup && syncing)
        {
            uiController.syncingDialog.gameObject.SetActive(false);
            syncing = false;
        }

        switch (state) {
			case BGameState.Startup:

				// Live multiplayer first sends a startup turn and shows the syncing dialog. On
				// later frames, once the stage's turn is ready, the intro text and countdown
				// start. Other battles start the countdown at once. StartupCountdown sets its
				// state before its first yield, so this branch starts it only once.
				if (autoStart) {

					if (isMultiplayer && !IsReplay())
                    {
                        if (syncing)
                        {
                            if (multiplayerController2.TurnReady(stageIndex))
                            {
								StartCoroutine(ShowBattleIntroTxt());
                                uiController.lblSyncing.text = Localization.Instance.GetText("Combat.Syncing");
                                uiController.syncingDialog.gameObject.SetActive(false);
                                StartCoroutine(StartupCountdown());
                            }
                        }
                        else
                        {
                    BTurnData turnData = CreateMultiplayerTurn();
                    multiplayerController2.SendTurn( turnData );
                            uiController.syncingDialog.gameObject.SetActive(true);
                            syncing = true;
                        }
                    }
                    else
                        StartCoroutine(StartupCountdown());
                }

                // Example offset: player spawn x = -4 and enemy spawn x = 6 give (6 − 4) / 2 = 1,
                // so the camera moves 1 unit right.
                if (!cameraStartupOffsetTriggered && isMultiplayer && !controlLeftSide)
                {
                    cameraStartupOffsetTriggered = true;

                    //we need to offset the camera slightly when starting in hero battle so that at least 1 unit is visible on the right side of the game screen
                    Vector3 playerPosition = playerTeam.GetSpawnPos(0, 0);
                    Vector3 enemyPosition = enemyTeam.GetSpawnPos(0, 0);
                    float offset = Mathf.Abs(enemyPosition.x) - Mathf.Abs(playerPosition.x);
                    offset /= 2f;

                    Transform cam = Camera.main.transform;
                    Vector3 camPos = cam.position;
                    camPos.x += offset;
                    Camera.main.transform.position = camPos;
                }

				break;
        case BGameState.Playing:

                // A stage that just ended, or a running transition animation, skips input and turn
                // requests for this frame.
                if (!CheckPlayingState() || playingTransitionAnimation) {
                    break;
                }

                if (uiController != null && uiController.hud != null && debugSettings.autoMaxSoulSkillBar)
                {
                    uiController.hud.DebugMaxSoulBar();
                }

			if (enableInput) {
                    if (Input.GetMouseButtonDown(0) && !ClickedUI()) {
	                    // Clicks change selections only while recording; playback ignores them.
	                    if (battleModel.replay.recording) {

		                    //shoot a ray forward and find a collider to get the selected unit
		                    RaycastHit hit;
		                    Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);

		                    bool clickedUnit = false;
		                    if (Physics.Raycast(ray, out hit)) {
		                        if (hit.transform != null) {
		                            BUnitColliderView unit = hit.transform.GetComponent<BUnitColliderView>();
		                            if (unit != null) {
                                        var rayClickedUnit = unit.unit;

                                        // Hidden units cannot be selected. For the controlled
                                        // side, clicking an own unit sets the ally selection and
                                        // clicking a living opponent sets the enemy selection;
                                        // dead opponents are ignored.
                                        if (rayClickedUnit.unitModel.hiddenUnit) {
                                            rayClickedUnit = null;
                                        } else if(controlLeftSide) {
		                                    if (rayClickedUnit.isPlayer || rayClickedUnit.IsAlive()) {
		                                        if (rayClickedUnit.isPlayer) {
													if (playerTeam.teamModel.SelectedAllyUnit != rayClickedUnit.unitModel)
		                                            {
		                                                playerTeam.teamModel.SelectedAllyUnit = rayClickedUnit.unitModel;
		                                            }
		                                        } else {
													if (playerTeam.teamModel.SelectedEnemyUnit != rayClickedUnit.unitModel)
		                                            {
		                                                playerTeam.teamModel.SelectedEnemyUnit = rayClickedUnit.unitModel;

                                                    }
		                                        }
		                                        clickedUnit = true;
		                                    }
                                        } else {
                                            if (!rayClickedUnit.isPlayer || rayClickedUnit.IsAlive()) {
                                                if (!rayClickedUnit.isPlayer) {
													if (enemyTeam.teamModel.SelectedAllyUnit != rayClickedUnit.unitModel)
		                                            {
		                                                enemyTeam.teamModel.SelectedAllyUnit = rayClickedUnit.unitModel;
		                                            }
		                                        } else {
													if (enemyTeam.teamModel.SelectedEnemyUnit != rayClickedUnit.unitModel)
		                                            {
		                                                enemyTeam.teamModel.SelectedEnemyUnit = rayClickedUnit.unitModel;
														
		                                            }
		                                        }
		                                        clickedUnit = true;
		                                    }
		                                }
		                            }
		                        }
		                    } else if(!clickedUnit) {       //no collider hit
		                    	// Runs only when the raycast hits no collider. Positions are
		                    	// measured from the screen centre, and the spawn points one unit
		                    	// inside each front row are projected the same way. Clicks between
		                    	// them keep selections. Outside that band, the click's half
		                    	// decides whether the ally or the enemy selection is cleared; for
		                    	// the right side x is negated first.
		                    	float screenPosX = Input.mousePosition.x - Screen.width / 2;

						        float spawnDistance = 1;

						        Vector3 p1SpawnPos = playerTeam.GetSpawnPos(0, 0, 0);
						        Vector3 p2SpawnPos = enemyTeam.GetSpawnPos(0, 0, 0);

						        p1SpawnPos.x += spawnDistance;
						        p2SpawnPos.x -= spawnDistance;

						        float p1WorldToScreenPoint = Camera.main.WorldToScreenPoint(p1SpawnPos).x - Screen.width / 2;
						        float p2WorldToScreenPoint = Camera.main.WorldToScreenPoint(p2SpawnPos).x - Screen.width / 2;

		                        bool isBetween = false;

		                        if(controlLeftSide && screenPosX > p1WorldToScreenPoint && screenPosX < p2WorldToScreenPoint)
		                        {
		                            isBetween = true;
		                        }
		                        else if(!controlLeftSide && screenPosX > p2WorldToScreenPoint && screenPosX < p1WorldToScreenPoint)
		                        {
		                            isBetween = true;
		                        }

		                        if (!controlLeftSide)
		                        {
		                        	screenPosX = -screenPosX;
		                        }
		                        if (isBetween == false)
		                        {
		                            if (controlLeftSide) {
		                                if (screenPosX < 0) {
		                                    playerTeam.teamModel.SelectedAllyUnit = null;
		                                } else {
		                                    playerTeam.teamModel.SelectedEnemyUnit = null;
		                                }
		                            } else {
		                                if (screenPosX > 0) {
		                                    enemyTeam.teamModel.SelectedAllyUnit = null;
		                                } else {
		                                    enemyTeam.teamModel.SelectedEnemyUnit = null;
		                                }
		                            }
		                        }
		                    }
		                }
		            }
		        }
				//check replay mode
                if (canRequestNextTurn && !aiPaused && CanProcessSkill())
                {
                    // Single player and playback advance turns locally. Playback first checks the
                    // recorded turn: time-up, disconnect, quit, error and sync-error events end
                    // the battle through the same handlers used live.
                    if (multiplayerController2 == null || IsReplay()) {
                        canRequestNextTurn = false;
                        
                        //fixed the stack
                        uiController.skillStack.DisplayStack();
						//check if it is replay mode
                        if (IsReplay()) {
                            // On a recorded time-up, Attack Tower ends the battle directly. Other
                            // modes kill both teams and read past the turn, so CheckPlayingState
                            // ends the stage.
                            if (battleModel.replay.IsTimeUp()) {
								if (gameMode == GameMode.AttackTower)
								{
									bool myReplay = SessionData.Instance.replayHistoryType == BattleHistoryType.DefendTower;
									if (myReplay)
									{
										InstantLose(false);
									}
									else
									{
										GameOver(true);
									}
								}
								else
								{
									enemyTeam.KillTeam();
									playerTeam.KillTeam();
									turnIndex++;
									battleModel.replay.ReadTurn();
								}
                                
                                return;
                            } else {
                                BTurnData p1 = battleModel.replay.GetTurnData(true);
                                BTurnData p2 = battleModel.replay.GetTurnData(false);

                                // Checked in this order: disconnects, then quits, then errors,
                                // then sync errors, with p1 before p2 in each pair.
                                if (p1.turnEvent == BTurnDataEvent.Disconnected) {
                                    MultiplayerController_OnDisconnected(multiplayerController2, true);
                                    return;
                                } else if (p2.turnEvent == BTurnDataEvent.Disconnected) {
                                    MultiplayerController_OnDisconnected(multiplayerController2, false);
                                    return;
                                } else if (p1.turnEvent == BTurnDataEvent.Quit) {
                                    InstantLose(true);
                                    return;
                                } else if (p2.turnEvent == BTurnDataEvent.Quit) {
                                    InstantWin(true);
                                    return;
                                } else if (p1.turnEvent == BTurnDataEvent.Error || p2.turnEvent == BTurnDataEvent.Error) {
                                    MultiplayerController_OnError(multiplayerController2, "Network error");
                                    return;
                                } else if (p1.turnEvent == BTurnDataEvent.SyncError || p2.turnEvent == BTurnDataEvent.SyncError) {
                                    InstantLose(false, true);
                                    return;
                                }
                            }
                        }
						// When no further turn can start, the replay's Won result decides the end.
						// For a Defend Tower replay in Attack Tower the mapping is reversed.
						if (!battleModel.StartNextTurn())
						{
                            BReplay myReplay = battleModel.replay;

                            if (gameMode == GameMode.AttackTower)
							{
								bool myReplay2 = SessionData.Instance.replayHistoryType == BattleHistoryType.DefendTower;
								if (myReplay2)
								{
									if (myReplay.Won())
									{
										InstantLose(false);
									}
									else
									{
										InstantWin(false);
									}
								}
								else
								{
									if (battleModel.replay.Won())
									{
										InstantWin(false);
									}
									else
									{
										InstantLose(false);
									}
								}
								
							}
							else
							{
								if (battleModel.replay.Won())
								{
									InstantWin(false);
								}
								else
								{
									InstantLose(false);
								}
							}
                            
						}
						else
						{
							turnIndex++;
							uiController.hitTextFloatManager.StartNextTurn();
						}

                    }
                    else {
						// Live multiplayer goes on only when both sides' turns for this stage are
						// queued.
						bool turnReady = multiplayerController2.TurnReady(stageIndex);

    					if (turnReady) {
    						if (multiplayerController2.gameData.PeekOpponentTurn().turnEvent == BTurnDataEvent.DoubleDamage)
    						{
    							pvpDoubleDamageOponentRecv = true;
    						}
                            // Double damage switches on once, and only when the local request and
                            // the opponent's DoubleDamage event are both present.
                            if (!combatModel.doubleDamageModeActive && pvpDoubleDamageOponentRecv && pvpDoubleDamageTriggered)
    						{
    							Debug.Log("doubleDamageModeActive");
    							combatModel.doubleDamageModeActive = true;
    						}

    						#region stage_timeup_start
                            var p1Turn1 = multiplayerController2.gameData.PeekP1Turn();
                            var p2Turn1 = multiplayerController2.gameData.PeekP2Turn();

						    // When both peeked turns flag stage time-up, both teams are killed,
						    // the battle model gets TimeUp and the turn is dequeued without
						    // running skills.
						    if (p1Turn1.stageTimeUpTriggered && p2Turn1.stageTimeUpTriggered)
						    {
						        //go directly to the end stage
						        playerTeam.KillTeam();
						        enemyTeam.KillTeam();
						        turnIndex++;
						        battleModel.TimeUp();

						        multiplayerController2.DequeueCurrentTurn();
						        return;
						    }
						    #endregion stage_timeup_end

                            turnIndex++;

                            BCombatModel combat = battleModel.currentCombat;

                            // Selections are saved first. The turn then runs with the selections
                            // and soul skills carried in both received turn datas. Afterwards only
                            // the controlled side's selections are restored.
                            BUnitModel oldP1Ally = combat.p1Team.SelectedAllyUnit;
                            BUnitModel oldP1Enemy = combat.p1Team.SelectedEnemyUnit;

                            BUnitModel oldP2Ally = combat.p2Team.SelectedAllyUnit;
                            BUnitModel oldP2Enemy = combat.p2Team.SelectedEnemyUnit;

							var gameData = multiplayerController2.gameData;

							BTurnData p1TurnData = gameData.PeekP1Turn();
							BTurnData p2TurnData = gameData.PeekP2Turn();

							bool syncIfEnabled = !multiplayerController2.aiMode;
							// In human matches, turn data that fails IsSyncEqual counts as a
							// desync. Analytics gets the serialized replay, a ticket is refunded
							// and the match ends as a sync-error loss.
							if (syncIfEnabled && !p1TurnData.IsSyncEqual(p2TurnData))
							{
								Singleton<AnalyticsManager>.singleton.HeroBattleDesync(multiplayerController2.gameData.matchID, battleModel.replay.Serialize(), "Turn");

								OnDesync();
								Debug.Log("#######PvpSyncTurn:###########");
								battleModel.replay.DebugLog();
								InstantLose(false, true);
								return;
							}
							
                            // The reply turn is created before the received selections are
                            // applied, and sent only after the turn has started.
                            var p2Turn = CreateMultiplayerTurn();
							multiplayerController2.DequeueCurrentTurn();
							combat.p1Team.SelectedAllyUnit = p1TurnData.GetSelectedAllyUnit(combat.p1Team);
							combat.p1Team.SelectedEnemyUnit = p1TurnData.GetSelectedEnemyUnit(combat.p2Team);
							combat.p2Team.SelectedAllyUnit = p2TurnData.GetSelectedAllyUnit(combat.p2Team);
							combat.p2Team.SelectedEnemyUnit = p2TurnData.GetSelectedEnemyUnit(combat.p1Team);
                            combat.requestedP1SoulSkill = p1TurnData.GetRequestedSoulSkill(combat.p1Team);
                            combat.requestedP2SoulSkill = p2TurnData.GetRequestedSoulSkill(combat.p2Team);
                            canRequestNextTurn = false;

                            //fixed the stack
                            uiController.skillStack.DisplayStack();

    						battleModel.StartNextTurn();

    						uiController.hitTextFloatManager.StartNextTurn();

                            if (controlLeftSide) {
                                combat.p1Team.SelectedAllyUnit = oldP1Ally;
                                combat.p1Team.SelectedEnemyUnit = oldP1Enemy;
                            } else {
                                combat.p2Team.SelectedAllyUnit = oldP2Ally;
                                combat.p2Team.SelectedEnemyUnit = oldP2Enemy;
                            }

                            multiplayerController2.SendTurn( p2Turn );
						}
					}
				}
				break;
			case BGameState.MovingToNextStage:

				// Ends when player units have finished moving, no pan is running and no transition
				// animation plays. The soul bar UI returns unless the HUD hid it, play resumes,
				// and the tutorial animator gets the start-stage trigger.
				if (playerTeam.MoveToNextStageComplete() && !panning && !playingTransitionAnimation) {
                    //show the combat stuff like hp bars
                    if (uiController != null && uiController.hud != null)
                    {
                        if (!uiController.hud.soulBarButtonsHidden)
                        {
                            uiController.hud.SetSoulButtonsVisible(true);
                        }
                        if (!uiController.hud.soulBarHidden)
						{
		                    uiController.hud.pnlSoulBar.gameObject.SetActive(true);
						}
                    }

					state = BGameState.Playing;
					canRequestNextTurn = true;
					if (this.animator != null)
					{
						this.animator.SetInteger(BUnitAnimationHashID.stageIndex, stageIndex);
						this.animator.SetTrigger(BUnitAnimationHashID.startStageTrigger);
					}
                }
                break;
            case BGameState.StartWalkIn:
                //play walk animation until all team members are outside the frame
                if (startWalkInTickCount == 0) {
                    startWalkInTickCount++;
                    break;
                } else {
                    startWalkInTickCount++;
                }

                bool hasMoving = false;
                // Walk-in ends once no player unit is still in MovingToNextStage.
                foreach (BUnitView unitView in playerTeam.units) {
                    if (unitView.state == BUnitState.MovingToNextStage) {
                        hasMoving = true;
                        break;
                    }
                }

                if (!hasMoving) {
                    state = BGameState.Playing;
                }
                break;
        }
    }

    /// <summary>
    /// Builds the opponent's turn in AI matches. The AI soul skill is chosen for the team opposite
    /// the controlled one and stored as that side's requested soul skill. Stage time-up takes
    /// precedence over double damage as the turn event.
    /// </summary>
    private BTurnData CreateAITurn()
    {
        string ai_DBG = string.Empty;

		BTurnDataEvent turnEvent = BTurnDataEvent.None;
		if (stageTimeUpTriggered)
		{
			turnEvent = BTurnDataEvent.StageTimeUpTriggered;
		}
        else if (pvpDoubleDamageTriggered)
        {
            turnEvent = BTurnDataEvent.DoubleDamage;
        }

        BCombatModel combat = battleModel.currentCombat;
        string dbg = "P1:" + playerTeam.teamModel.GetTotalHPMsg() + "\nP2:" + enemyTeam.teamModel.GetTotalHPMsg();

        var team = GetControlledTeamView().OtherTeam;
        BSoulSkillModel soulSkill = battleModel.GetAISoulSkill(team);

        if (!controlLeftSide) {
            combat.requestedP1SoulSkill = soulSkill;
            return new BTurnData(combatModel.random.readIndex, combat.p1Team, soulSkill, ai_DBG, dbg, stageIndex, turnEvent);
        }else{
            combat.requestedP2SoulSkill = soulSkill;
            return new BTurnData(combatModel.random.readIndex, combat.p2Team, soulSkill, ai_DBG, dbg, stageIndex, turnEvent);
        }
    }

    /// <summary>
    /// In AI mode the AI's turn is sent first. The returned local turn holds the combat random read
    /// index, the controlled team, its requested soul skill, an HP debug string, the stage index
    /// and the event.
    /// </summary>
    private BTurnData CreateMultiplayerTurn()
    {
        string ai_DBG = string.Empty;

        BCombatModel combat = battleModel.currentCombat;
        string dbg = "P1:" + playerTeam.teamModel.GetTotalHPMsg() + "\nP2:" + enemyTeam.teamModel.GetTotalHPMsg();

		BTurnDataEvent turnEvent = BTurnDataEvent.None;
		if (stageTimeUpTriggered)
		{
			turnEvent = BTurnDataEvent.StageTimeUpTriggered;
		}
        else if (pvpDoubleDamageTriggered)
        {
            turnEvent = BTurnDataEvent.DoubleDamage;
        }

        if (multiplayerController2.aiMode)
        {
            var aiTurn = CreateAITurn();
            multiplayerController2.SendAITurn( aiTurn );
        }

        if (controlLeftSide) {
            return new BTurnData(combatModel.random.readIndex, combat.p1Team, combat.requestedP1SoulSkill, ai_DBG, dbg, stageIndex, turnEvent);
        }else{
            return new BTurnData(combatModel.random.readIndex, combat.p2Team, combat.requestedP2SoulSkill, ai_DBG, dbg, stageIndex, turnEvent);
        }
    }

    string FormatUnit(BUnitModel unit)
    {
        if (unit == null)
            return "NULL";
        else
            return unit.unitCode.ToString();
    }

    /// <summary>
    /// Example: name "P1" with ally code A and no enemy gives "P1: Ally:A"; both units null gives
    /// an empty string.
    /// </summary>
    string FormatTurnInfo(string name, BUnitModel selectedAlly, BUnitModel selectedEnemy) {
        string debugMsg = string.Empty;

        if (selectedAlly != null || selectedEnemy != null) {
            debugMsg = name + ":";
            if (selectedAlly != null) {
                debugMsg += " Ally:" + selectedAlly.unitCode;
            }
            if (selectedEnemy != null) {
                debugMsg += " Enemy:" + selectedEnemy.unitCode;
            }
        }

        return debugMsg;
    }

	/// <summary>
	/// The replay is saved first. On a quit or loss, the Wizards Tower floor or boss damage is
	/// stored unless a time-up already did it. Training mode is set, the profile saved and the
	/// combat ended, with Replay status during playback. The next scene is then the dynamic event
	/// editor, the tutorial animator's exit, or the menus scene.
	/// </summary>
	public void ReturnToMainMenu(AnalyticsManager.CombatStatus status)
    {
        SaveReplay();

        if (!stageTimeUpTriggered && SessionData.Instance.sceneCameFrom == SceneID.WizardsTower)
        {
            if (status == AnalyticsManager.CombatStatus.Quit || status == AnalyticsManager.CombatStatus.Loss)
            {
                StoreWizardTowerStage();
            }
        }

        if (!stageTimeUpTriggered && gameMode == GameMode.BossPortal)
        {
            if (status == AnalyticsManager.CombatStatus.Quit || status == AnalyticsManager.CombatStatus.Loss)
            {
                UploadBossDamageDone();
            }
        }


		// Example: losing at lord level 9 turns training mode on; level 10, or any result other
		// than a loss, turns it off.
		if (status == AnalyticsManager.CombatStatus.Loss && Secure.PlayerProfile.Instance.lordLevel < 10)
		{
			Secure.PlayerProfile.Instance.SetTrainingMode(true);
		}
		else
		{
			Secure.PlayerProfile.Instance.SetTrainingMode(false);
		}

        Secure.PlayerProfile.Instance.Save(false);

        if (IsReplay())
            status = AnalyticsManager.CombatStatus.Replay;
        
        // Read before EndCombat is called.
        bool dynamicAdventure = SessionData.Instance.dynamicAdventure != null;

        SessionData.Instance.EndCombat(status);
        
        if (combatLoot.heroLootForMode != UnitCode.None)
        {
            Singleton<AnalyticsManager>.singleton.FindLootCompleted(combatLoot.heroLootForMode);
        }

        if (dynamicAdventure)
        {
            LoadScene("DynamicEventEditor");
        }
        else if (animator != null)
        {
			animator.SetTrigger("ExitCombat");
        }
        else
        {
            if (BNewTutorialManager.Instance.IsCraftingTutorial())
            {
                SessionData.Instance.sceneCameFrom = SceneID.MenuScene;
                LoadScene("MenusScene");
                return;
            }
            
            // An arrival from the menu scene is rewritten to BattleScene, and a multiplayer replay
            // returns as PvPBattle.
            if (SessionData.Instance.sceneCameFrom == SceneID.MenuScene)
            {
                SessionData.Instance.sceneCameFrom = SceneID.BattleScene;
            }

            if (IsReplay() && isMultiplayer)
                SessionData.Instance.sceneCameFrom = SceneID.PvPBattle;

            LoadScene("MenusScene");
        }
    }

	/// <summary>
	/// Ends a live battle as a loss and a replay with Replay status. In both cases it returns to
	/// the menus scene marked as coming from the menu scene.
	/// </summary>
	public void ReturnToBarracksScreen()
	{
		SaveReplay();

        Secure.PlayerProfile.Instance.Save(false);

        if (IsReplay())
            SessionData.Instance.EndCombat(AnalyticsManager.CombatStatus.Replay);
        else
		    SessionData.Instance.EndCombat(AnalyticsManager.CombatStatus.Loss);
		
		SessionData.Instance.sceneCameFrom = SceneID.MenuScene;
		LoadScene("MenusScene");
	}

	public void Quit()
	{
        ReturnToMainMenu(AnalyticsManager.CombatStatus.Quit);
	}

	public void DefeatQuit()
	{
        ReturnToMainMenu(AnalyticsManager.CombatStatus.Loss);
	}

	/// <summary>
	/// Saves the profile, subtracts the food recorded for this session, and reloads the battle
	/// scene.
	/// </summary>
	public void Retry()
	{
        Secure.PlayerProfile.Instance.Save(false);
        Secure.PlayerProfile.Instance.kitchen.SubtractFood(SessionData.Instance.foodUsed);
        LoadScene("NewBattle");
	}

    public void LoadScene(string sceneName) {

		// Only the menus scene records a played mission and passes true as the third LoadLevel
		// argument.
		if (sceneName== "MenusScene")
		{
			NKDontDestroySingleton<ThingToSaveSpendingAndMissions>.getSingleton().MissionPlayed();
			NKDontDestroySingleton<SceneLoadHelper>.getSingleton().LoadLevel(sceneName, true, true);
		}
		else
		{
			NKDontDestroySingleton<SceneLoadHelper>.getSingleton().LoadLevel(sceneName, true, false);
		}
    }

	void DestroyMultiplayer()
	{
		// Only for live multiplayer. Handlers are removed before DestroyAll, and nulling the
		// session field makes multiplayerController2 null. A second call then does nothing.
		if (isMultiplayer && !IsReplay() && SessionData.Instance.multiplayerController != null ) {
			//unsubscribe from the connection drop notification
			SessionData.Instance.multiplayerController.OnDisconnected -= MultiplayerController_OnDisconnected;
			SessionData.Instance.multiplayerController.OnGameOver -= MultiplayerController_OnGameOver;
			SessionData.Instance.multiplayerController.OnError -= MultiplayerController_OnError;

			SessionData.Instance.multiplayerController.DestroyAll();
			SessionData.Instance.multiplayerController = null;
		}
	}

    void OnDestroy() {

        // Detaches from the same combatModel captured in Awake.
        combatModel.OnStartTurn -= CombatModel_OnStartTurn;
		combatModel.OnSpawnUnit -= CombatModel_OnSpawnUnit;
		combatModel.OnTeamCreated -= CombatModel_OnTeamCreated;
		combatModel.OnDebugMsg -= CombatModel_OnDebugMsg;
		
		DestroyMultiplayer();

		Time.timeScale = 1.0f; //alwayse reset speed
		
		DragonBonesManager.Instance.Cleanup();
    }

	/// <summary>
	/// Restarts at stage 0 with every visible player unit walking in. Non-tower battles also pan
	/// the camera. Update's StartWalkIn branch switches to Playing once no unit is still moving.
	/// </summary>
	public void StartWalkToStage()
	{
        state = BGameState.StartWalkIn;
        stageIndex = 0;

        foreach (BUnitView unitView in playerTeam.units)
        {
            if (unitView.unitModel.hiddenUnit)
                continue;

            unitView.state = BUnitState.MovingToNextStage;
            unitView.animator.SetTrigger("MoveToNextStage");
        }

        if (!IsTower)
            StartCoroutine(PanCamera());
	}

    public void TestCompleteAllAdventures()
    {
    }

    /// <summary>
    /// Shows the skill name above the owner through the soul or normal text manager for its screen
    /// side, swapped when the right side is controlled. The turn goes to activeTurn, and the
    /// owner's animator switches to the skill's controller. The AI soul skill is marked used when
    /// it is this skill. With no animator controller, the turn applies at once and the skill ends
    /// next frame.
    /// </summary>
    public void CombatModel_OnStartTurn(BApplySkillModel turn)
    {
		SkillAsset skillAsset = turn.skillAsset;

		BUnitModel modelOwner = turn.owner;

		BUnitView skillOwnerView = GetUnitView(modelOwner);
        turn.targetCount++;
        turn.IncTargetCount();
		

        if (skillOwnerView == null)
        	Debug.LogError("skillOwnerView null " + modelOwner.name);

        if (uiController == null)
            Debug.LogError("uiController null");

        bool mirrored = !skillOwnerView.teamView.gameControllerView.controlLeftSide;

        BHitTextManagerView textManager = null;
        float height = turn.skill.owner.unitAsset.bounds.height;

        if (turn.skillAsset.skillType == SkillType.Soul)
        {
            if (mirrored) {
                textManager = skillOwnerView.isPlayer ? uiController.enemySoulSkillTextManager : uiController.playerSoulSkillTextManager;
            } else {
                textManager = skillOwnerView.isPlayer ? uiController.playerSoulSkillTextManager : uiController.enemySoulSkillTextManager;
            }

            if (skillOwnerView.unitAsset.unitCode == UnitCode.PotionUser)
            {
                //don't show where text
            }
            else
            {
                textManager.DisplayHit(skillOwnerView, skillAsset.SkillName, Color.white, new Color32(103, 0, 0, 255), height, 1.2f);
            }
        }
        else
        {
            if (mirrored) {
                textManager = skillOwnerView.isPlayer ? uiController.enemySkillTextManager : uiController.playerSkillTextManager;
            } else {
                textManager = skillOwnerView.isPlayer ? uiController.playerSkillTextManager : uiController.enemySkillTextManager;
            }
            textManager.DisplayHit(skillOwnerView, skillAsset.SkillName, Color.white, new Color32(103, 0, 0, 255), height, 1f);
        }

		activeTurn.SetSkill(turn);
		skillOwnerView.state = BUnitState.UsingSkill;

        if (turn.skill == battleModel.aiSoulSkill) {
            battleModel.UsedAISoulSkill();
        }

        if (!skillOwnerView.skillAnimationControllers.ContainsKey(turn.skillCode))
        {
            Debug.LogError("Skill code not found: " + skillOwnerView.unitAsset.unitCode + " _ " + turn.skillCode);
        }
        skillOwnerView.SetAnimatorController(skillOwnerView.skillAnimationControllers[turn.skillCode]);
        if (skillOwnerView.animator.runtimeAnimatorController == null)
        {
            // no skill graph to play it: the turn applies at once, as the future combat applies its turns
            turn.ApplyAll();
            activeTurn.targetCount--;
            skillOwnerView.EndSkillOnNextFrame();
        }

        return;
    }

    public bool CanStartNextTurn()
    {
        return playerTeam.CanStartNextTurn() && enemyTeam.CanStartNextTurn();
    }

    /// <summary>
    /// Enemy units receive the current stage's rulesets before their view exists, at the stage's
    /// adventure level. Catacombs applies the catacomb ruleset, and Wizards Tower applies every
    /// configured ruleset. The team view's model is refreshed from the combat model, then SpawnUnit
    /// builds the view.
    /// </summary>
    void CombatModel_OnSpawnUnit(BUnitModel unit)
    {
        if (gameMode == GameMode.Catacombs && !unit.team.IsPlayerTeam)
        {
            Secure.PlayerProfile.Instance.GetCatacombRuleset().ApplyRuleset(unit, stages[stageIndex].stageAdvLevel);
        }
        if (gameMode == GameMode.WizardsTower && !unit.team.IsPlayerTeam)
        {
            foreach(var rule in Secure.PlayerProfile.Instance.wizardsTower.wizardTowerCatacombRulesetTypes)
            {
                DataAsset.Instance.def.GetCatacombRuleset(rule).ApplyRuleset(unit, stages[stageIndex].stageAdvLevel);
            }
        }
        bool isPlayer = unit.team.IsPlayerTeam;

        BTeamView team = null;
        if (isPlayer)
        {
            team = playerTeam;
            team.teamModel = combatModel.p1Team;
        }
        else
        {
            team = enemyTeam;
            team.teamModel = combatModel.p2Team;
        }
        
        SpawnUnit( team, unit, isPlayer );

    }

    /// <summary>
    /// Pads both round lists with the given result up to the match length, so an early end scores
    /// every unplayed stage. In multiplayer a limit above 2 drops to 2 unless each side has exactly
    /// one win; e.g. 3 stages at 1–0 pad to 2 entries, at 1–1 to 3. Attack Tower pads to the full
    /// count and turns replay off.
    /// </summary>
    void SetRemainningRoundStates(RoundState roundState)
    {
        if (isMultiplayer)
        {
            int limit = battleModel.replay.CalcTotalStages();
            if (limit > 2)
            {
                int p1_round_won_cnt = GetRoundStateCount(RoundState.P1Won);
                int p2_round_won_cnt = GetRoundStateCount(RoundState.P2Won);
                if (p1_round_won_cnt != 1 || p2_round_won_cnt != 1)
                {
                    limit = 2;
                }
            }
            while (battleModel.replay.roundStates.Count < limit)
            {
                battleModel.replay.roundStates.Add(roundState);
            }

            while (roundStates.Count < limit)
            {
                roundStates.Add(roundState);
            }
        }

        if (gameMode == GameMode.AttackTower)
        {
            int limit = battleModel.replay.CalcTotalStages();
            while (battleModel.replay.roundStates.Count < limit)
            {
                battleModel.replay.roundStates.Add(roundState);
            }
            while (roundStates.Count < limit)
            {
                roundStates.Add(roundState);
            }

            battleModel.replay.enableReplay = false;

        }
    }

    /// <summary>
    /// Ends the battle once as a win for the controlled side. In multiplayer a live quit is written
    /// to the replay, and the round lists are padded with wins.
    /// </summary>
    public void InstantWin(bool quit, bool fromUI = false)
    {
		if (instantEndGameTriggered || PvpGameCompleteProcessed())
		{
			return;
		}
		instantEndGameTriggered = true;
		if (isMultiplayer)
        {
			if (!IsReplay())
			{
            	if (quit)
					battleModel.replay.SetLastTurnEvent(false, BTurnDataEvent.Quit);
			}

            SetRemainningRoundStates(controlLeftSide ? RoundState.P1Won : RoundState.P2Won);
            
        }

        BattleComplete(controlLeftSide ? RoundState.P1Won : RoundState.P2Won);
    }

    /// <summary>
    /// Ends the battle once as a loss for the controlled side, padding the round lists in
    /// multiplayer and Attack Tower. Multiplayer then shows a dialog: sync error, quit, or
    /// connection lost. A live quit instead applies loss loot and returns to the menu. A playback
    /// loss from the UI stops before any dialog.
    /// </summary>
    public void InstantLose(bool quit, bool syncError = false, bool fromUI = false)
    {
        if (instantEndGameTriggered || PvpGameCompleteProcessed())
        {
            return;
        }
        instantEndGameTriggered = true;
        if (isMultiplayer || gameMode == GameMode.AttackTower)
        {
            SetRemainningRoundStates(controlLeftSide ? RoundState.P2Won : RoundState.P1Won);
        }

        BattleComplete(controlLeftSide ? RoundState.P2Won : RoundState.P1Won);
        Debug.Log("## InstantLose: quit:" + quit + ", syncError:" + syncError);
        if (isMultiplayer)
        {
            if (IsReplay() && fromUI)
                return;
            if (!IsReplay() && quit)
            {
                battleModel.replay.SetLastTurnEvent(true, BTurnDataEvent.Quit);
            }

            if (syncError)
            {
                uiController.confirmDialog.ShowOk(Localization.Instance.GetText("Combat.PvpGameSyncErrorDlg.Message"), Localization.Instance.GetText("Combat.PvpGameSyncErrorDlg.OkBtn"));
            }
            else if (quit)
            {
                combatLoot.CombatLost(battleModel.replay, false, stageIndex);

                if (!IsReplay())
                {
                    ReturnToMainMenu(AnalyticsManager.CombatStatus.Quit);
                }
                else
                {
                    uiController.confirmDialog.ShowOk(Localization.Instance.GetText("Combat.PvpYouQuitDlg.Message"), Localization.Instance.GetText("ConfirmDlg.OkBtn"));
                }
            }
            else
            {
                uiController.confirmDialog.ShowOk(Localization.Instance.GetText("Combat.PvpConnectionLostDlg.Message"), Localization.Instance.GetText("Combat.PvpConnectionLostDlg.OkBtn"));
            }
        }
    }

    /// <summary>
    /// Ignored once the controller reported game over, or when the battle is already ending or
    /// collecting rewards. A local disconnect is recorded, sets disconnected and loses; an opponent
    /// disconnect is recorded and wins. Either way the HUD resumes and an OK dialog explains.
    /// </summary>
    private void MultiplayerController_OnDisconnected(BMultiplayerController sender, bool self)
    {
		Debug.Log("MultiplayerController_OnDisconnected " + self);
        if(!pvpGameOverTriggered)
		{
			if (state == BGameState.GameOver || state == BGameState.GameOverCountdown ||
				state == BGameState.WonCountdown || state == BGameState.BattleComplete ||
				state == BGameState.CollectingRewards || state == BGameState.ProcessingTimeUpStage)
			{
				//don't push the other player into the defeat screen
				return;
			}

			if (self)
			{
				if (!IsReplay())
				{
					battleModel.replay.SetLastTurnEvent(true, BTurnDataEvent.Disconnected);
				}
				disconnected = true;
				InstantLose(false);
				
				//show an ok dialog
				uiController.hud.Resume();
				uiController.confirmDialog.ShowOk(Localization.Instance.GetText("Combat.PvpConnectionLostDlg.Message"), Localization.Instance.GetText("Combat.PvpConnectionLostDlg.OkBtn"));
			}
			else
			{
				if (!IsReplay())
				{
					battleModel.replay.SetLastTurnEvent(false, BTurnDataEvent.Disconnected);
				}
				InstantWin(false);
				
				//show an ok dialog
				uiController.hud.Resume();
				uiController.confirmDialog.ShowOk(Localization.Instance.GetText("Combat.PvpOpponentQuitDlg.Message"), Localization.Instance.GetText("Combat.PvpOpponentQuitDlg.OkBtn"));
			}
		}
    }

    /// <summary>
    /// Records an Error event, shows the network error dialog and ends through GameOver(false), so
    /// no win or loss countdown runs.
    /// </summary>
    public void MultiplayerController_OnError(BMultiplayerController sender, string error)
    {
        battleModel.replay.SetLastTurnEvent(true, BTurnDataEvent.Error);
        uiController.confirmDialog.ShowOk(Localization.Instance.GetText("Combat.PvpNetworkErrorDlg.Message"), Localization.Instance.GetText("Combat.PvpNetworkErrorDlg.OkBtn"));
        GameOver(false);
    }

    void MultiplayerController_OnGameOver(BMultiplayerController sender, bool won) {
        pvpGameOverTriggered = true;
    }

    public void SaveReplay()
    {
    }
	#endregion Main_GameController_Loop

    #region Tower_Methods

    /// <summary>
    /// Saves the living enemy units as the floor team: code, level, row, column, current hp and an
    /// empty skill list. With no enemy alive, the stored floor team is left as it was.
    /// </summary>
    void StoreWizardTowerStage()
    {
        bool atLeastOneMemberAlive = false;
        foreach (var unit in enemyTeam.units)
        {
            if (unit.IsAlive())
            {
                atLeastOneMemberAlive = true;
                break;
            }
        }

        if (!atLeastOneMemberAlive)
            return;

        Secure.PlayerProfile.Instance.wizardsTower.floorTeam = new List<TeamMemberDef>();

        foreach (var unit in enemyTeam.units)
        {
            if (unit.IsAlive())
            {
                TeamMemberDef genes = new TeamMemberDef();
                genes.unitCode = unit.unitModel.unitCode;
                genes.level = unit.unitModel.level;
                genes.row = unit.unitModel.row;
                genes.column = unit.unitModel.column;
                genes.hp = unit.hp;
                genes.skills = new List<SkillLevelDef>();

                Secure.PlayerProfile.Instance.wizardsTower.floorTeam.Add(genes);
            }
        }
    }
	#endregion Tower_Methods

    #region Logger

    /// <summary>
    /// Raises OnLogAction only when something is subscribed.
    /// </summary>
    public void LogAction(string msg)
    {
        if (OnLogAction != null)
			OnLogAction(msg);
    }

    #endregion Logger
    #region Variables

	/// <summary>
	/// Builds an ad hoc adventure with id -1, which the adventure 1 and 3 checks in this class
	/// never match.
	/// </summary>
	private AdventureDef CreateAdventure(List<StageDef> stages, BackgroundType backgroundType, int adventureLevel)
	{
        var adventureDef = new AdventureDef();
        adventureDef.Init();
        adventureDef.backgroundType = backgroundType;
        adventureDef.normalStages = stages;
		adventureDef.advId = -1;
        adventureDef.adventureLevel = adventureLevel;
		
		return adventureDef;
    }

    /// <summary>
    /// True only when the session came from the battle scene; Awake then looks the adventure up by
    /// id.
    /// </summary>
    public bool IsAdventureIDValid()
    {
        return SessionData.Instance.sceneCameFrom == SceneID.BattleScene;
    }

    /// <summary>
    /// Forces normal speed and disables the speed button, keeping the old scale for
    /// UnlockNormalSpeed.
    /// </summary>
    public void LockNormalSpeed()
    {
        prevNormalSpeed = Time.timeScale;
        Time.timeScale = 1.0f;
        uiController.hud.btnSpeed.interactable = false;
    }

    public void UnlockNormalSpeed()
    {
        Time.timeScale = prevNormalSpeed;
        uiController.hud.btnSpeed.interactable = true;
    }
        
	/// <summary>
	/// BackgroundType.None loads nothing. Boss arena picks one of two containers from the boss unit
	/// code and moves the camera to a fixed spot. Other types use the definition's resource name,
	/// falling back to Forest. Outside towers the instance shifts left by one stage distance. Its
	/// Animator, if any, becomes bossBackgroundAnimator, which marks a main boss battle.
	/// </summary>
	public void LoadBG()
	{
        var backgroundType = adventure.backgroundType;
        if (backgroundType == BackgroundType.None)
            return;

        GameObject backgroundPrefab;
        var backgroundDef = data.def.GetBackground(backgroundType);
        string backgroundPrefabPath = "Maps/BackgroundPrefabs/";
        

        if (backgroundType == BackgroundType.BossArena)
        {
			var boss = adventure.GetBoss();
			int bossStage = (int)boss.unitCode - 10099;
			
			if (bossStage >= 5) //10104 or higher
			{
				backgroundPrefabPath += "BossArenaUndeadZalussContainer";
			}
			else
			{
				backgroundPrefabPath += "BossArenaZalussContainer";
			}
			Vector3 newPos = new Vector3(2.2f, 5.57f, -24f);
			Camera.main.transform.position = newPos;
        }
		else
        {
            if (backgroundDef != null)
            {
                backgroundPrefabPath += data.def.GetBackground(backgroundType).resourceName;
            }
            else
            {
                backgroundPrefabPath += data.def.GetBackground(BackgroundType.Forest).resourceName;
                Debug.LogWarning("BGameController: LoadBG(): Background of type " + backgroundType + " was not found, setting background to default Forest.");
            }
        }

        backgroundPrefab = ResourcesHelper.Load<GameObject>(backgroundPrefabPath);

        // A missing prefab leaves the scene without a background and bossBackgroundAnimator null.
        if (backgroundPrefab == null) { return; }

		if (!IsTower)
		{
            GameObject bg = Instantiate(backgroundPrefab);
			bossBackgroundAnimator = bg.GetComponent<Animator>();

			Vector3 desiredPosition = bg.transform.position;
			desiredPosition.x -= config.nextStageDistance;

            bg.transform.position = desiredPosition;
            bg.gameObject.SetActive(true);

            ImportCustomShaderForAssetBundle(bg);
		}
		else
		{
            GameObject bg = Instantiate(backgroundPrefab);
			bossBackgroundAnimator = bg.GetComponent<Animator>();
        	bg.gameObject.SetActive(true);

        	ImportCustomShaderForAssetBundle(bg);
        }
	}

    /// <summary>
    /// We cannot really serialize shaders so we must re-import them.
    /// This code will find any sprite renderer with the material using the custom desaturation shader
    /// It will then re-import that shader
    /// </summary>
    /// <param name="obj"></param>
    private void ImportCustomShaderForAssetBundle(GameObject obj)
    {
        SpriteRenderer[] sprites = obj.GetComponentsInChildren<SpriteRenderer>();
        if (sprites != null && sprites.Length > 0)
        {
            for (int i = 0; i < sprites.Length; i++)
            {
                Material spriteMat = sprites[i].sharedMaterial;
                if (spriteMat != null)
                {
                    // Only the first renderer whose shared material has this name is handled.
                    // Because the material is shared, the new shader applies to every renderer
                    // using it.
                    if (spriteMat.name == "CustomizedMaterial")
                    {
                        spriteMat.shader = Shader.Find(spriteMat.shader.name);
                        break;
                    }
                }
            }
        }
    }
    #endregion Variables

	private void CreatePlayerTeamFromProfile()
	{
		playerTeamDef = SessionData.Instance.CreatePlayerTeam();
	}
    private void SetupTestBattle()
	{
		Party p=new Party();
		p.formation=Formation.Back2Forward2;
		List<int> l=new List<int>();
		l.AddRange(new int[]{2,1,3,0});
		p.dudes=l;
        // Starts adventure 1 on Normal with a fixed party and formation.
        SessionData.Instance.StartAdventure(1, Difficulty.Normal, p, 0);
	}
    public Vector3 GetCenterSpawnPos()
    {
        // The enemy team's first spawn slot serves as the centre point.
        return enemyTeam.GetSpawnPos(0, 0, 0); 
    }


	/// <summary>
	/// Clears both sides' soul skill requests and shows the tutorial's transparent input blocker.
	/// </summary>
	public void StartSoulSkillTutorial()
	{
		battleModel.RequestP1SoulSkill(null);
		battleModel.RequestP2SoulSkill(null);

        BNewTutorialManager.Instance.btnTransparentBlock.gameObject.SetActive(true);
	}

    /// <summary>
    /// The local p1SpawnPos comes from enemyTeam and p2SpawnPos from playerTeam. Example: enemy x =
    /// 5, player x = -5, width 1 gives 11 for p1Team and −11 otherwise.
    /// </summary>
    public float GetMirrorDistance(int row, bool p1Team, float width)
    {
        Vector3 p1SpawnPos = enemyTeam.GetSpawnPos(row, 0, 0);
        Vector3 p2SpawnPos = playerTeam.GetSpawnPos(row, 0, 0);

        if (p1Team)
        {
            return p1SpawnPos.x - p2SpawnPos.x + width;
        }
        else
        {
            return p2SpawnPos.x - p1SpawnPos.x - width;
        }
    }

    /// <summary>
    /// The disable-input overlay is shown whenever clicks are off.
    /// </summary>
    public void EnableClicks(bool enabled)
    {
        enableInput = enabled;
        if (uiController != null)
        {
            uiController.btnDisableInput.gameObject.SetActive(!enabled);
        }
    }

    /// <summary>
    /// Playback is any battle whose replay is not recording.
    /// </summary>
    public bool IsReplay()
    {
        return !battleModel.replay.recording;
    }

    /// <summary>
    /// Searches the player team first, then the enemy team; returns null if neither holds the
    /// model.
    /// </summary>
    public BUnitView GetUnitView(BUnitModel unitModel)
    {
        //find player team
        var unitView = playerTeam.GetUnitView(unitModel);

        //find enemy team
        if (unitView == null)
        {
            unitView = enemyTeam.GetUnitView(unitModel);
        }

        return unitView;
    }

    /// <summary>
    /// Boss animations are shown only in single-player Adventure and DynamicCampaign modes.
    /// </summary>
    public bool CanShowBossBattleAnimations()
    {
        return !isMultiplayer && (gameMode == GameMode.Adventure || gameMode == GameMode.DynamicCampaign);
    }

	/// <summary>
	/// Logs each Damage or DOT effect whose damage type is None; one skill can log several times.
	/// </summary>
	void CheckForInvalidSkill(SkillAsset skill)
	{
		foreach (var applyTo in skill.applyTo)
		{
			foreach (var effect in applyTo.effects)
			{
				if (effect.op == EffectModelOp.Damage || effect.op == EffectModelOp.DOT)
				{
					if (effect.damageType == DamageType.None)
					{
						Debug.LogError("Invalid skill damage type: " + skill.skillCode);
					}
				}
			}
		}
	}

	void CheckForInvalidSkill(UnitAsset unit)
	{
		foreach (var s in unit.skills)
		{
			CheckForInvalidSkill(s);
		}
	}

	/// <summary>
	/// Scans every hero, monster and defense asset in the game data.
	/// </summary>
	void CheckForInvalidSkills()
	{
		foreach (var hero in DataAsset.Instance.def.heroes)
		{
			CheckForInvalidSkill(hero);
		}

		foreach (var monster in DataAsset.Instance.def.monsters)
		{
			CheckForInvalidSkill(monster);
		}

		foreach (var def in DataAsset.Instance.def.defenses)
		{
			CheckForInvalidSkill(def);
		}
	}

    /// <summary>
    /// True only when the tutorial manager exists, the battle is adventure 3 in Adventure mode, the
    /// session came from the battle scene, and adventure 3 is not yet complete on Normal.
    /// </summary>
    private bool IsCaravanRescueStage()
    {
        if (BNewTutorialManager.Instance != null &&
            adventure.advId == 3 &&
            gameMode == GameMode.Adventure)
        {
            bool caravanIsNotFinished = !Secure.PlayerProfile.Instance.IsAdventureModeComplete(3, Difficulty.Normal);
            if (SessionData.Instance.sceneCameFrom == SceneID.BattleScene && caravanIsNotFinished)
            {
                return true;
            }
        }

        return false;
    }   
}
