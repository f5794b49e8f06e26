/*
 * Runs the tower attack screen: it shows the current opponent or searches for one, displays
 * estimated rewards, and sells extra attacks or a new opponent for metal or a video. Refresh is
 * the central path: it ends a stored match whose replacement countdown has run out, then either
 * shows the stored match or asks TowerPVP.AttackTower for a new one. The search callbacks update
 * the UI only if the menu has not been destroyed meanwhile. UpdateTimer runs once a second while
 * enabled, updating the countdown texts and calling Refresh when the opponent may be replaced.
 * Purchase flows register success callbacks on the shared buy dialog and save the profile after
 * changing tower state.
 */
using System;
using System.Collections.Generic;
using Renromex.LiNK;
using UnityEngine;
using UnityEngine.UI;
using Renromex.Framework.Utils;
using UnityEngine.Events;
using TMPro;
using Secure;

public class TowerAttackMenu : Menu
{
    public Button backBtn;

    public AttackPlayerPane attackPlayerPane;
    public Button getMoreAttacksBtn;
    public Button refreshBtn;
    public TextMeshProUGUI trophiesTxt;

    [HideInInspector]
    public TowerPVP towerPVP;

    public Button newOpponentBtn;
    public TextMeshProUGUI attacksLeftCountdownTxt;
    public TextMeshProUGUI attacksLeftCountTxt;
    public TextMeshProUGUI newOpponentCountdownTxt;

    public TextMeshProUGUI progressTxt;

    public Transform pnlMatchContent;

    public TextMeshProUGUI trophyTxt;
    public TextMeshProUGUI goldTxt;
    public TextMeshProUGUI tpTxt;
    public TextMeshProUGUI randomTxt;

    public TextMeshProUGUI lblTitle;
    public TextMeshProUGUI lblTrophiesThisWeek;
    public TextMeshProUGUI lblNewOpponentRefreshesIn;
    public TextMeshProUGUI lblAttacksLeft;
    public TextMeshProUGUI lblRefreshBtn;
    public TextMeshProUGUI lblAttackBtn;
    public TextMeshProUGUI lblNewOpponentBtn;
    public TextMeshProUGUI lblGetMoreAttacksBtn;
    public TextMeshProUGUI lblRandomLootDrops;
    public TextMeshProUGUI lblEstimatedLoot;

    /// <summary>
    /// Value read from the ads settings' reduceMinsPerVideo. It is passed to the buy dialog, and
    /// the video rewards shorten a countdown by it.
    /// </summary>
    int time;
    /// <summary>
    /// Set in OnDestroy so the asynchronous match callbacks can tell that the UI is gone.
    /// </summary>
    bool isDestroyed;

    void OnDestroy() {
        isDestroyed = true;
    }

    void Awake()
    {
        Localization loc = Localization.Instance;
        lblTitle.text = loc.GetText("AttackTowerDlg.Title");
        lblTrophiesThisWeek.text = loc.GetText("AttackTowerDlg.TrophiesThisWeek");
        progressTxt.text = loc.GetText("AttackTowerDlg.Processing");
        lblNewOpponentRefreshesIn.text = loc.GetText("AttackTowerDlg.NewOpponentRefreshesIn");
        lblAttacksLeft.text = loc.GetText("AttackTowerDlg.AttacksLeft");
        lblRefreshBtn.text = loc.GetText("AttackTowerDlg.RefreshBtn");
        lblAttackBtn.text = loc.GetText("AttackTowerDlg.AttackBtn");
        lblNewOpponentBtn.text = loc.GetText("AttackTowerDlg.NewOpponentBtn");
        lblGetMoreAttacksBtn.text = loc.GetText("AttackTowerDlg.GetMoreAttacksBtn");
        lblRandomLootDrops.text = loc.GetText("AttackTowerDlg.RandomLootDrops");
        lblEstimatedLoot.text = loc.GetText("AttackTowerDlg.EstimatedLoot");

        // The cast to int drops any fractional part of the setting.
        time = (int)(NKDontDestroySingleton<Renromex.Framework.LiNK.SKU.SKUSettingsManager>.getSingleton()).AdsSettings.reduceMinsPerVideo;
        towerPVP = new TowerPVP(GameController.Instance.profile, null, false);

        // Stays disabled until a match is shown; SetMatchFound turns it on.
        getMoreAttacksBtn.interactable = false;
        newOpponentBtn.interactable = false;

        backBtn.onClick.AddListener(BackClicked);
        getMoreAttacksBtn.onClick.AddListener(GetMoreAttacksBtnClicked);
        newOpponentBtn.onClick.AddListener(NewOpponentBtnClicked);
        refreshBtn.onClick.AddListener(RefreshBtnClicked);

        refreshBtn.gameObject.SetActive(false);
    }

