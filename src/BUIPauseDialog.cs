/*
 * Implements the pause menu. Awake fills localized labels and decides whether retry is allowed.
 * The sliders write volume to the profile and the sound manager. Quit and retry go through the
 * shared confirm dialog: each action subscribes its yes and no handlers before showing it, and
 * whichever handler runs removes both, so later uses of the dialog don't trigger them. Show mutes
 * music and Hide unmutes it.
 */
using UnityEngine;
using UnityEngine.UI;
using Secure;
using TMPro;
using Renromex.Framework.Utils;

public class BUIPauseDialog : MonoBehaviour
{
    public BGameControllerView gameController;

    public Slider sldSoundVolume;
    public Slider sldMusicVolume;

    public Button btnRetry;
    public Button btnQuit;

    public TextMeshProUGUI lblRetryFoodCost;

    // Localization    
    public TextMeshProUGUI lblTitle;
    public TextMeshProUGUI lblSoundVolume;
    public TextMeshProUGUI lblMusicVolume;
    public TextMeshProUGUI lblShowCombat;
    public TextMeshProUGUI lblQuit;
    public TextMeshProUGUI lblRetry;
    public TextMeshProUGUI lblResume;

    #region Localization

    BConfirmDialog GetConfirmDialog()
    {
        return gameController.uiController.confirmDialog;
    }

    #endregion

    #region Unity Methods

    public void Awake()
    {
        // Set Loc Text
        lblTitle.text = Localization.Instance.GetText("Combat.PauseDlg.Title");
        lblSoundVolume.text = Localization.Instance.GetText("Combat.PauseDlg.SoundVolume");
        lblMusicVolume.text = Localization.Instance.GetText("Combat.PauseDlg.MusicVolume");
        lblShowCombat.text = Localization.Instance.GetText("Combat.PauseDlg.ShowCombatActions");
        lblQuit.text = Localization.Instance.GetText("Combat.PauseDlg.QuitBtn");
        lblRetry.text = Localization.Instance.GetText("Combat.PauseDlg.RetryBtn");
        lblResume.text = Localization.Instance.GetText("Combat.PauseDlg.ResumeBtn");

        // Retry is offered only for battles entered from the battle scene, and never for replays.
        bool enableRetry = SessionData.Instance.sceneCameFrom == SceneID.BattleScene && !gameController.IsReplay();

        btnRetry.gameObject.SetActive(enableRetry);
        

        UpdateAudioSliders();

        // Debug panel
        gameController.uiController.debugPanel.gameObject.SetActive(gameController.debugSettings.enableDisplay);

        lblRetryFoodCost.text = SessionData.Instance.foodUsed.ToString();
        // The button stays visible but disabled when kitchen food is below the food this battle
        // used, the same amount shown on the label.
        btnRetry.interactable = PlayerProfile.Instance.kitchen.food >= SessionData.Instance.foodUsed;

        // The skill stack is refreshed here so its show/hide button matches the current style.
        gameController.uiController.skillStack.RefreshShowHideButton(); // For style change, since the skill skack is active is not when hidden.
    }

    #endregion

    #region Extra Functions

    /// <summary>
    /// Called as the slider changes, so the profile is saved on each change.
    /// </summary>
    public void SetMusicVol()
    {
        PlayerProfile.Instance.musicVolume = sldMusicVolume.value;
        PlayerProfile.Instance.Save();

        SoundManager.SetMusicVolume(sldMusicVolume.value);
    }

    public void SetSoundVol()
    {
        PlayerProfile.Instance.soundVolume = sldSoundVolume.value;
        PlayerProfile.Instance.Save();

        SoundManager.SetSFXVolume(sldSoundVolume.value);
    }

    public void ShowLog(string condition, string stackTrace, LogType type)
    {
    }

    public void OnQuit()
    {
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK2);

        GetConfirmDialog().YesClickedEvent += QuitGameClicked;
        GetConfirmDialog().NoClickedEvent += CancelQuitGameClicked;

