/*
 * Drives the player-versus-player menu. Awake fills the localized labels and wires the nine
 * buttons. Open shows the menu and fills the weekly trophy and valor scores from the active
 * AttackTower and HeroBattle game events. It then works out whether hero battles are locked and
 * picks the bonus-reward event to display. Most buttons first check for an active event of their
 * kind and show an OK dialog when there is none; otherwise they hand off to other menus or
 * dialogs. While the object is enabled, a once-per-second timer updates the countdown of the
 * chosen bonus-reward event.
 */
using System;
using Secure;
using UnityEngine;
using UnityEngine.UI;

public class PvpMenu : Menu
{
	public Button backBtn;

	public Button attackMainBtn;

	public Button attackTopBtn;

	public Button attackWeeklyBtn;

	public Button attackHistoryBtn;

	public TMPro.TextMeshProUGUI attackTrophiesTxt;

	public Button battleMainBtn;

	public Button battleTopBtn;

	public Button battleWeeklyBtn;

	public Button battleHistoryBtn;

	public TMPro.TextMeshProUGUI battleValorTxt;

	public GameObject battleUnlockedObj;

	public GameObject battleLockedObj;

	public TMPro.TextMeshProUGUI lockedDescTxt;

	public MessagePopupDisplayer msgPopupDisplayer;

	public GameObject doubleRewardsEventOnObj;

	public GameObject doubleRewardsFlameOnObj;

	public TMPro.TextMeshProUGUI drEventEndsTxt;

	public TMPro.TextMeshProUGUI rewardMultiplierOnTxt;

	public GameObject doubleRewardsEventOffObj;

	public TMPro.TextMeshProUGUI drEventStartsTxt;

	public TMPro.TextMeshProUGUI rewardMultiplierOffTxt;

	public TMPro.TextMeshProUGUI lblTitle;

	public TMPro.TextMeshProUGUI lblRaidTowers;

	public TMPro.TextMeshProUGUI lblAttackTowerBtn;

	public TMPro.TextMeshProUGUI lblYourTrophiesThisWeek;

	public TMPro.TextMeshProUGUI lblAttackTowerTopPlayersBtn;

	public TMPro.TextMeshProUGUI lblAttackWeeklyRewardsBtn;

	public TMPro.TextMeshProUGUI lblHeroBattlesLockedTitle;

	public TMPro.TextMeshProUGUI lblHeroBattlesDuelOtherTeams;

	public TMPro.TextMeshProUGUI lblHeroBattlesDuelOtherTeamsLocked;

	public TMPro.TextMeshProUGUI lblHeroBattlesTopPlayers;

	public TMPro.TextMeshProUGUI lblHeroBattlesWeeklyRewardsBtn;

	public TMPro.TextMeshProUGUI lblHeroBattlesBtn;

	public TMPro.TextMeshProUGUI lblYourValorThisWeek;

	public TMPro.TextMeshProUGUI onNowTxt;

	/// <summary>
	/// Starts true and only UpdateHeroBattlesLockedState changes it; UpdateDoubleRewardsEventState
	/// reads it to decide whether the bonus flame shows.
	/// </summary>
	private bool heroBattlesLocked = true;

	/// <summary>
	/// Bonus-reward event last chosen for display; it stays null until one falls inside the preview
	/// window, and the per-second timer does nothing while it is null.
	/// </summary>
	private SKUHeroBattleRewardEvent doubleRewaredSKUEvent;

	private void Awake()
	{
		lblTitle.text = Localization.Instance.GetText("PvpDlg.Title");
		lblRaidTowers.text = Localization.Instance.GetText("PvpDlg.AttackTower.RaidTowers");
		lblAttackTowerBtn.text = Localization.Instance.GetText("PvpDlg.AttackTower.AttackTowerBtn");
		lblYourTrophiesThisWeek.text = Localization.Instance.GetText("PvpDlg.AttackTower.YourTrophiesThisWeek");
		lblAttackTowerTopPlayersBtn.text = Localization.Instance.GetText("PvpDlg.AttackTower.TopPlayersBtn");
		lblAttackWeeklyRewardsBtn.text = Localization.Instance.GetText("PvpDlg.AttackTower.WeeklyRewardsBtn");
		lblHeroBattlesLockedTitle.text = Localization.Instance.GetText("PvpDlg.HeroBattles.LockedTitle");
		lblHeroBattlesDuelOtherTeams.text = Localization.Instance.GetText("PvpDlg.HeroBattles.DuelOtherTeams");
		lblHeroBattlesDuelOtherTeamsLocked.text = Localization.Instance.GetText("PvpDlg.HeroBattles.DuelOtherTeams");
		lblHeroBattlesTopPlayers.text = Localization.Instance.GetText("PvpDlg.HeroBattles.TopPlayersBtn");
		lblHeroBattlesWeeklyRewardsBtn.text = Localization.Instance.GetText("PvpDlg.HeroBattles.WeeklyRewardsBtn");
		lblHeroBattlesBtn.text = Localization.Instance.GetText("PvpDlg.HeroBattles.HeroBattlesBtn");
		lblYourValorThisWeek.text = Localization.Instance.GetText("PvpDlg.HeroBattles.YourValorThisWeek");
		onNowTxt.text = Localization.Instance.GetText("PvpDlg.HeroBattles.OnNow");
		backBtn.onClick.AddListener(BackClicked);
		attackMainBtn.onClick.AddListener(AttackMainClicked);
		attackTopBtn.onClick.AddListener(AttackTopClicked);
		attackWeeklyBtn.onClick.AddListener(AttackWeeklyClicked);
		attackHistoryBtn.onClick.AddListener(AttackHistoryClicked);
		battleMainBtn.onClick.AddListener(BattleMainClicked);
		battleTopBtn.onClick.AddListener(BattleTopClicked);
		battleWeeklyBtn.onClick.AddListener(BattleWeeklyClicked);
		battleHistoryBtn.onClick.AddListener(BattleHistoryClicked);
	}