    void OnEnable() {
		// First tick comes one second after enabling, then every second; OnDisable stops it so a
		// hidden menu neither polls nor starts searches.
		InvokeRepeating("UpdateTimer", 1, 1);
	}


	void OnDisable() {
		CancelInvoke("UpdateTimer");
	}

    void ViewMatch(TowerSessionData sessionData) {

        attackPlayerPane.keeperLevelTxt.text = sessionData.lordLevel.ToString();
        attackPlayerPane.nameTxt.text = sessionData.hostName;

        // One stage reads as a single floor; any other count uses the plural text with the number.
        if (sessionData.stages.Count == 1) {
            attackPlayerPane.floorsTxt.text = Localization.Instance.GetText("AttackTowerDlg.OneFloor");
        } else {
            attackPlayerPane.floorsTxt.text = Localization.Instance.GetFormatedText("AttackTowerDlg.Floors", "FloorCount", sessionData.stages.Count.ToString());
        }

        Sprite icon = null;
        bool found = false;
        // The first unit's icon is the fallback. The first hero found in any stage replaces it
        // with its skinned icon and ends both loops. If no stage has units, the icon stays null.
        foreach (StageDef stage in sessionData.stages) {
            foreach (TeamMemberDef unit in stage.units) {
                if (icon == null) {
                    icon = unit.unitAsset.icon;
                }
                if (unit.unitAsset.unitType == UnitType.Hero) {
                    icon = unit.unitAsset.GetIcon(unit.skin);
                    found = true;
                    break;
                }
            }
            if (found) {
                break;
            }
        }
        attackPlayerPane.icon.sprite = icon;

        DisplayRewardsVis();
    }

    public void Refresh() {
        HideRewardsVis();
        refreshBtn.gameObject.SetActive(false);

        RefreshTrophies();

        // An expired opponent is ended first, so the check below starts a new search instead of
        // showing the old match.
        if (CanGetNewOponent()) {
            Secure.PlayerProfile.Instance.tower.EndTowerMatch();
        }

        if (Secure.PlayerProfile.Instance.tower.HasTowerMatch()) {
            SetMatchFound(true);
            ViewMatch(Secure.PlayerProfile.Instance.tower.towerMatch);
        } else {
            SetMatchFound(false);
            progressTxt.text = Localization.Instance.GetText("AttackTowerDlg.Searching");

            // The search runs asynchronously; the profile is saved after a result even if the menu
            // was destroyed.
            towerPVP.AttackTower(delegate(TowerSessionData sessionData) {
                if (!isDestroyed) {
                    SetMatchFound(true);
                    ViewMatch(sessionData);
                }
                Secure.PlayerProfile.Instance.Save(false);
            }, delegate(string errMsg) {
                // If the menu is gone, the pending match is cleared and nothing else happens.
                if (isDestroyed) {
                    Secure.PlayerProfile.Instance.tower.EndTowerMatch();
                    return;
                }

                // The raw error is shown only with the debug flag, and never for the no-match
                // message.
                if (towerPVP.data.debugShowErrors2) {
                    if (errMsg != "Match not found") {
                        Menus.Instance.confirmDialog.ShowOk(errMsg);
                    }
                }

                // A network error also gets a localized popup. In every failure with the menu
                // alive, the screen then shows the not-found text and the refresh button, and the
                // match is cleared.
                if (errMsg == "NetworkError") {
                    Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("AttackTowerDlg.NetworkError"));
                }
                progressTxt.text = Localization.Instance.GetText("AttackTowerDlg.MatchNotFound");
                refreshBtn.gameObject.SetActive(true);

                Secure.PlayerProfile.Instance.tower.EndTowerMatch();
            });
        }