        string dialogTitle = gameController.IsReplay() ? Localization.Instance.GetText("Combat.ConfirmQuitDlg.TitleReplay") : Localization.Instance.GetText("Combat.ConfirmQuitDlg.TitleBattle");
        GetConfirmDialog().ShowYesNo(dialogTitle, Localization.Instance.GetText("Combat.ConfirmQuitDlg.YesBtn"), Localization.Instance.GetText("Combat.ConfirmQuitDlg.NoBtn"));
    }

    /// <summary>
    /// AttackTower replays end with the recorded outcome. Watching a defence replay, an attacker
    /// win ends in a loss; in an attack replay it ends in a win. A live AttackTower quit kills
    /// remaining player units and loses. HeroBattleParty1 follows the same pattern. Other modes
    /// unmute and return to the main menu.
    /// </summary>
    void QuitGameClicked()
    {
        GetConfirmDialog().YesClickedEvent -= QuitGameClicked;
        GetConfirmDialog().NoClickedEvent -= CancelQuitGameClicked;

        if (gameController.gameMode == GameMode.AttackTower)
        {
            if (gameController.IsReplay() && SessionData.Instance.replayHistoryType == BattleHistoryType.DefendTower)
            {
                if (SessionData.Instance.replayAttackerWon)
                {
                    gameController.InstantLose(true, false, true);
                }
                else
                {
                    gameController.InstantWin(true, true);
                }
            }
            else if (gameController.IsReplay() && SessionData.Instance.replayHistoryType == BattleHistoryType.AttackTower)
            {
                if (SessionData.Instance.replayAttackerWon)
                {
                    gameController.InstantWin(true, true);
                }
                else
                {
                    gameController.InstantLose(true, false, false);
                }
            }
            else
            {
                foreach (BUnitView unit in gameController.playerTeam.units)
                {
                    if(unit.IsAlive())
                    {
                        unit.DebugKill();
                    }
                }

                gameController.InstantLose(true, false, true);
            }

            // Resume restores timeScale before the dialog hides, so the end-of-battle flow runs at
            // normal speed.
            gameController.uiController.hud.Resume();
            Hide();
        }
        else if(gameController.gameMode == GameMode.HeroBattleParty1)
        {
            if (gameController.IsReplay())
            {
                Hide();
                if (SessionData.Instance.replayAttackerWon)
                {
                    gameController.InstantWin(false, true);
                }
                else
                {
                    gameController.InstantLose(false, false, true);
                }
            }
            else
            {
                gameController.InstantLose(true, false, true);
                Hide();
            }
        }
        else
        {
            // Music was muted by Show, and leaving the scene bypasses Hide, so it is unmuted here.
            SoundManager.MuteMusic(false);
            gameController.ReturnToMainMenu(AnalyticsManager.CombatStatus.Quit);
        }
    }

    void CancelQuitGameClicked()
    {
        GetConfirmDialog().YesClickedEvent -= QuitGameClicked;
        GetConfirmDialog().NoClickedEvent -= CancelQuitGameClicked;
    }

    public void OnResume()
    {
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK2);
        gameController.uiController.hud.Resume();
        Hide();
    }

    public void OnRetry()
    {
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK2);

        GetConfirmDialog().YesClickedEvent += RetryClicked;
        GetConfirmDialog().NoClickedEvent += CancelRetryClicked;

        GetConfirmDialog().ShowYesNo(Localization.Instance.GetText("Combat.ConfirmQuitDlg.RestartBattle"));
    }

    /// <summary>
    /// Both handlers are removed before retrying so a later confirm dialog doesn't call Retry
    /// again.
    /// </summary>
    void RetryClicked()
    {
        GetConfirmDialog().YesClickedEvent -= RetryClicked;
        GetConfirmDialog().NoClickedEvent -= CancelRetryClicked;
        gameController.Retry();
        Hide();
    }

    void CancelRetryClicked()
    {
        GetConfirmDialog().YesClickedEvent -= RetryClicked;
        GetConfirmDialog().NoClickedEvent -= CancelRetryClicked;
    }

    public void UpdateAudioSliders()
    {
        sldMusicVolume.value = PlayerProfile.Instance.musicVolume;
        sldSoundVolume.value = PlayerProfile.Instance.soundVolume;
    }

    /// <summary>
    /// Sliders are reread from the profile in case volume changed elsewhere. Music stays muted
    /// while the menu is open.
    /// </summary>
    public void Show()
    {
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);
        UpdateAudioSliders();
        gameObject.SetActive(true);

        SoundManager.MuteMusic(true);
    }

    public void Hide()
    {
        SoundManager.MuteMusic(false);
        gameObject.SetActive(false);
    }

    #endregion
}
