/*
 * Runs the combat heads-up display. It sets game speed through Time.timeScale and saves it to the
 * player profile, builds a button for each soul skill of the locally controlled side at stage
 * start and sends clicks to the battle model, and runs a real-time countdown that ends the stage.
 * Start chooses the speed, Setup fills the header labels, StartStage resets the timer and rebuilds
 * the buttons, and Update advances the timer and soul bar every frame. The timer fields are shared
 * between StartStage and Update. Pause, Resume and focus loss all work by changing Time.timeScale
 * or showing the pause dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Secure;
using TMPro;
using Renromex.Framework.Utils;

public class BUIHUD : MonoBehaviour
{
    /// <summary>
    /// Speed used for live multiplayer matches, where the speed button is hidden. It is static, so
    /// every HUD instance shares it.
    /// </summary>
    public static float multiplayerSpeed = 1.5f;

    // PvE
    public bool isMultiplayerHUD = false;

    // Panels
    public RectTransform pnlMenu;
    public RectTransform pnlDebug;

    // Controllers
    public BGameControllerView gameController;

    // Soul Skill buttons
    public RectTransform pnlSoulSkillButtons;
    public RectTransform pnlPotionButtonContainer;
    public RectTransform pnlSoulBar;

    // Soul skill button objects and prefab
    public List<BUISoulSkillButton> btnSoulSkills = new List<BUISoulSkillButton>();
    /// <summary>
    /// The potion prefab is used only for the PotionUser unit. Its root must carry a
    /// BUISoulSkillPotionButton, because StartStage casts the component to that type.
    /// </summary>
    public Transform btnSoulSkillPrefab;
    public Transform btnPotionButtonPrefab;

    // Countdown timer
    float countdownDuration = 300; // 5 mins
    /// <summary>
    /// When a multiplayer countdown drops below this many seconds, Update raises the double-damage
    /// warning once per match.
    /// </summary>
    float pvpDoubleDamageTimeRemaining = 60;
    /// <summary>
    /// Seconds left in the stage, computed as countdownDuration minus totalTimeSinceStart. It can
    /// go negative, and that is what triggers time up.
    /// </summary>
    float countdownTimer;

    public Slider sldSoulBar;
    public Transform soulBarGlow;
    public Transform countdownTimerContainer;
    public TextMeshProUGUI lblCountdownTimer;
    public TextMeshProUGUI lblStage;
    /// <summary>
    /// Last speed applied by SetSpeed or ToggleSpeed. Resume restores Time.timeScale to this value
    /// instead of 1.
    /// </summary>
    float speed = 1;

    /// <summary>
    /// Seconds threshold for showing the timer. In multiplayer, AttackTower, BossPortal and wizard
    /// tower boss fights the timer is shown regardless of it.
    /// </summary>
    float showCountdownTimerAt = 50;
    /// <summary>
    /// SmoothDamp velocity for the soul bar. It has to persist across frames, so it is a field
    /// rather than a local.
    /// </summary>
    private float soulBarVelocity;

    public TextMeshProUGUI lblP1Name;
    public TextMeshProUGUI lblP2Name;
    public TextMeshProUGUI lblP1KeeperLevel;
    public TextMeshProUGUI lblP2KeeperLevel;

    /// <summary>
    /// One node per round on each side. ShowPvPRoundWonIcon fills them in order using the
    /// pvpDisplayed counters below.
    /// </summary>
    public List<BPvPWinNodeUI> p1WinNodes;
    public List<BPvPWinNodeUI> p2WinNodes;

    // For timer
    float startRealtimeSinceStartup = 0;

    public TextMeshProUGUI lblSpeed;
    public Button btnSpeed;
    public Button btnPause;
    public TextMeshProUGUI lblAdventure;
    public Image imgAdventureBG;

    /// <summary>
    /// Becomes true once the countdown reaches 10 seconds and stays true until StartStage clears
    /// it. countdownEffectTimer drives the pulse for each second.
    /// </summary>
    bool playCountdownEffect = false;
    float countdownEffectTimer = 0;

    public List<Image> speedImages;
    public Image imgFastForwardBg;
    public Image imgFastForwardFg;

    public BStageProgressPanel stageProgressPanel;

    public Animator stageInfoAnimator;

    public bool soulBarHidden = false;
    public bool soulBarButtonsHidden = false;

    /// <summary>
    /// Turned on when timed play begins. Until then Update does not show the timer.
    /// </summary>
    bool enableCountdownTimer = false;

    /// <summary>
    /// Number of win nodes already filled for the local player's row and the opponent's row. Each
    /// is also the index of that row's next node.
    /// </summary>
    int pvpDisplayedPlayerIcons2;
    int pvpDisplayedEnemyIcons2;

    /// <summary>
    /// Play seconds accumulated since the stage started. The count is scaled by timeScale except in
    /// live multiplayer.
    /// </summary>
    float totalTimeSinceStart = 0;
    float prevRealtimeSinceStartup = 0;
    float realTimeDelta = 0;

    /// <summary>
    /// Set when a live game's countdown expires. Update then does nothing until StartStage clears
    /// it, so the HUD stays frozen during the stage transition.
    /// </summary>
    bool timeUpTriggered = false;

    List<BUISoulSkillPotionButton> potionButtons = new List<BUISoulSkillPotionButton>();
    /// <summary>
    /// Linear search of the potion buttons built by StartStage. It returns the first button whose
    /// skill has the given code, or null if none matches or no stage has started.
    /// </summary>
    public BUISoulSkillPotionButton GetPotionButton(SkillCode skillCode)
    {
        foreach(BUISoulSkillPotionButton b in potionButtons)
        {
            if(b.skill.SkillCode == skillCode)
            {
                return b;
            }
        }

        return null;
    }

    /// <summary>
    /// Charge model for the side the local user controls. Update reads it every frame and treats
    /// null as an empty bar.
    /// </summary>
    BSoulSkillChargeModel soulSkillCharge
    {
        get
        {
            // These checks only log the first missing reference they find; the side is still
            // chosen below.
            if(gameController == null)
            {
                Debug.LogError("gameController is null");
            }
            else if(gameController.playerTeam == null)
            {
                Debug.LogError("playerTeam is null");
            }
            else if (gameController.enemyTeam == null)
            {
                Debug.LogError("enemyTeam is null");
            }
            else if(gameController.playerTeam.teamModel == null)
            {
                Debug.LogError("playerTeam teamModel is null [Check PlayerService]");
            }
            else if (gameController.enemyTeam.teamModel == null)
            {
                Debug.LogError("enemyTeam teamModel is null [Check PlayerService]" + gameController.controlLeftSide);
            }

            // The left side uses the player team's charge. The right side uses the enemy team's,
            // or null if that team has no model yet.
            if (gameController.controlLeftSide)
            {
                return gameController.playerTeam.teamModel.soulSkillCharge;
            }
            else
            {
                if(gameController.enemyTeam.teamModel == null)
                {
                    return null;
                }
                return gameController.enemyTeam.teamModel.soulSkillCharge;
            }
        }
    }

    #region Behaviour

    void SetCountdownTimerVisible(bool visible)
    {
        countdownTimerContainer.gameObject.SetActive(visible);
    }

    public void SetSoulButtonsVisible(bool visible)
    {
        pnlSoulSkillButtons.gameObject.SetActive(visible);
    }

    /// <summary>
    /// Unlike SetSoulButtonsVisible, this also records the hidden state in a public flag that other
    /// code can read later.
    /// </summary>
    public void HideSoulBarButtons()
    {
        soulBarButtonsHidden = true;
        SetSoulButtonsVisible(false);
    }

    public void HideSoulBar()
    {
        soulBarHidden = true;
        pnlSoulBar.gameObject.SetActive(false);
    }

    public void SetSoulBarVisible(bool visible)
    {
        pnlSoulBar.gameObject.SetActive(visible);
    }

    public void DebugMaxSoulBar()
    {
    }

    void SetSpeedLabel(float speed)
    {
    }

    /// <summary>
    /// Fast forward is allowed in single player and in replays, but not in live multiplayer, which
    /// runs at multiplayerSpeed.
    /// </summary>
    bool IsFastFowardEnabled()
    {
        return !gameController.isMultiplayer || gameController.IsReplay();
    }

    public void SetSpeedButtonVisible(bool visible)
    {
        // Any request to show the button is overridden to hidden when fast forward isn't allowed.
        if(!IsFastFowardEnabled())
        {
            visible = false;
        }

        btnSpeed.gameObject.SetActive(visible);
        imgFastForwardBg.gameObject.SetActive(visible);
        imgFastForwardFg.gameObject.SetActive(visible);
    }

    /// <summary>
    /// Does nothing in live multiplayer, which is why Start sets Time.timeScale itself. Otherwise
    /// it stores the speed in the profile, where the next battle's Start reads it, and applies it
    /// at once. This also ends a pause that had set timeScale to 0.
    /// </summary>
    public void SetSpeed(float speed, bool fromReplay = false) // fromReplay remains for reference
    {
        if(!IsFastFowardEnabled())
        {
            return;
        }

        this.speed = speed;
        SetSpeedLabel(speed);

        // Update images
        bool speedOne = speed == 1;
        // Requires at least two speed images. The first shows at speed 1; the second and the
        // fast-forward overlays show at any other speed.
        speedImages[0].gameObject.SetActive(speedOne);
        speedImages[1].gameObject.SetActive(!speedOne);

        imgFastForwardBg.gameObject.SetActive(!speedOne);
        imgFastForwardFg.gameObject.SetActive(!speedOne);

        PlayerProfile.Instance.combatSpeed = speed;
        
        Time.timeScale = speed;
    }

    /// <summary>
    /// Cycles between 1 and 2. Any other value goes back to 1; for example, a saved 1.5 becomes 1
    /// on the first press. The fast-forward tutorial is marked complete before the change.
    /// </summary>
    public void ToggleSpeed()
    {
        PlayerProfile.Instance.CompleteTutorialState(TutorialState.FastFowardTutorial);

        if(speed == 1) { speed = 2; }
        else if(speed == 2) { speed = 1; }
        else if (speed == 4) { speed = 1; } // Previously had 4x, now back to 1
        else { speed = 1; }

        SetSpeed(speed);
    }

    public void DebugSoulBarAdd(int amount)
    {
    }

    /// <summary>
    /// Ignored while a tutorial is running or its dialog is on screen.
    /// </summary>
    public void Pause()
    {
        if (BNewTutorialManager.Instance != null && BNewTutorialManager.Instance.processingTutorial)
        {
            // Don't allow the pause when the pause button is hidden
            return;
        }
        if (BNewTutorialManager.Instance != null && BNewTutorialManager.Instance.basicDialogPanel.IsDisplaying())
        {
            return;
        }

        gameController.uiController.pauseDialog.Show();

        // A live multiplayer match keeps running behind the dialog; only other games freeze time.
        if (!gameController.isMultiplayer || gameController.IsReplay())
        {
            Time.timeScale = 0;
        }
    }

    /// <summary>
    /// Restores the stored speed rather than 1, so a 2x battle stays at 2x after unpausing.
    /// </summary>
    public void Resume()
    {
        gameController.uiController.pauseDialog.Hide();

        Time.timeScale = speed;
    }

    public void GameOver()
    {
    }

    public void Win()
    {
    }

    /// <summary>
    /// Resets the session to tutorial adventure 1 with no stages, then loads the battle scene.
    /// </summary>
    public void StartTutorial()
    {
        SessionData.Instance.tutorial = true;
        SessionData.Instance.adventureID = 1;
        SessionData.Instance.stages.Clear();
        NKDontDestroySingleton<SceneLoadHelper>.getSingleton().LoadLevel("NewBattle");
    }

    #endregion

    #region Unity

    /// <summary>
    /// A scene can hold one HUD for each kind of match. A HUD whose isMultiplayerHUD doesn't match
    /// the match type deactivates itself and skips the rest of setup.
    /// </summary>
    public void Start()
    {
        pnlSoulBar.gameObject.SetActive(true);
        if(isMultiplayerHUD != gameController.isMultiplayer)
        {
            gameObject.SetActive(false);
            return;
        }

        // The saved speed is clamped to at least 1, so a stored 0 cannot leave the battle frozen.
        speed = PlayerProfile.Instance.combatSpeed;
        if (speed < 1)
        {
            speed = 1;
        }

        if (gameController.isMultiplayer && !gameController.IsReplay())
        {
            speed = multiplayerSpeed;
            SetSpeedButtonVisible(false);
        }

        SetSpeed(speed, true);
        // Needed because SetSpeed returns early in live multiplayer and would otherwise leave
        // timeScale unchanged.
        Time.timeScale = speed;
    }
    #endregion

    /// <summary>
    /// Reads the last recorded round. P1Won counts as a win when the local user controls the left
    /// side, and P2Won counts as a win when they control the right side.
    /// </summary>
    void ShowWinLose()
    {
        RoundState state = gameController.roundStates[gameController.roundStates.Count - 1];
        if (state == RoundState.P1Won && gameController.controlLeftSide || state == RoundState.P2Won && !gameController.controlLeftSide)
        {
            gameController.uiController.stageAnimationsUI.Won();
        }
        else
        {
            gameController.uiController.stageAnimationsUI.Lost();
        }
    }

    public void StartStage()
    {
        timeUpTriggered = false;
        // Multiplayer and AttackTower reset the real-time baseline here. Update keeps moving the
        // baseline forward during the startup states anyway.
        if (gameController.isMultiplayer)
        {
            // In multiplayer, a stageIndex other than 0 means a round has already finished, so its
            // result is shown first.
            if(gameController.stageIndex != 0) // Stage 2 (attacker)
            {
                ShowWinLose();
            }

            startRealtimeSinceStartup = Time.realtimeSinceStartup;
            prevRealtimeSinceStartup = Time.realtimeSinceStartup;
            totalTimeSinceStart = 0;
        }
        else if(gameController.gameMode == GameMode.AttackTower)
        {
            startRealtimeSinceStartup = Time.realtimeSinceStartup;
            prevRealtimeSinceStartup = Time.realtimeSinceStartup;
            totalTimeSinceStart = 0;
        }

        // Restarts at the full duration. A 300-second duration shows the label "300".
        countdownTimer = countdownDuration;
        playCountdownEffect = false;

        // Countdown timer
        lblCountdownTimer.text = Mathf.CeilToInt(countdownTimer).ToString();

        // Soul skills
        List<BUnitView> units = null;
        // Buttons are built for whichever team the local user controls.
        if(gameController.controlLeftSide)
        {
            units = gameController.playerTeam.units;
        }
        else
        {
            units = gameController.enemyTeam.units;
        }

        // In single player, later stages keep the buttons from stage 0. Multiplayer rebuilds them
        // every stage.
        if (gameController.stageIndex == 0 || gameController.isMultiplayer) // icons for attacker is already setup
        {
            // Delete old soul skill buttons
            foreach (BUISoulSkillButton b in btnSoulSkills)
            {
                // Destroy takes effect at the end of the frame; the lists are emptied right away
                // so indexes start again at 0.
                Destroy(b.gameObject);
            }
            btnSoulSkills.Clear();
            btnSoulSkills = new List<BUISoulSkillButton>();
            potionButtons.Clear();

            int count = 0;

            // Instantiate new soul skill buttons

            foreach (BUnitView unit in units)
            {
                if (unit.unitModel.soulSkill != null)
                {
                    // The PotionUser unit gets the potion prefab, placed in its own container.
                    bool isPotionSkill = unit.unitAsset.unitCode == UnitCode.PotionUser;

                    Transform btnSoulSkillTrans = Instantiate(isPotionSkill ? btnPotionButtonPrefab : btnSoulSkillPrefab);
                    btnSoulSkillTrans.SetParent(isPotionSkill ? pnlPotionButtonContainer : pnlSoulSkillButtons, false);

                    BUISoulSkillButton btnSoulSkill = btnSoulSkillTrans.GetComponent<BUISoulSkillButton>();
                    btnSoulSkill.gameObject.SetActive(true);
                    btnSoulSkill.skill = unit.unitModel.soulSkill;
                    // Every button receives the same charge model, taken from the locally
                    // controlled side.
                    btnSoulSkill.soulSkillCharge = soulSkillCharge;

                    btnSoulSkills.Add(btnSoulSkill);

                    // Set UI elements
                    if (unit.unitModel.soulSkill != null && unit.unitModel.soulSkill.skillAsset.icon != null)
                    {
                        btnSoulSkill.imgIcon.sprite = unit.unitModel.soulSkill.skillAsset.icon;
                    }
                    else if(unit.unitAsset.icon != null)
                    {
                        btnSoulSkill.imgIcon.sprite = unit.unitAsset.icon;
                    }
                    
                    btnSoulSkill.imgUnitIcon.sprite = unit.unitAsset.smallIcon;

                    if (isPotionSkill)
                    {
                        // This cast succeeds only because the potion prefab's component derives
                        // from BUISoulSkillButton.
                        BUISoulSkillPotionButton potionButton = (BUISoulSkillPotionButton) btnSoulSkill;
                        potionButtons.Add(potionButton);
                        potionButton.SetupPotion(unit);
                    }

                    btnSoulSkill.lblCooldown.text = string.Empty;
                    btnSoulSkill.lblSkillName.text = unit.unitModel.soulSkill.skillAsset.SkillName;

                    // Setup the button to activate the soul skill
                    int soulSkillIndex = count;
                    btnSoulSkill.btn.onClick.AddListener(() => { OnUseSoulSkillClick(soulSkillIndex); });

                    count++;
                }
            }
        }

    }

    /// <summary>
    /// The index refers to btnSoulSkills. When the battle model's replay is not recording, clicks
    /// are ignored.
    /// </summary>
    public void OnUseSoulSkillClick(int soulSkillIndex)
    {
        if (!gameController.battleModel.replay.recording) { return; } // This helps with auto battle

        // Check targets
        bool hasTargets = btnSoulSkills[soulSkillIndex].skill.hasTargets;
        // A skill with no targets, or whose owner has its soul skill disabled, only shows the
        // can't-use dialog.
        if (!hasTargets)
        {
            btnSoulSkills[soulSkillIndex].ShowCantUseSoulSkillDialog();
            return;
        }

        if (btnSoulSkills[soulSkillIndex].skill.owner.disableSoulSkillCount > 0)
        {
            btnSoulSkills[soulSkillIndex].ShowCantUseSoulSkillDialog();
            return;
        }

        // Request soul skill if it's player
        // Request soul skill is enemy
        if (btnSoulSkills[soulSkillIndex].skill.owner.team.IsPlayerTeam)
        {
            // Get Selected Unit
            BUnitView selectedAllyView = gameController.playerTeam.selectedAllyUnit;
            BUnitModel selectedAllyModel = selectedAllyView == null ? null : selectedAllyView.unitModel;

            // Check Mana pot
            BSkillModel skill = btnSoulSkills[soulSkillIndex].skill;
            bool validPotionSkillUsage = false;

            // Potions with a Revive or AddSoulPoints effect are accepted whatever ally is
            // selected. Other potions are refused only when the selected ally is dead. Non-potion
            // skills pass.
            if (skill.owner.unitCode == UnitCode.PotionUser)
            {
                if (skill.skillAsset.HasOp(EffectModelOp.Revive) || skill.skillAsset.HasOp(EffectModelOp.AddSoulPoints))
                {
                    validPotionSkillUsage = true; // Allow allies to be dead when reviving, but prevent giving dead allies soul points
                }
                else
                {
                    if (selectedAllyModel == null || selectedAllyModel.IsAlive())
                    {
                        validPotionSkillUsage = true;
                    }
                }
            }
            else
            {
                validPotionSkillUsage = true;
            }


            if (validPotionSkillUsage)
            {
                gameController.battleModel.RequestP1SoulSkill(btnSoulSkills[soulSkillIndex].skill);
            }
        }
        else
        {
            // Skills owned by the non-player team are requested as P2 without the potion check.
            gameController.battleModel.RequestP2SoulSkill(btnSoulSkills[soulSkillIndex].skill);
        }

        // Analytics is reported after either branch, including when a potion request was not sent.
        Singleton<AnalyticsManager>.singleton.SoulSkillUsed(btnSoulSkills[soulSkillIndex].skill);
    }

    #region Extra Functions

    /// <summary>
    /// Fills the header. Boss battles show the boss name and set up the boss HUD. Multiplayer shows
    /// both players' names and levels, from the replay when watching and from live game data
    /// otherwise. Other games show a title chosen by test, mode or adventure.
    /// </summary>
    public void Setup()
    {
        if (gameController.IsMainBossBattle())
        {
            lblAdventure.text = gameController.GetBoss().unitAsset.UnitName;

            GetComponent<BUIBossHUD>().Setup();
        }
        else if (gameController.isMultiplayer)
        {
            if (gameController.IsReplay())
            {
                BReplay replay = gameController.battleModel.replay;
                lblP1Name.text = replay.GetPlayerData().userName;
                lblP2Name.text = replay.GetEnemyData().userName;
                lblP1KeeperLevel.text = replay.GetPlayerData().keeperLevel.ToString();
                lblP2KeeperLevel.text = replay.GetEnemyData().keeperLevel.ToString();
            }
            else
            {
                BMultiplayerGameData gameData = SessionData.Instance.multiplayerController.gameData;
                lblP1Name.text = gameData.GetSelfData().userName;
                lblP2Name.text = gameData.GetOpponentData().userName;
                lblP1KeeperLevel.text = gameData.GetSelfData().keeperLevel.ToString();
                lblP2KeeperLevel.text = gameData.GetOpponentData().keeperLevel.ToString();
            }
        }
        else
        {
            if(SessionData.Instance.test != null)
            {
                lblAdventure.text = SessionData.Instance.test.GetFullName();
            }
            else if(SessionData.Instance.gameMode == GameMode.WizardsTower)
            {
                lblAdventure.text = Localization.Instance.GetText("Combat.Hud.Title.WizardsTower");
            }
            else if(SessionData.Instance.gameMode == GameMode.Catacombs)
            {
                lblAdventure.text = Localization.Instance.GetText("Combat.Hud.Title.Catacombs");
            }
            else if (SessionData.Instance.gameMode == GameMode.AttackTower)
            {
                // A non-recording AttackTower battle is being watched, so the tower name comes
                // from the replay's second player. A recording battle takes it from the tower
                // session's host.
                if (!gameController.battleModel.replay.recording)
                {
                    lblAdventure.text = Localization.Instance.GetFormatedText("Combat.Hud.Title.AttackTower", "TowerName", gameController.battleModel.replay.p2Data.userName);
                }
                else
                {
                    if(SessionData.Instance.towerSessionData == null)
                    {
                        lblAdventure.text = "Test Tower ERROR";
                    }
                    else
                    {
                        lblAdventure.text = lblAdventure.text = lblAdventure.text = Localization.Instance.GetFormatedText("Combat.Hud.Title.AttackTower", "TowerName", SessionData.Instance.towerSessionData.hostName);
                    }
                    
                }
            }
            else if (SessionData.Instance.gameMode == GameMode.TestTower)
            {
                lblAdventure.text = Localization.Instance.GetText("Combat.Hud.Title.TestTower");
            }
            else if (gameController.adventure == null)
            {
                lblAdventure.text = "Debug";
            }
            else if (gameController.adventure.locCode == "Tutorial")
            {
                lblAdventure.text = Localization.Instance.GetText("Combat.Hud.Title.Tutorial");
            }
            else
            {
                lblAdventure.text = gameController.adventure.AdventureName;
            }
        }

        // In a best-of-one match each side needs a single node, so the second node is hidden.
        // p2WinNodes must be at least as long as p1WinNodes.
        int bo = gameController.GetmpBestOutOf();
        if (bo == 1)
        {
            if (p1WinNodes.Count >= 2)
            {
                p1WinNodes[1].gameObject.SetActive(false);
                p2WinNodes[1].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Multiplayer skips this. The stage number is 1-based and equal to totalStages on the last
    /// stage. The progress panel takes a 0-based index, so stage 2 of 3 becomes UpdateState(1, 3).
    /// </summary>
    public void UpdateStageInfo(int stage, int totalStages)
    {
        if (gameController.isMultiplayer)
        {
            return;
        }

        if(stage == totalStages)
        {
            lblStage.text = Localization.Instance.GetText("Combat.Hud.FinalStage");
        }
        else
        {
            lblStage.text = Localization.Instance.GetFormatedText("Combat.Hud.Stage", new string[] { "StageNumber", "TotalStages" }, new string[]{ stage.ToString(), totalStages.ToString() });
        }

        stageInfoAnimator.SetTrigger("ShowStageInfo");
        stageProgressPanel.UpdateState(stage - 1, totalStages);
    }

    /// <summary>
    /// Converts the last round's result to the local view: p1WinNodes is the local user's row
    /// whichever side they control. A draw marks the next node on each row as lost. Each call
    /// advances the counters, so it must run once per finished round.
    /// </summary>
    public void ShowPvPRoundWonIcon()
    {
        RoundState roundState = gameController.roundStates[gameController.roundStates.Count - 1];
        if (roundState == RoundState.P1Won)
        {
            if (gameController.controlLeftSide)
            {
                p1WinNodes[pvpDisplayedPlayerIcons2].ShowWon();
                pvpDisplayedPlayerIcons2++;
            }
            else
            {
                p2WinNodes[pvpDisplayedEnemyIcons2].ShowWon();
                pvpDisplayedEnemyIcons2++;
            }
        }
        else if (roundState == RoundState.P2Won)
        {
            if (!gameController.controlLeftSide)
            {
                p1WinNodes[pvpDisplayedPlayerIcons2].ShowWon();
                pvpDisplayedPlayerIcons2++;
            }
            else
            {
                p2WinNodes[pvpDisplayedEnemyIcons2].ShowWon();
                pvpDisplayedEnemyIcons2++;
            }
        }
        else if (roundState == RoundState.Draw)
        {
            p1WinNodes[pvpDisplayedPlayerIcons2].ShowLost();
            pvpDisplayedPlayerIcons2++;

            p2WinNodes[pvpDisplayedEnemyIcons2].ShowLost();
            pvpDisplayedEnemyIcons2++;
        }
    }

    #endregion

    // Update is called once per frame
    public void Update()
    {
        if (timeUpTriggered)
        {
            // Don't update the hud when time is up and replay going to transition to next stage so there's no problem with jumping positions on the ui
            return;
        }

        // Outside the timed modes the timer is hidden every frame.
        if(gameController.isMultiplayer || gameController.gameMode == GameMode.AttackTower || gameController.gameMode == GameMode.BossPortal || (gameController.gameMode == GameMode.WizardsTower && SessionData.Instance.isWizardTowerBossFight))
        {
        }
        else
        {
            SetCountdownTimerVisible(false); // Solo - set to invisible
        }

        // During startup, walk-in and stage transitions the baseline tracks real time, so time
        // spent in those states isn't counted.
        if (gameController.state == BGameState.StartupProcessing 
            || gameController.state == BGameState.StartupCountdown
            || gameController.state == BGameState.StartWalkIn
            || gameController.state == BGameState.MovingToNextStage)
        {
            startRealtimeSinceStartup = Time.realtimeSinceStartup;
            prevRealtimeSinceStartup = Time.realtimeSinceStartup;
        }
        
        if (gameController.state == BGameState.Playing)
        {
            // The timer runs in multiplayer from turnIndex 1 onward, and in AttackTower,
            // BossPortal and wizard tower boss fights.
            if (gameController.isMultiplayer && gameController.turnIndex >= 1 || (gameController.gameMode == GameMode.AttackTower || (gameController.gameMode == GameMode.WizardsTower && SessionData.Instance.isWizardTowerBossFight) || gameController.gameMode == GameMode.BossPortal))
            {
                if(!gameController.isMultiplayer && !enableCountdownTimer) // Just started playing
                {
                    enableCountdownTimer = true;
                    startRealtimeSinceStartup = Time.realtimeSinceStartup; // For the timer to start countdown on turn index 1, for tower
                    prevRealtimeSinceStartup = Time.realtimeSinceStartup; // Update prev so when game is resumed, won't jump to time
                }
                else if (gameController.gameMode == GameMode.AttackTower || gameController.gameMode == GameMode.WizardsTower || gameController.gameMode == GameMode.BossPortal) // Still playing
                {
                    if (Time.timeScale == 0)
                    {
                        // If pause, add on time skipped so the timer doesn't jump to next time steps (or next turn index).
                        startRealtimeSinceStartup += (Time.realtimeSinceStartup - prevRealtimeSinceStartup);
                    }
                }

                if(gameController.isMultiplayer && gameController.turnIndex == 1) // Multiplayer, for mp timer to start countdown start at turn index 1
                {
                    enableCountdownTimer = true;
                    startRealtimeSinceStartup = Time.realtimeSinceStartup; // For the timer to start countdown on turn index 1
                    prevRealtimeSinceStartup = Time.realtimeSinceStartup; // Update prev so when game is resumed, won't jump to time
                    return;
                }

                float realTimeDelta = (Time.realtimeSinceStartup - prevRealtimeSinceStartup); // Update using delta since timeScale might be different (i.e for 2 speed it's 0.02 instead of 0.01)
                prevRealtimeSinceStartup = Time.realtimeSinceStartup;

                if (gameController.isMultiplayer && !gameController.IsReplay())
                {
                    // Since MP speed is not flexible, use 1 multiplier
                    totalTimeSinceStart += realTimeDelta;
                }
                else
                {
                    // For other modes, use timeScale multiplier (For TowerMode, it's only for showing/hiding the timer)
                    totalTimeSinceStart += (realTimeDelta * Time.timeScale);
                }

                // For example, with a duration of 300 and 12.4 seconds accumulated, the timer
                // reads 287.6 and the label shows 288.
                countdownTimer = countdownDuration - totalTimeSinceStart;
            }

            // PVP Double Damage Trigger
            if (gameController.isMultiplayer && !gameController.pvpDoubleDamageTriggered && countdownTimer < pvpDoubleDamageTimeRemaining)
            {
                gameController.pvpDoubleDamageTriggered = true;
                gameController.uiController.pvpDoubleDamageWarningDialog.Show();
            }

            // Update UI
            if (enableCountdownTimer)
            {
                if (countdownTimer < showCountdownTimerAt || gameController.isMultiplayer || gameController.gameMode == GameMode.AttackTower || gameController.gameMode == GameMode.BossPortal || (gameController.gameMode == GameMode.WizardsTower && SessionData.Instance.isWizardTowerBossFight)) // Only show countdown timer below XX seconds
                {
                    SetCountdownTimerVisible(true);
                }
            }

            // Countdown timer reached 0
            if (countdownTimer < 0)
            {
                // The label is pinned to "0". Only a live game calls TimeUp and freezes the HUD. A
                // replay returns here every frame, which also skips the soul bar update.
                lblCountdownTimer.text = "0";
                if (!gameController.IsReplay())
                {
                    timeUpTriggered = true;
                    gameController.TimeUp();
                }
                return;
            }

            // Determine if the countdown timer should animate
            if (countdownTimer <= 10)
            {
                // Once set, the effect stays on until the next StartStage.
                playCountdownEffect = true;
            }

            string oldTimerValue = lblCountdownTimer.text;
            string newTimerValue = Mathf.CeilToInt(countdownTimer).ToString();
            // The text changes once per whole second. Each change resets the scale and restarts
            // the effect timer, so the pulse repeats every second.
            if(oldTimerValue != newTimerValue)
            {
                lblCountdownTimer.text = newTimerValue;

                    lblCountdownTimer.transform.localScale = new Vector3(1f, 1f, 1f);
                    if (playCountdownEffect)
                    {
                        countdownEffectTimer = 0;
                    }
                
            }

            

            // Countdown timer Effect, start at 1
            if (playCountdownEffect)
            {
                // Lerp clamps at 1, so the label grows from 1x to 1.5x over one second of scaled
                // time, then holds in red until the next tick resets it.
                countdownEffectTimer += Time.deltaTime;
                float newScale = Mathf.Lerp(1f, 1.5f, countdownEffectTimer);
                lblCountdownTimer.color = Color.red;
                lblCountdownTimer.transform.localScale = new Vector3(newScale, newScale, newScale);
            }
        }

        // Soul skill charge bar
        float percent = 0;
        if (soulSkillCharge != null)
        {
            percent = soulSkillCharge.Percent;
        }

        // The bar eases toward the charge percent with a 0.2-second smoothing time. SmoothDamp
        // uses scaled delta time, so the bar stops moving while timeScale is 0.
        sldSoulBar.value = Mathf.SmoothDamp(sldSoulBar.value, percent, ref soulBarVelocity, 0.2f);
        // The glow turns on at 0.99, so it lights as the bar settles rather than waiting for an
        // exact 1.
        soulBarGlow.gameObject.SetActive(sldSoulBar.value >= 0.99f);

    }

    void MultiplayerLostFocus()
    {
        // Leaving a live match counts as an immediate loss.
        gameController.InstantLose(false, false, false);
    }

    /// <summary>
    /// Unity calls this when the app goes to the background and when it returns.
    /// </summary>
    public void OnApplicationPause(bool pauseStatus)
    {
        LostFocus(pauseStatus);
    }

    public void LostFocus(bool pauseStatus)
    {
        bool isPauseStatusOn = pauseStatus;


        // A live match against a human opponent is forfeited when the app goes to the background.
        // AI matches and replays only pause.
        if (gameController.isMultiplayer && !gameController.IsReplay() && gameController.multiplayerController2 != null && !gameController.multiplayerController2.aiMode && isPauseStatusOn)
        {
            MultiplayerLostFocus();
            return;
        }

        if (isPauseStatusOn)
        {
            Pause();
        }

        // Runs on both pause and return. With input disabled or a tutorial running, any pause is
        // undone at once and timeScale is restored.
        if (!gameController.enableInput || BNewTutorialManager.Instance.processingTutorial)
        {
            Resume();
        }
    }
}