	public override void BackClicked()
	{
		Hide();
	}

	public void Open()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_EQUIPWEAPON);
		Show();
		// These placeholders last only until the two refresh calls below replace them with a score
		// or "0".
		attackTrophiesTxt.text = "???";
		battleValorTxt.text = "???";
		RefreshTrophies();
		RefreshValor();
		// The lock state must be computed before the bonus-reward state, because the bonus-reward
		// state reads heroBattlesLocked to show or hide the flame.
		UpdateHeroBattlesLockedState();
		UpdateDoubleRewardsEventState();
	}

	public override void ReturnShow(Menu menuReturnedFrom)
	{
		// Only a return from GuildLoadingScreen recomputes the lock and bonus state, since guild
		// membership feeds the lock check; scores are not refreshed here.
		if (menuReturnedFrom is GuildLoadingScreen)
		{
			UpdateHeroBattlesLockedState();
			UpdateDoubleRewardsEventState();
		}
	}

	private void RefreshTrophies()
	{
		// With no active AttackTower event the text is "0"; otherwise the score gets group
		// separators and no decimals, e.g. 12345 becomes "12,345" in a culture that groups with
		// commas.
		GameEvent activeGameEvent = PlayerProfile.Instance.gameEventManager.GetActiveGameEvent(SKUEventType.AttackTower);
		if (activeGameEvent == null)
		{
			attackTrophiesTxt.text = "0";
		}
		else
		{
			attackTrophiesTxt.text = activeGameEvent.score.ToString("N0");
		}
	}

	private void RefreshValor()
	{
		// Same rule as RefreshTrophies, reading the score of the HeroBattle event.
		GameEvent activeGameEvent = PlayerProfile.Instance.gameEventManager.GetActiveGameEvent(SKUEventType.HeroBattle);
		if (activeGameEvent == null)
		{
			battleValorTxt.text = "0";
		}
		else
		{
			battleValorTxt.text = activeGameEvent.score.ToString("N0");
		}
	}

	private void AttackMainClicked()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);
		GameEvent activeGameEvent = PlayerProfile.Instance.gameEventManager.GetActiveGameEvent(SKUEventType.AttackTower);
		if (activeGameEvent == null)
		{
			Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("PvpDlg.AttackTower.NoActiveEvent"));
			return;
		}
		// When the player can attack, the attack menu opens directly; otherwise a yes/no prompt
		// offers to go to the tower menu first.
		bool canAttackTower = PlayerProfile.Instance.tower.pvpData.CanAttackTower();
		if (canAttackTower)
		{
			Menus.Instance.towerAttackMenu.Open();
			return;
		}
		string text = Localization.Instance.GetText("PvpDlg.AttackTower.ConfirmTowerSetup.Message");
		Menus.Instance.confirmDialog.ShowYesNo(text, Localization.Instance.GetText("PvpDlg.AttackTower.ConfirmTowerSetup.Yes"), Localization.Instance.GetText("PvpDlg.AttackTower.ConfirmTowerSetup.No"));
		// Both handlers are attached for each prompt and each handler removes both, so after
		// either answer neither stays subscribed and repeated clicks do not pile up handlers.
		Menus.Instance.confirmDialog.YesClickedEvent += ConfirmGoToTowerMenu;
		Menus.Instance.confirmDialog.NoClickedEvent += CancelGoToTowerMenu;
	}

	private void ConfirmGoToTowerMenu()
	{
		Menus.Instance.confirmDialog.YesClickedEvent -= ConfirmGoToTowerMenu;
		Menus.Instance.confirmDialog.NoClickedEvent -= CancelGoToTowerMenu;
		// This menu hides before the tower menu opens.
		Hide();
		Menus.Instance.towerMenu.Open();
	}

	private void CancelGoToTowerMenu()
	{
		Menus.Instance.confirmDialog.YesClickedEvent -= ConfirmGoToTowerMenu;
		Menus.Instance.confirmDialog.NoClickedEvent -= CancelGoToTowerMenu;
	}

	private void AttackTopClicked()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK2);
		GameEvent activeGameEvent = PlayerProfile.Instance.gameEventManager.GetActiveGameEvent(SKUEventType.AttackTower);
		if (activeGameEvent == null)
		{
			Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("PvpDlg.AttackTower.NoActiveEvent"));
		}
		else
		{
			Menus.Instance.topAttackersDialog.Open(SKUEventType.AttackTower);
		}
	}

	private void AttackWeeklyClicked()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK2);
		GameEvent activeGameEvent = PlayerProfile.Instance.gameEventManager.GetActiveGameEvent(SKUEventType.AttackTower);
		if (activeGameEvent == null)
		{
			Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("PvpDlg.AttackTower.NoActiveEvent"));
		}
		else
		{
			Menus.Instance.weeklyPrizesDialog.Open(SKUEventType.AttackTower);
		}
	}

	private void AttackHistoryClicked()
	{
		// History needs no active event, unlike the top-players and weekly buttons.
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK2);
		Menus.Instance.battleHistoryDialog.Open(BattleHistoryType.AttackTower);
	}

	private void BattleMainClicked()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);
		GameEvent activeGameEvent = PlayerProfile.Instance.gameEventManager.GetActiveGameEvent(SKUEventType.HeroBattle);
		if (activeGameEvent == null)
		{
			Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("PvpDlg.HeroBattles.NoActiveEvent"));
		}
		else
		{
			GuildController.Instance.OpenMenu(GuildOpenForMenu.HeroBattles);
		}
	}

	private void BattleTopClicked()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK2);
		GameEvent activeGameEvent = PlayerProfile.Instance.gameEventManager.GetActiveGameEvent(SKUEventType.HeroBattle);
		if (activeGameEvent == null)
		{
			Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("PvpDlg.HeroBattles.NoActiveEvent"));
		}
		else
		{
			Menus.Instance.topAttackersDialog.Open(SKUEventType.HeroBattle);
		}
	}

	private void BattleWeeklyClicked()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK2);
		GameEvent activeGameEvent = PlayerProfile.Instance.gameEventManager.GetActiveGameEvent(SKUEventType.HeroBattle);
		if (activeGameEvent == null)
		{
			Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("PvpDlg.HeroBattles.NoActiveEvent"));
		}
		else
		{
			Menus.Instance.weeklyPrizesDialog.Open(SKUEventType.HeroBattle);
		}
	}

	private void BattleHistoryClicked()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK2);
		Menus.Instance.battleHistoryDialog.Open(BattleHistoryType.HeroBattles);
	}

	private void UpdateHeroBattlesLockedState()
	{
		// Starts unlocked and appends one bullet line per unmet condition, so either failed check
		// locks the feature. Example: below the required level and not in a guild gives the
		// ToUnlock heading followed by two "\n- " lines; meeting both conditions leaves only the
		// heading and heroBattlesLocked false.
		heroBattlesLocked = false;
		string text = Localization.Instance.GetText("PvpDlg.HeroBattles.ToUnlock");
		FeatureUnlock featureUnlock = PlayerProfile.Instance.GetFeatureUnlock(FeatureUnlockType.HeroBattles);
		if (!featureUnlock.unlocked)
		{
			heroBattlesLocked = true;
			// The required level comes from the formulas for FeatureUnlockType.HeroBattles and
			// fills the KeeperLevel placeholder.
			text += "\n- " + Localization.Instance.GetFormatedText("PvpDlg.HeroBattles.ToUnlockKeeperLevel", "KeeperLevel", DataAsset.Instance.def.formulas.GetFeatureUnlockLordLevel(FeatureUnlockType.HeroBattles).ToString());
		}
		if (!PlayerProfile.Instance.guildData.IsInGuild())
		{
			heroBattlesLocked = true;
			text += "\n- " + Localization.Instance.GetText("PvpDlg.HeroBattles.ToUnlockJoinAGuild");
		}
		lockedDescTxt.text = text;
		SetDisabledView(heroBattlesLocked);
		// The popup message is set only when locked; when unlocked the displayer keeps whatever
		// message it already had.
		if (heroBattlesLocked)
		{
			msgPopupDisplayer.messageStr = Localization.Instance.GetText("PvpDlg.HeroBattles.LockedPopup");
		}
	}

	/// <summary>
	/// A true value shows the locked panel and disables the top, weekly and history buttons; the
	/// main battle button's interactable state is not touched.
	/// </summary>
	private void SetDisabledView(bool value)
	{
		battleUnlockedObj.SetActive(!value);
		battleLockedObj.SetActive(value);
		battleTopBtn.interactable = !value;
		battleWeeklyBtn.interactable = !value;
		battleHistoryBtn.interactable = !value;
	}

	private void UpdateDoubleRewardsEventState()
	{
		// Both panels are hidden first, so neither shows when no event qualifies. An event
		// qualifies once server time plus the preview hours reaches its start: with 24 preview
		// hours, an event starting in 10 hours shows in the off panel, and one starting in 30
		// hours stays hidden. An active event uses the on panel, whose flame shows only when hero
		// battles are unlocked.
		doubleRewardsEventOnObj.SetActive(false);
		doubleRewardsEventOffObj.SetActive(false);
		doubleRewaredSKUEvent = null;
		SKUHeroBattleRewardEvent skuHeroBattleRewardEvent = (SKUHeroBattleRewardEvent)SKUSettings.Instance.GetNextActiveEvent(SKUEventType.HeroBattlesRewardEvent);
		if (skuHeroBattleRewardEvent != null && TimeUtils.ServerTimeUTC + TimeSpan.FromHours(SKUSettings.Instance.eventPanel.heroBattlesRewardEventPreviewHours) >= skuHeroBattleRewardEvent.startDate)
		{
			if (skuHeroBattleRewardEvent.IsActive())
			{
				doubleRewardsEventOnObj.SetActive(true);
				rewardMultiplierOnTxt.text = Localization.Instance.GetFormatedText("PvpDlg.HeroBattles.RewardsMultiplier", "Multiplier", skuHeroBattleRewardEvent.rewardMultiplier.ToString());
				doubleRewardsFlameOnObj.SetActive(!heroBattlesLocked);
			}
			else
			{
				doubleRewardsEventOffObj.SetActive(true);
				rewardMultiplierOffTxt.text = Localization.Instance.GetFormatedText("PvpDlg.HeroBattles.RewardsMultiplier", "Multiplier", skuHeroBattleRewardEvent.rewardMultiplier.ToString());
			}
			// Only a displayed event is stored, which gives the per-second timer something to
			// count down.
			doubleRewaredSKUEvent = skuHeroBattleRewardEvent;
		}
	}

	/// <summary>
	/// Runs about once a second while enabled. It also swaps the panels, so an upcoming event moves
	/// to the on panel as soon as IsActive turns true, without reopening the menu.
	/// </summary>
	private void UpdateDoubleRewardsTimer()
	{
		if (doubleRewaredSKUEvent == null)
		{
			return;
		}
		if (doubleRewaredSKUEvent.IsActive())
		{
			doubleRewardsEventOnObj.SetActive(true);
			doubleRewardsEventOffObj.SetActive(false);
			TimeSpan timeRemainning = TimeUtils.GetTimeRemainning(doubleRewaredSKUEvent.endDate);
			drEventEndsTxt.text = Localization.Instance.GetFormatedText("PvpDlg.HeroBattles.EndsIn", "Countdown", TimeUtils.TimeRemainingToTKFormat(timeRemainning));
		}
		else
		{
			doubleRewardsEventOnObj.SetActive(false);
			doubleRewardsEventOffObj.SetActive(true);
			TimeSpan timeRemainning2 = TimeUtils.GetTimeRemainning(doubleRewaredSKUEvent.startDate);
			// An event that is not active and whose start has already passed shows EventEnded
			// instead of a countdown; e.g. a start 5 minutes ago with IsActive false gives the
			// ended text.
			if (timeRemainning2.Ticks <= 0)
			{
				drEventStartsTxt.text = Localization.Instance.GetText("PvpDlg.HeroBattles.EventEnded");
			}
			else
			{
				drEventStartsTxt.text = Localization.Instance.GetFormatedText("PvpDlg.HeroBattles.StartsIn", "Countdown", TimeUtils.TimeRemainingToTKFormat(timeRemainning2));
			}
		}
	}

	private void OnEnable()
	{
		// The method is invoked by name, so renaming UpdateDoubleRewardsTimer breaks this call and
		// the CancelInvoke below; the first tick runs 0.03 s after enabling, then every second.
		InvokeRepeating("UpdateDoubleRewardsTimer", 0.03f, 1f);
	}

	private void OnDisable()
	{
		CancelInvoke("UpdateDoubleRewardsTimer");
	}
}