        // Updates the countdown texts right away rather than waiting for the next tick.
        UpdateTimer();
    }

    void RefreshTrophies()
    {
        GameEvent gameEvent = Secure.PlayerProfile.Instance.gameEventManager.GetActiveGameEvent(SKUEventType.AttackTower);
        // With no active tower attack event, the trophy count shows 0.
        if( gameEvent == null)
        {
            trophiesTxt.text = "0";
        }
        else
        {
            trophiesTxt.text = gameEvent.score.ToString("N0");
        }
    }

    void HideRewardsVis() {
        trophyTxt.text = string.Empty;
        goldTxt.text = string.Empty;
        tpTxt.text = string.Empty;
        randomTxt.text = string.Empty;
    }

    void DisplayRewardsVis() {
        // Reads the match stored on the profile. The total of its unit levels drives trophies and
        // gold, and its stage count drives random drops.
        TowerDef towerDef = Secure.PlayerProfile.Instance.data.def.tower;
        TowerSessionData towerSessionData = Secure.PlayerProfile.Instance.tower.towerMatch;
        int unitLevels = towerSessionData.GetTotalUnitLevels();
        // Training points come from the enemy rewards for the match's stages, with both
        // multipliers at 1.
        CombatEnemyRewards combatEnemyRewards = new CombatEnemyRewards(towerSessionData.stages, 1f, 1f);

        trophyTxt.text = towerDef.CalcAttackTowerTrophies(unitLevels, true).ToString();
        goldTxt.text = towerDef.CalcAttackTowerGold(unitLevels, true).ToString();

        tpTxt.text = combatEnemyRewards.enemyTrainningPoints.ToString();
        randomTxt.text = towerDef.CalcAttackTowerRandomDrops(towerSessionData.stages.Count).ToString();
    }

    public void Open() {
        // Shows the menu, draws the current match or starts a search, then checks for attacks made
        // on the player's own tower.
        Show();
        RefreshTrophies();
        Refresh();

        CheckForAttacksOnTower();
    }

    void SetMatchFound(bool matchFound) {
        attackPlayerPane.gameObject.SetActive(matchFound);
        // The new-opponent and extra-attack buttons only work while a match is shown; otherwise
        // the progress text takes the place of the match content.
        newOpponentBtn.interactable = matchFound;
        getMoreAttacksBtn.interactable = matchFound;
        progressTxt.gameObject.SetActive(!matchFound);
        pnlMatchContent.gameObject.SetActive(matchFound);
    }

    public override void BackClicked() {
        Hide();
    }

    public void RefreshBtnClicked() {
        Refresh();
    }

    public void GetMoreAttacksBtnClicked() {

        // At or above the maximum, no purchase is offered.
        if (Secure.PlayerProfile.Instance.tower.attacksLeft >= Secure.PlayerProfile.Instance.tower.GetMaxAttacks()) {
            Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("AttackTowerDlg.GetMoreMaxAttacks"));
            return;
        }

        string msg = Localization.Instance.GetText("AttackTowerDlg.GetMoreAttacks");
        int cost = Secure.PlayerProfile.Instance.tower.GetRefreshDailyAttacksCost();
        // Both callbacks are registered on the shared buy dialog before it is shown; time is
        // passed to the dialog for its video option.
        Menus.Instance.buyConfirmDialog.AddPurchaseSuccessEvent(GetMoreAttacksSuccess);
        Menus.Instance.buyConfirmDialog.AddVideoSuccessEvent(VideoAttacksSuccess);
        Menus.Instance.buyConfirmDialog.ShowPurchase(msg, cost, CurrencyType.Metal, true, AnalyticsManager.VideoRewardType.AttackTowerGetMoreAttacks, time);
    }

    void GetMoreAttacksSuccess() {
        // Cost is read before GainMaxAttacks, so analytics gets the value from before the change.
        int cost = Secure.PlayerProfile.Instance.tower.GetRefreshDailyAttacksCost();
        Secure.PlayerProfile.Instance.tower.GainMaxAttacks();
        Secure.PlayerProfile.Instance.Save(false);
        Refresh();
        Singleton<AnalyticsManager>.singleton.BuyMorePvpAttacks(cost, Secure.PlayerProfile.Instance.tower.GetMaxAttacks());
    }

    void VideoAttacksSuccess() {
        // A video shortens the wait for the next attack refresh by time; it does not grant attacks
        // directly.
        Secure.PlayerProfile.Instance.tower.SubtractAttackRefreshTime(time);
        Secure.PlayerProfile.Instance.Save(false);
    }

    public void NewOpponentBtnClicked() {
        SoundManager.PlaySFX(AudioEffectType.UI_CLICK2);

        string msg = Localization.Instance.GetText("AttackTowerDlg.LookForANewOpponent");
        int cost = Secure.PlayerProfile.Instance.tower.GetNewOpponentCost();
        Menus.Instance.buyConfirmDialog.AddPurchaseSuccessEvent(NewOpponentGemSuccess);

        // For the first opponent, a video gets a new opponent outright and the dialog is given 0.
        // Later, a video only adjusts the new-opponent countdown by time.
        if (Secure.PlayerProfile.Instance.tower.IsFirstOpponent()) {
            Menus.Instance.buyConfirmDialog.AddVideoSuccessEvent(NewFirstOpponentVideoSuccess);
            Menus.Instance.buyConfirmDialog.ShowPurchase(msg, cost, CurrencyType.Metal, true, AnalyticsManager.VideoRewardType.AttackTowerNewOpponent, 0);
        } else {
            Menus.Instance.buyConfirmDialog.AddVideoSuccessEvent(NewOpponentVideoSuccess);
            Menus.Instance.buyConfirmDialog.ShowPurchase(msg, cost, CurrencyType.Metal, true, AnalyticsManager.VideoRewardType.AttackTowerNewOpponent, time);
        }
    }

    void NewOpponentGemSuccess() {
        Singleton<AnalyticsManager>.singleton.NewPvpOpponent(Secure.PlayerProfile.Instance.tower.GetNewOpponentCost());
        Secure.PlayerProfile.Instance.tower.PurchaseNewOponent();
        Secure.PlayerProfile.Instance.Save(false);
        Refresh();
    }

    void NewFirstOpponentVideoSuccess() {
        Secure.PlayerProfile.Instance.tower.PurchaseNewOponent();
        Secure.PlayerProfile.Instance.Save(false);
        Refresh();
    }

    void NewOpponentVideoSuccess() {
        // Passes the amount negated. Once GetNewOponentCountdown goes below zero, UpdateTimer
        // calls Refresh to replace the opponent.
        Secure.PlayerProfile.Instance.tower.SetNewOpponentCountdownTime(-time);
        Secure.PlayerProfile.Instance.Save(false);
    }

    bool CanGetNewOponent() {
        // Without a valid stored match there is nothing to replace.
        if (!Secure.PlayerProfile.Instance.tower.towerMatch.IsValid()) {
            return false;
        }
        // Only ticks below zero count as passed; a countdown of exactly zero does not.
        return Secure.PlayerProfile.Instance.tower.GetNewOponentCountdown().Ticks < 0;
    }

    void UpdateTimer() {
        TimeSpan newOponentCountdown = Secure.PlayerProfile.Instance.tower.GetNewOponentCountdown();
        // Refresh replaces the opponent, while the countdown text below still uses the value read
        // before it.
        if (CanGetNewOponent()) {
            Refresh();
        }

        newOpponentCountdownTxt.text = TimeUtils.TimeRemainingToTKFormat(newOponentCountdown);
        attacksLeftCountTxt.text = Secure.PlayerProfile.Instance.tower.attacksLeft + "/" + Secure.PlayerProfile.Instance.tower.GetMaxAttacks();

        // At max attacks there is no refresh countdown to show.
        if (Secure.PlayerProfile.Instance.tower.HasMaxAttacks()) {
            attacksLeftCountdownTxt.text = Localization.Instance.GetText("AttackTowerDlg.MoreAttacksMax");
        } else {
            attacksLeftCountdownTxt.text = Localization.Instance.GetFormatedText("AttackTowerDlg.MoreAttacksCountdown", "Countdown", TimeUtils.TimeRemainingToTKFormat(Secure.PlayerProfile.Instance.tower.GetNextAttackRefresTime()));
        }
    }

    void CheckForAttacksOnTower() {
        // A separate TowerPVP instance from the field, used only for the defense check.
        TowerPVP towerPVP = new TowerPVP(GameController.Instance.profile, null, false);
        towerPVP.CheckForDefenseHistory(delegate(List<BattleHistory> history, LootSet rewards) {
            // Null history means there is nothing to show or refresh.
            if (history == null) {
                return;
            }

            if (history.Count > 0) {
                Menus.Instance.battleHistoryDialog.OpenForAttacksOnYourTower(history, rewards);
                // With new attacks, the history dialog opens and the host is refreshed with false;
                // with none, it is refreshed with true. The profile is saved on success, and
                // errors show only under the debug flag.
                towerPVP.RefreshHost(false, delegate() {
                    Secure.PlayerProfile.Instance.Save(false);
                }, delegate(string errMsg) {
                    if (towerPVP.data.debugShowErrors2) {
                        Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("AttackTowerDlg.RefreshHostError") + errMsg);
                    }
                });
            } else {
                towerPVP.RefreshHost(true, delegate() {
                    Secure.PlayerProfile.Instance.Save(false);
                }, delegate(string errMsg) {
                    if (towerPVP.data.debugShowErrors2) {
                        Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("AttackTowerDlg.RefreshHostError") + errMsg);
                    }
                });
            }
        });
    }
}
