/*
 * Drives the boss portal screen. Open shows the menu, puts up the processing overlay and creates
 * fresh portal data. Refresh then reloads that data asynchronously and, once it reports back,
 * works out the boss's remaining HP, hands it to SetBoss and fetches the active boss-portal event
 * through RefreshGameEvent. SetBoss writes the boss into SessionData, which UpdateButtons and the
 * reopen pane later read, and chooses between the reopen pane and the stat panes. Update redraws
 * the countdowns and button states every frame. Collecting a milestone sets a flag that ReturnShow
 * consumes after the rewards dialog closes.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Renromex.Framework.LiNK.SKU;
using Renromex.Framework.Utils;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BossPortalMenu : Menu
{
	public DataAsset dataAsset;
	public BossPortalData portalData;
	public TextMeshProUGUI lblTitle;
	public TextMeshProUGUI lblPlayerLeaderboard;
	public TextMeshProUGUI lblGuildLeaderboard;
	public TextMeshProUGUI lblEnterBtn;
	public TextMeshProUGUI lblEventEndCountdown;
	public TextMeshProUGUI lblAttacksRemainingCaption;
	public TextMeshProUGUI lblAttacksRemaining;
	public TextMeshProUGUI lblResetTimer;
	public TextMeshProUGUI lblCollect;
	public TextMeshProUGUI lblRefresh;
	public Button btnBattle;
	public Button btnRefreshAttacks;
	public Button btnCollect;
	public Button btnPlayerLeaderboard;
	public Button btnGuildLeaderboard;
	public Button btnInfo;
	public Toggle radStats;
	public Toggle radResists;
	public Toggle radSkills;
	public BossPortalIconPane iconPane;
	public BossPortalRewardsManager bossPortalRewardsManager;
	public BossPortalStatsPane statsPane;
	public BossPortalResistsPane resistsPane;
	public BossPortalSkillsPane skillsPane;
	public Transform pnlProcessing;
	public TextMeshProUGUI lblProcessing;
	public BossPortalReopenPane reopenPane;
	public Transform pnlBossStatsBG;
	public Transform pnlButtonBG;

	/// <summary>
	/// The active boss-portal event. It stays null until RefreshGameEvent finds one; while it is
	/// null, UpdateButtons disables battling and Update skips the event countdown.
	/// </summary>
	private GameEvent currentGameEvent;

	/// <summary>
	/// Set by btnCollect_Clicked and cleared in ReturnShow, so the claimed animation plays once
	/// after the rewards dialog returns.
	/// </summary>
	private bool playClaimedAnimation;
	/// <summary>
	/// When true, Update stops after the base update, skipping the countdowns and the button
	/// refresh.
	/// </summary>
	private bool exiting;

	/// <summary>
	/// SetBoss calls this last, so its blanket activation of all three panes is narrowed back to
	/// the one whose toggle is on.
	/// </summary>
	public void StatsModeChanged()
    {
		this.statsPane.gameObject.SetActive(this.radStats.isOn);
		this.resistsPane.gameObject.SetActive(this.radResists.isOn);
		this.skillsPane.gameObject.SetActive(this.radSkills.isOn);
	}
	/// <summary>
	/// The message defaults to empty, so calls that hide the overlay also clear its text.
	/// </summary>
	public void SetProcessing(bool processing, string message = "")
	{
		this.pnlProcessing.gameObject.SetActive(processing);
		this.lblProcessing.text = message;
	}

	/// <summary>
	/// Captions for collect and refresh have fallback text. Every boss pane starts hidden until
	/// SetBoss has data to show.
	/// </summary>
	private void Awake()
	{
		btnInfo.onClick.AddListener(InfoBtnClicked);
		btnRefreshAttacks.onClick.AddListener(RefreshAttacksClicked);

		this.lblTitle.text = Localization.Instance.GetText("BossPortalDlg.Title");
		this.lblPlayerLeaderboard.text = Localization.Instance.GetText("BossPortalDlg.PlayerLeaderboardBtn");
		this.lblGuildLeaderboard.text = Localization.Instance.GetText("BossPortalDlg.GuildLeaderboardBtn");
		this.lblEnterBtn.text = Localization.Instance.GetText("BossPortalDlg.BattleBtn");
		this.lblAttacksRemainingCaption.text = Localization.Instance.GetText("BossPortalDlg.AttacksRemaining");
		this.lblCollect.text = Localization.Instance.GetText("BossPortalDlg.CollectBtn", "Collect");
		this.lblRefresh.text = Localization.Instance.GetText("BossPortalDlg.RefreshBtn", "Refresh");

		this.reopenPane.gameObject.SetActive(false);
		this.statsPane.gameObject.SetActive(false);
		this.resistsPane.gameObject.SetActive(false);
		this.skillsPane.gameObject.SetActive(false);
		this.iconPane.gameObject.SetActive(false);
		this.pnlBossStatsBG.gameObject.SetActive(false);
		this.pnlButtonBG.gameObject.SetActive(false);
	}

	/// <summary>
	/// An hp of 0 or less means the boss is beaten, so the reopen pane replaces the stat and icon
	/// panes. The button background is shown in both cases.
	/// </summary>
	private void SetBoss(int bossStage,UnitCode bossCode, int hp)
	{
		SessionData.bossCode = bossCode;
		SessionData.bossHP = hp;
		SessionData.bossStage = this.portalData.bossStage;

		UnitAsset unitAsset = DataAsset.Instance.def.GetUnit(bossCode);

		// Refresh clamps hp at 0, so a beaten boss arrives here as exactly 0.
		bool showReopenPane = hp <= 0;

		this.reopenPane.gameObject.SetActive(showReopenPane);
		this.statsPane.gameObject.SetActive(!showReopenPane);
		this.resistsPane.gameObject.SetActive(!showReopenPane);
		this.skillsPane.gameObject.SetActive(!showReopenPane);
		this.iconPane.gameObject.SetActive(!showReopenPane);
		this.pnlBossStatsBG.gameObject.SetActive(!showReopenPane);
		this.pnlButtonBG.gameObject.SetActive(true);

		if (showReopenPane == true)
        {
			this.reopenPane.Display(this.portalData);
		}
		else
        {
			// Stats are built at the unit's minimum level, the same level Refresh uses for max HP,
			// so the displayed health matches the HP figure.
			UnitStatsBuilder unitStatsBuilder = new UnitStatsBuilder(bossCode, unitAsset.minLevel);

			this.statsPane.Display(unitStatsBuilder);
			this.resistsPane.Display(unitStatsBuilder);
			this.skillsPane.Display(unitStatsBuilder, unitAsset);
			this.iconPane.Display(bossCode, hp);
		}

		this.StatsModeChanged();
	}

	/// <summary>
	/// An invalid reload result clears the overlay and closes the menu instead of showing stale
	/// data.
	/// </summary>
	public void Refresh()
	{
		this.portalData.Refresh(delegate (bool valid)
		{
			if(valid == false)
            {
				this.SetProcessing(false);
				this.BackClicked();
				return;
            }

			UnitCode bossCode = DataAsset.Instance.def.GetBossCode(this.portalData.bossStage);
			UnitAsset boss = DataAsset.Instance.def.GetUnit(bossCode);

			int maxHp = boss.GetMaxHP(boss.minLevel);
			// Example: 50,000 max HP and 12,000 damage leaves 38,000. 62,000 damage gives -12,000,
			// which is clamped to 0 below.
			int hp = boss.GetMaxHP(boss.minLevel) - portalData.damageDone;

			if(hp < 0)
            {
				hp = 0;
            }

			this.SetBoss(portalData.bossStage, bossCode, hp);

			// The event is fetched after SetBoss so the rewards list is built against the stage
			// just loaded. The overlay is dropped last.
			this.RefreshGameEvent();
			this.SetProcessing(false);
		});
	}
	/// <summary>
	/// A new BossPortalData is created on each open, so nothing from an earlier visit is reused.
	/// UpdateButtons runs before Refresh so the buttons show a safe state while the request is
	/// pending.
	/// </summary>
	public void Open()
	{
		this.Show();

		SoundManager.PlaySFX(AudioEffectType.UI_OPENCATACOMBS);

		this.SetProcessing(true, Localization.Instance.GetText("BossPortalDlg.Processing"));

		this.portalData = new BossPortalData();
		this.UpdateButtons();
		this.Refresh();
	}

	/// <summary>
	/// Hands off to the party menu in boss-portal mode.
	/// </summary>
	public void btnBattle_Clicked()
	{
			Menus.Instance.partyMenu.Open(GameMode.BossPortal, -1, Difficulty.None);
	}

	/// <summary>
	/// claimedMilestoneCount is used as the index of the next bracket to pay. With 2 claimed,
	/// bracket 2 is opened in the rewards dialog, then the count becomes 3 and the profile is
	/// saved.
	/// </summary>
	public void btnCollect_Clicked()
	{
		SKUEventRewardBracket milestoneReward = this.currentGameEvent.GetMilestonesRewardBrackets()[(int)currentGameEvent.claimedMilestoneCount];
		LootSet lootSet = milestoneReward.GetLootSet();

		this.playClaimedAnimation = true;
		Menus.Instance.rewardItemsDialog.Open(lootSet, Localization.Instance.GetText("BossPortalDlg.RewardsTitle"));

		this.currentGameEvent.claimedMilestoneCount++;
		Secure.PlayerProfile.Instance.Save(true);
	}

	public void GuildLeaderboardClicked()
	{
		Menus.Instance.topAttackersDialog.Open(SKUEventType.BossPortalGuilds);
	}
	public void PlayerLeaderboardClicked()
	{
		Menus.Instance.topAttackersDialog.Open(SKUEventType.BossPortalPlayers);
	}
	/// <summary>
	/// With no active event, the menu closes and an OK dialog explains why. Otherwise the rewards
	/// list is rebuilt for the current stage, with its object switched off and back on around
	/// DisplayRewards.
	/// </summary>
	public void RefreshGameEvent()
	{
		this.currentGameEvent = Secure.PlayerProfile.Instance.gameEventManager.GetActiveGameEvent(SKUEventType.BossPortal);

		if(this.currentGameEvent == null)
        {
			this.Hide();
			Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("MainMenu.NoActiveEvent"));
			return;
        }

		this.bossPortalRewardsManager.gameObject.SetActive(false);
		this.bossPortalRewardsManager.DisplayRewards(this.currentGameEvent, this.portalData.bossStage);
		this.bossPortalRewardsManager.gameObject.SetActive(true);
	}
	/// <summary>
	/// Once the event's end time has passed (negative ticks), RefreshGameEvent runs again, which
	/// closes the menu if no event is still active.
	/// </summary>
	protected override void Update()
	{
		base.Update();

		if(this.exiting)
        {
			return;
        }

		if(this.currentGameEvent != null)
        {
			TimeSpan endDateTimeRemainning = TimeUtils.GetTimeRemainning(this.currentGameEvent.skuEvent.endDate);
			if (endDateTimeRemainning.Ticks < 0)
			{
				this.RefreshGameEvent();
			}

			this.lblEventEndCountdown.text = Localization.Instance.GetFormatedText("BossPortalDlg.EndsIn", "Time", TimeUtils.TimeRemainingToTKFormat(endDateTimeRemainning));
		}

		//Attack time left stuff
		if (Secure.PlayerProfile.Instance.bossPortal.HasMaxAttacks())
		{
			this.lblResetTimer.text = Localization.Instance.GetText("AttackTowerDlg.MoreAttacksMax");
		}
		else
		{
			TimeSpan nextAttackTime = Secure.PlayerProfile.Instance.bossPortal.GetTimeUntilNextAttack();

			this.lblResetTimer.text = Localization.Instance.GetFormatedText("BossPortalDlg.MoreAttacksIn", "Countdown", TimeUtils.TimeRemainingToTKFormat(nextAttackTime));
		}
		// Shows attacks left against the configured maximum, for example 3/5.
		this.lblAttacksRemaining.text = Secure.PlayerProfile.Instance.bossPortal.attacksLeft + "/" + SKUSettings.Instance.bossPortalConfig.MaxAttacks;

		// Runs every frame so the battle, collect and refresh buttons follow attack count, boss HP
		// and claims as they change.
		this.UpdateButtons();
	}

	private void InfoBtnClicked()
	{
		Menus.Instance.bossPortalInfoDialog.Open();
	}
	//Upon returning from the rewards dialog play the claimed animation of the rewards
	public override void ReturnShow(Menu menuReturnedFrom)
	{
		// The reward panes are rebuilt first so their claimed flags include the claim just made.
		this.RefreshGameEvent();

		if (this.playClaimedAnimation == true)
		{
			// The animation plays on the first pane that reports claimed, then the loop stops. The
			// flag is cleared either way.
			for (int i = 0; i < this.bossPortalRewardsManager.GetBossPortalRewardPanes().Count; i++)
			{
				BossPortalRewardPane rewardPane = this.bossPortalRewardsManager.GetBossPortalRewardPanes()[i];

				if (rewardPane.IsAlreadyClaimed() == true)
				{
					rewardPane.Claimed();
					break;
				}
			}

			this.playClaimedAnimation = false;
		}
	}

	/// <summary>
	/// The reopen pane calls AnimateReopen after a successful stage increase, which fires this
	/// animator's Play trigger.
	/// </summary>
	public Animator reopenAnim;
	public void AnimateReopen()
    {
		this.reopenAnim.SetTrigger("Play");
	}

	public override void BackClicked()
	{
		this.Hide();
	}

	/// <summary>
	/// Both success handlers are registered on the shared confirm dialog before it is shown. One
	/// covers paying metal and one covers watching a video that cuts the wait by the configured
	/// minutes.
	/// </summary>
	private void RefreshAttacksClicked()
	{
		//Skip video into confirm stuff
		int refreshAttacksCost = Secure.PlayerProfile.Instance.bossPortal.GetRefreshAttacksCost();

		string description = Localization.Instance.GetText("HeroBattlesDlg.BuyMoreBattles");
		Menus.Instance.buyConfirmDialog.AddPurchaseSuccessEvent(this.PurchaseSuccess);
		Menus.Instance.buyConfirmDialog.AddVideoSuccessEvent(this.VideoRefreshPurchaseSuccess);
		Menus.Instance.buyConfirmDialog.ShowPurchase(description, refreshAttacksCost, CurrencyType.Metal, true, AnalyticsManager.VideoRewardType.PvPGetMoreAttacks, (int)SKUSettingsManager.getSingleton().AdsSettings.reduceMinsPerVideo, ShopTab.None);
	}

	/// <summary>
	/// Logs the cost to analytics, then refills attacks and saves.
	/// </summary>
	private void PurchaseSuccess()
    {
		Singleton<AnalyticsManager>.singleton.BuyBossAttacks(Secure.PlayerProfile.Instance.bossPortal.GetRefreshAttacksCost());

		Secure.PlayerProfile.Instance.bossPortal.AddMaxAttacks();
		Secure.PlayerProfile.Instance.Save(false);
	}
	/// <summary>
	/// The configured minutes are passed negated to shorten the wait for the next attack, then the
	/// profile is saved.
	/// </summary>
	private void VideoRefreshPurchaseSuccess()
	{
		Secure.PlayerProfile.Instance.bossPortal.SetNextAttackTimeVideoReduction(-(int)SKUSettingsManager.getSingleton().AdsSettings.reduceMinsPerVideo);
		Secure.PlayerProfile.Instance.Save(false);
	}

	/// <summary>
	/// With no event, only a disabled battle button is visible.
	/// </summary>
	private void UpdateButtons()
    {
		if (this.currentGameEvent == null)
		{
			btnBattle.interactable = false;
			btnBattle.gameObject.SetActive(true);
			btnCollect.gameObject.SetActive(false);
			btnRefreshAttacks.gameObject.SetActive(false);
			return;
		}

		// Collect mode holds while the claimed count is at most the reached milestone index. For
		// example, 1 claimed with index 2 reached leaves brackets 1 and 2 to collect, one per
		// click, until the count reaches 3.
		bool isCollect = (int)this.currentGameEvent.claimedMilestoneCount <= this.currentGameEvent.GetMilestoneRewardIndex();

		//Disable battle button if collecting rewards or if have no attacks and display a refresh button instead
		if(isCollect)
        {
			btnBattle.gameObject.SetActive(false);
			btnCollect.gameObject.SetActive(true);
			btnRefreshAttacks.gameObject.SetActive(false);
		}
        else
		{
			// Battle needs a living boss (SessionData.bossHP set by SetBoss) and at least one
			// attack left. With no attacks left, the refresh button takes its place.
			btnBattle.interactable = SessionData.bossHP > 0;

			btnRefreshAttacks.gameObject.SetActive((int)Secure.PlayerProfile.Instance.bossPortal.attacksLeft <= 0);				
			btnBattle.gameObject.SetActive((int)Secure.PlayerProfile.Instance.bossPortal.attacksLeft > 0);
			btnCollect.gameObject.SetActive(false);
		}
    }
}
