/*
 * Runs the menu for team-versus-team hero battles. Awake localizes the labels, wires the buttons
 * and gives each party panel its own game mode, and Open must run before anything else because it
 * loads the tier data that every later step reads. Open and ReturnShow stop any hero from sitting
 * in two parties at once, refresh the panels and recompute the expected rewards, while a repeating
 * call once a second keeps the ticket count and refill timer current while the menu is enabled.
 * Both battle buttons go through CanStartBattle. The computer-opponent path then confirms the
 * cached rewards in a dialog, pays gold and a ticket, and loads the battle scene.
 */
using Renromex.Framework.LiNK;
using Renromex.Framework.LiNK.SKU;
using Renromex.Framework.Utils;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HeroBattleMenu : Menu
{
	public Button backBtn;

	public Button wizardsChosenBtn;

	public TextMeshProUGUI wizardsChosenBtnCostTxt;

	public TextMeshProUGUI tierTxt;

	public Button guildShopBtn;

	public Button battleBtn;

	public Button refreshBtn;

	public TextMeshProUGUI battleBtnCostTxt;

	public TextMeshProUGUI battlesLeftTxt;

	public TextMeshProUGUI battlesLeftTimer;

	public TextMeshProUGUI guildMarksTxt;

	public TextMeshProUGUI valorTxt;

	public TextMeshProUGUI prestigeTxt;

	public TextMeshProUGUI keeperXPTxt;

	public TextMeshProUGUI partyDescTxt;

	public HeroBattlePartyPanel[] partyPanels;

	public TextMeshProUGUI battleKeyQtyTxt;

	public BattleChestPane commonBattleChestPane;

	public BattleChestPane rareBattleChestPane;

	public BattleChestPane epicBattleChestPane;

	public TextMeshProUGUI lblTitle;

	public TextMeshProUGUI lblBattlesLeft;

	public TextMeshProUGUI lblEstimatedRewards;

	public TextMeshProUGUI lblChanceOfBattleChest;

	public TextMeshProUGUI lblRefreshBattlesBtn;

	public TextMeshProUGUI lblToBattleBtn;

	public TextMeshProUGUI lblGuildShopBtn;

	public TextMeshProUGUI lblBattleChests;

	public TextMeshProUGUI lblKeysAvailable;

	public TextMeshProUGUI lblWizardsChosenBtn;

	/// <summary>
	/// The four wiz fields hold the rewards for the computer-opponent battle. UpdateRewardsVis
	/// fills them and WizardsChosenCLicked reads them, so they stay zero until Open has run.
	/// </summary>
	private int wizValorGained;

	private int wizPrestige;

	private int wizGuildMarks;

	private int wizKeeperXP;

	/// <summary>
	/// Set in Open from the player's lordLevel and read by UpdateVis and CanStartBattle, so it is
	/// null until Open has been called.
	/// </summary>
	private BattleTierData tierData;

	private void Awake()
	{
		Localization localization = Localization.Instance;
		this.lblTitle.text = localization.GetText("HeroBattlesDlg.Title", null);
		this.lblBattlesLeft.text = localization.GetText("HeroBattlesDlg.BattlesLeft", null);
		this.lblEstimatedRewards.text = localization.GetText("HeroBattlesDlg.EstimatedRewards", null);
		this.lblChanceOfBattleChest.text = localization.GetText("HeroBattlesDlg.ChanceOfBattleChest", null);
		this.lblRefreshBattlesBtn.text = localization.GetText("HeroBattlesDlg.RefreshBattlesBtn", null);
		this.lblToBattleBtn.text = localization.GetText("HeroBattlesDlg.ToBattleBtn", null);
		this.lblGuildShopBtn.text = localization.GetText("HeroBattlesDlg.GuildShopBtn", null);
		this.lblBattleChests.text = localization.GetText("HeroBattlesDlg.BattleChests", null);
		this.lblKeysAvailable.text = localization.GetText("HeroBattlesDlg.KeysAvailable", null);
		// This label takes its text from the FindMatchMenu key group, not from HeroBattlesDlg.
		this.lblWizardsChosenBtn.text = Localization.Instance.GetText("FindMatchMenu.WizardsChosenBtn", null);
		this.backBtn.onClick.AddListener(new UnityAction(this.BackClicked));
		this.guildShopBtn.onClick.AddListener(new UnityAction(this.GuildShopClicked));
		this.battleBtn.onClick.AddListener(new UnityAction(this.BattleClicked));
		this.refreshBtn.onClick.AddListener(new UnityAction(this.RefreshClicked));
		this.wizardsChosenBtn.onClick.AddListener(new UnityAction(this.WizardsChosenCLicked));
		// gameMode++ adds one to the enum's underlying value, so the panel at index i gets
		// HeroBattleParty1 plus i, and array order decides which party each panel edits.
		GameMode gameMode = GameMode.HeroBattleParty1;
		for (int i = 0; i < this.partyPanels.Length; i++)
		{
			// The panel is declared inside the loop, so each listener captures its own panel
			// rather than a shared loop variable that would end on the last element.
			HeroBattlePartyPanel partyPanel = this.partyPanels[i];
			partyPanel.gameMode = gameMode;
			partyPanel.button.onClick.AddListener(delegate
			{
				this.PartyPanelClicked(partyPanel);
			});
			gameMode++;
		}
	}

	private void OnEnable()
	{
		// Fires immediately and then every second. OnDisable cancels it by the same method-name
		// string, so renaming UpdateTicketTimer means changing both strings.
		base.InvokeRepeating("UpdateTicketTimer", 0f, 1f);
	}

	private void OnDisable()
	{
		base.CancelInvoke("UpdateTicketTimer");
	}

	public override void BackClicked()
	{
		base.Hide();
	}

	public void Open()
	{
		base.Show();
		this.tierData = DataAsset.Instance.def.formulas.GetBattleTierData((int)Secure.PlayerProfile.Instance.lordLevel);
		// A tier above the stored highest tier seen opens the tier-up dialog on top of this menu.
		// Nothing here updates battleTierSeen.
		if (Secure.PlayerProfile.Instance.heroBattleData.battleTierSeen < this.tierData.tierNumber)
		{
			Menus.Instance.pvpTierUpDialog.Open();
		}
		for (int i = 0; i < this.partyPanels.Length; i++)
		{
			HeroBattlePartyPanel heroBattlePartyPanel = this.partyPanels[i];
			Party partyForMode = Secure.PlayerProfile.Instance.GetPartyForMode(heroBattlePartyPanel.gameMode);
			// Every party is validated before the panels display it.
			partyForMode.ValidateParty();
		}
		// At a single-team tier the second and third parties are emptied and the profile is saved,
		// every time Open runs at such a tier.
		if (this.tierData.numOfBattleTeams == 1)
		{
			Secure.PlayerProfile.Instance.GetPartyForMode(GameMode.HeroBattleParty2).ClearParty();
			Secure.PlayerProfile.Instance.GetPartyForMode(GameMode.HeroBattleParty3).ClearParty();
			Secure.PlayerProfile.Instance.Save(false);
		}
		this.UpdateVis();
		// Treating HeroBattleParty1 as just confirmed means that its heroes win over duplicates
		// found in the other parties.
		this.ValidateBattleParties(GameMode.HeroBattleParty1);
		this.UpdateBattleChestVis();
		this.UpdateRewardsVis();
	}

	public override void ReturnShow(Menu menuReturnedFrom)
	{
		// Only a return from the party editor re-runs validation, and the mode that was just
		// edited takes precedence; returning from any other menu leaves panels and rewards as they
		// were.
		if (menuReturnedFrom is PartyMenu)
		{
			this.ValidateBattleParties(((PartyMenu)menuReturnedFrom).gameMode);
			this.UpdateRewardsVis();
		}
	}

	private void UpdateVis()
	{
		this.tierTxt.text = Localization.Instance.GetFormatedText("HeroBattlesDlg.Tier", "Number", this.tierData.tierNumber.ToString());
		if (this.tierData.numOfBattleTeams == 1)
		{
			this.partyDescTxt.text = Localization.Instance.GetText("HeroBattlesDlg.CreateAPartyOfHeroes", null);
		}
		else
		{
			this.partyDescTxt.text = Localization.Instance.GetFormatedText("HeroBattlesDlg.CreateParty", "PartyCount", this.tierData.numOfBattleTeams.ToString());
		}
		for (int i = 0; i < this.partyPanels.Length; i++)
		{
			// The first numOfBattleTeams panels are unlocked. For example, a value of 1 unlocks
			// only the first panel, and 3 unlocks all three.
			this.partyPanels[i].SetUnlocked(i < this.tierData.numOfBattleTeams);
		}
		this.UpdateTicketTimer();
		// Both buttons show the same gold cost because both pass the same gold check in
		// CanStartBattle.
		this.battleBtnCostTxt.text = this.tierData.goldCost.ToString();
		this.wizardsChosenBtnCostTxt.text = this.tierData.goldCost.ToString();
	}

	private void UpdateTicketTimer()
	{
		// Shows tickets held over the configured maximum, in the form current/max.
		this.battlesLeftTxt.text = string.Concat(new object[]
		{
			Secure.PlayerProfile.Instance.heroBattleData.battleTickets,
			"/",
			SKUSettings.Instance.pvpConfig.MaxBattles
		});
		if (Secure.PlayerProfile.Instance.heroBattleData.HasMaxBattleTickets())
		{
			this.battlesLeftTimer.text = Localization.Instance.GetText("HeroBattlesDlg.MaxBattles", null);
		}
		else
		{
			// Below the maximum, the timer shows a countdown to the next ticket instead of the
			// max-battles text.
			TimeSpan timeUntilNextTicket = Secure.PlayerProfile.Instance.heroBattleData.GetTimeUntilNextTicket();
			this.battlesLeftTimer.text = TimeUtils.TimeRemainingToTKFormat(timeUntilNextTicket);
		}
	}

	/// <summary>
	/// For every other panel, any hero id that also appears in the confirmed party is set to 0 in
	/// that panel's party, then every panel is redrawn. For example, confirmed [4,7] and other
	/// [7,9] leaves the other party as [0,9].
	/// </summary>
	private void ValidateBattleParties(GameMode modeJustConfirmed)
	{
		Party partyForMode = Secure.PlayerProfile.Instance.GetPartyForMode(modeJustConfirmed);
		for (int i = 0; i < this.partyPanels.Length; i++)
		{
			HeroBattlePartyPanel heroBattlePartyPanel = this.partyPanels[i];
			if (heroBattlePartyPanel.gameMode != modeJustConfirmed)
			{
				Party otherParty = Secure.PlayerProfile.Instance.GetPartyForMode(heroBattlePartyPanel.gameMode);
				for (int j = 0; j < otherParty.dudes.Count; j++)
				{
					int dude = otherParty.dudes[j];
					foreach (int confirmedDude in partyForMode.dudes)
					{
						if (dude == confirmedDude)
						{
							otherParty.dudes[j] = 0;
							// The profile is saved after each slot that gets cleared, and the
							// break moves on to the next slot.
							Secure.PlayerProfile.Instance.Save(false);
							break;
						}
					}
				}
				heroBattlePartyPanel.SetParty(otherParty);
			}
			else
			{
				heroBattlePartyPanel.SetParty(partyForMode);
			}
		}
	}

	private void PartyPanelClicked(HeroBattlePartyPanel panel)
	{
		// Clicks on locked panels do nothing.
		if (panel.IsUnlocked())
		{
			Menus.Instance.partyMenu.Open(panel.gameMode, -1, Difficulty.None);
		}
	}

	private void GuildShopClicked()
	{
		Menus.Instance.guildShopMenu.Open(false);
	}

	/// <summary>
	/// The checks run in order: guild marks at or above the cap, then gold, then tickets, then full
	/// parties. The first one that fails shows its own dialog and returns false, so the player sees
	/// only one problem per click.
	/// </summary>
	private bool CanStartBattle()
	{
		if (Secure.PlayerProfile.Instance.heroBattleData.guildMarks >= NKDontDestroySingleton<SKUSettingsManager>.getSingleton().GameConfig.guildHungersCap)
		{
			// OpenGuildShop removes this subscription itself when OK is clicked.
			Menus.Instance.confirmDialog.OkClickedEvent += this.OpenGuildShop;
			Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("HeroBattlesDlg.SpendGuildMarks", null), Localization.Instance.GetText("HeroBattlesDlg.SpendGuildMarksConfirmBtn", null));
			return false;
		}
		if (Secure.PlayerProfile.Instance.gold < this.tierData.goldCost)
		{
			GameController.RedirectToShop(CurrencyType.Gold);
			return false;
		}
		if (Secure.PlayerProfile.Instance.heroBattleData.battleTickets <= 0)
		{
			int refreshBattlesCost = Secure.PlayerProfile.Instance.heroBattleData.GetRefreshBattlesCost();
			string message = Localization.Instance.GetText("HeroBattlesDlg.NoBattlesLeft", null);
			// Both success handlers are registered before the dialog is shown. A purchase refills
			// the tickets to the maximum, while a video only shortens the refill timer.
			Menus.Instance.buyConfirmDialog.AddPurchaseSuccessEvent(new Action(this.PurchaseSuccess));
			Menus.Instance.buyConfirmDialog.AddVideoSuccessEvent(new Action(this.VideoRefreshPurchaseSuccess));
			Menus.Instance.buyConfirmDialog.ShowPurchase(message, refreshBattlesCost, CurrencyType.Metal, true, AnalyticsManager.VideoRewardType.PvPGetMoreAttacks, 15, ShopTab.None);
			return false;
		}
		// Only unlocked panels have to be full.
		if (!this.HasAllFullParties())
		{
			string message = string.Empty;
			if (this.tierData.numOfBattleTeams == 1)
			{
				message = Localization.Instance.GetText("HeroBattlesDlg.FullPartyRequired", null);
			}
			else
			{
				// The tier's team count is filled into the message as PartySize.
				message = Localization.Instance.GetFormatedText("HeroBattlesDlg.PartySizeRequired", "PartySize", this.tierData.numOfBattleTeams.ToString());
			}
			Menus.Instance.confirmDialog.ShowOk(message, null);
			return false;
		}
		return true;
	}

	private void BattleClicked()
	{
		if (this.CanStartBattle())
		{
			// Gold and the ticket are not spent here; opening the matchmaking menu is the only
			// effect.
			Menus.Instance.findMatchMenu.Open();
		}
	}

	private void OpenGuildShop()
	{
		Menus.Instance.confirmDialog.OkClickedEvent -= this.OpenGuildShop;
		Menus.Instance.guildShopMenu.Open(false);
	}

	/// <summary>
	/// At the maximum ticket count only an information dialog appears. Otherwise the buy dialog
	/// opens, with a message that depends on whether the player has zero tickets or some left.
	/// </summary>
	private void RefreshClicked()
	{
		if (Secure.PlayerProfile.Instance.heroBattleData.HasMaxBattleTickets())
		{
			Menus.Instance.confirmDialog.ShowOk(Localization.Instance.GetText("HeroBattlesDlg.BuyForMaxBattles", null), null);
		}
		else
		{
			int refreshBattlesCost = Secure.PlayerProfile.Instance.heroBattleData.GetRefreshBattlesCost();
			string message = string.Empty;
			if (Secure.PlayerProfile.Instance.heroBattleData.battleTickets <= 0)
			{
				message = Localization.Instance.GetText("HeroBattlesDlg.BuyMoreBattles", null);
			}
			else
			{
				message = Localization.Instance.GetText("HeroBattlesDlg.BuyMoreBattlesWithExisting", null);
			}
			Menus.Instance.buyConfirmDialog.AddPurchaseSuccessEvent(new Action(this.PurchaseSuccess));
			Menus.Instance.buyConfirmDialog.AddVideoSuccessEvent(new Action(this.VideoRefreshPurchaseSuccess));
			Menus.Instance.buyConfirmDialog.ShowPurchase(message, refreshBattlesCost, CurrencyType.Metal, true, AnalyticsManager.VideoRewardType.PvPGetMoreAttacks, (int)NKDontDestroySingleton<SKUSettingsManager>.getSingleton().AdsSettings.reduceMinsPerVideo, ShopTab.None);
		}
	}

	/// <summary>
	/// Locked panels are skipped, so a single-team tier needs only the first party to be full.
	/// </summary>
	private bool HasAllFullParties()
	{
		for (int i = 0; i < this.partyPanels.Length; i++)
		{
			HeroBattlePartyPanel heroBattlePartyPanel = this.partyPanels[i];
			if (heroBattlePartyPanel.IsUnlocked() && !heroBattlePartyPanel.HasFullParty())
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Each chest pane is initialized once with the data for its rarity and redrawn on every call,
	/// and the key count is refreshed each time.
	/// </summary>
	public void UpdateBattleChestVis()
	{
		this.battleKeyQtyTxt.text = Secure.PlayerProfile.Instance.heroBattleData.battleKeys.ToString();
		if (!this.commonBattleChestPane.IsInit())
		{
			this.commonBattleChestPane.Init(DataAsset.Instance.def.formulas.GetBattleChestData(BattleChestRarity.Common));
		}
		if (!this.rareBattleChestPane.IsInit())
		{
			this.rareBattleChestPane.Init(DataAsset.Instance.def.formulas.GetBattleChestData(BattleChestRarity.Rare));
		}
		if (!this.epicBattleChestPane.IsInit())
		{
			this.epicBattleChestPane.Init(DataAsset.Instance.def.formulas.GetBattleChestData(BattleChestRarity.Epic));
		}
		this.commonBattleChestPane.UpdateVis();
		this.rareBattleChestPane.UpdateVis();
		this.epicBattleChestPane.UpdateVis();
	}

	private void PurchaseSuccess()
	{
		// Refills the tickets and then saves the profile, so the refill persists.
		Secure.PlayerProfile.Instance.heroBattleData.AddMaxBattleTickets();
		Secure.PlayerProfile.Instance.Save(false);
	}

	private void VideoRefreshPurchaseSuccess()
	{
		// The minutes are passed as a negative value so that the next ticket time moves earlier by
		// reduceMinsPerVideo.
		Secure.PlayerProfile.Instance.heroBattleData.SetNextTicketTimeVideoReduction(-(int)NKDontDestroySingleton<SKUSettingsManager>.getSingleton().AdsSettings.reduceMinsPerVideo);
		Secure.PlayerProfile.Instance.Save(false);
	}

	/// <summary>
	/// Every call reads HeroBattleParty1's formation and team, and each unit's level is overwritten
	/// with the player's lordLevel.
	/// </summary>
	private StageDef CreateStage(GameMode gameMode)
	{
		StageDef stageDef = new StageDef();
		stageDef.Init();
		Party partyForMode = Secure.PlayerProfile.Instance.GetPartyForMode(GameMode.HeroBattleParty1);
		stageDef.formation = partyForMode.formation;
		stageDef.units.AddRange(SessionData.Instance.CreatePlayerTeam(partyForMode));
		foreach (TeamMemberDef teamMemberDef in stageDef.units)
		{
			teamMemberDef.level = (int)Secure.PlayerProfile.Instance.lordLevel;
		}
		return stageDef;
	}

	private List<StageDef> CreateTeamStages()
	{
		List<StageDef> stages = new List<StageDef>();
		stages.Add(this.CreateStage(GameMode.HeroBattleParty1));
		// Reads the tier data again instead of using tierData. More than one team gives three
		// stages; otherwise there is one.
		BattleTierData battleTierData = DataAsset.Instance.def.formulas.GetBattleTierData((int)Secure.PlayerProfile.Instance.lordLevel);
		if (battleTierData.numOfBattleTeams > 1)
		{
			stages.Add(this.CreateStage(GameMode.HeroBattleParty2));
			stages.Add(this.CreateStage(GameMode.HeroBattleParty3));
		}
		return stages;
	}

	/// <summary>
	/// Each stage counts as lordLevel times 4, and exactly three stages double that. For example,
	/// lordLevel 10 gives 40 for one stage and 80 for three.
	/// </summary>
	private int CalcBestTeamLevels(List<StageDef> stages)
	{
		int stageLevel = (int)Secure.PlayerProfile.Instance.lordLevel * 4;
		int teamLevels = stageLevel;
		if (stages.Count == 3)
		{
			teamLevels += stageLevel;
		}
		return teamLevels;
	}

	private void UpdateRewardsVis()
	{
		List<StageDef> stages = this.CreateTeamStages();
		int playerTeamLevel = this.CalcBestTeamLevels(stages);
		PvpDef pvp = DataAsset.Instance.def.formulas.pvp;
		CombatEnemyRewards combatEnemyRewards = new CombatEnemyRewards(stages, 1f, 1f);
		bool eventActive = false;
		// The event multiplier applies only when an event exists and IsActive returns true;
		// otherwise the factor is 1.
		SKUHeroBattleRewardEvent rewardEvent = (SKUHeroBattleRewardEvent)SKUSettings.Instance.GetNextActiveEvent(SKUEventType.HeroBattlesRewardEvent);
		if (rewardEvent != null && rewardEvent.IsActive())
		{
			eventActive = true;
		}
		// Displayed rewards are rounded to the nearest integer. For example, valor 25 with an
		// event multiplier of 1.5 gives 37.5, which rounds to 38. Keeper XP gets no event
		// multiplier.
		int valor = Mathf.RoundToInt((float)pvp.CalcValor(playerTeamLevel, true) * ((!eventActive) ? 1f : rewardEvent.rewardMultiplier));
		int prestige = Mathf.RoundToInt((float)pvp.CalcPrestige(playerTeamLevel, true) * ((!eventActive) ? 1f : rewardEvent.rewardMultiplier));
		int guildMarks = Mathf.RoundToInt((float)pvp.CalcGuildMarks(playerTeamLevel, true) * ((!eventActive) ? 1f : rewardEvent.rewardMultiplier));
		int playerLevel = (int)Secure.PlayerProfile.Instance.lordLevel;
		int keeperXP = Mathf.RoundToInt((float)pvp.CalcMultiplayerKeeperXP(playerLevel, playerLevel, true));
		float wizardsChosenMultiplier = (float)SKUSettings.Instance.pvpConfig.WizardsChosenRewardsMultiplier;
		// These rewards use WizardsChosenRewardsMultiplier and round up, ignoring the event. For
		// example, 21 × 1.5 = 31.5 becomes 32. They are not shown on the labels; they are cached
		// for the confirm dialog.
		this.wizValorGained = Mathf.CeilToInt((float)pvp.CalcValor(playerTeamLevel, true) * wizardsChosenMultiplier);
		this.wizPrestige = Mathf.CeilToInt((float)pvp.CalcPrestige(playerTeamLevel, true) * wizardsChosenMultiplier);
		this.wizGuildMarks = Mathf.CeilToInt((float)pvp.CalcGuildMarks(playerTeamLevel, true) * wizardsChosenMultiplier);
		this.wizKeeperXP = Mathf.CeilToInt((float)pvp.CalcMultiplayerKeeperXP(playerLevel, playerLevel, true) * wizardsChosenMultiplier);
		this.valorTxt.text = valor.ToString();
		this.prestigeTxt.text = prestige.ToString();
		this.guildMarksTxt.text = guildMarks.ToString();
		this.keeperXPTxt.text = keeperXP.ToString();
	}

	/// <summary>
	/// Uses the same gate as the battle button, then builds the loot preview from the cached wiz
	/// values. Yes and No each remove both handlers, so answering the dialog leaves no subscription
	/// behind.
	/// </summary>
	public void WizardsChosenCLicked()
	{
		if (!this.CanStartBattle())
		{
			return;
		}
		LootSet lootSet = new LootSet(false, AnalyticsManager.LootSources.WizardsChosen);
		lootSet.AddValor(this.wizValorGained);
		lootSet.AddPrestige(this.wizPrestige);
		lootSet.AddGuildMarks(this.wizGuildMarks);
		lootSet.AddKeeperXP(this.wizKeeperXP);
		Menus.Instance.wizardsChosenConfirmDialog.ShowYesNo(lootSet);
		Menus.Instance.wizardsChosenConfirmDialog.YesClickedEvent += this.EnterWizardsChosenClicked;
		Menus.Instance.wizardsChosenConfirmDialog.NoClickedEvent += this.CancelWizardsChosenClicked;
	}

	private void EnterWizardsChosenClicked()
	{
		Menus.Instance.wizardsChosenConfirmDialog.YesClickedEvent -= this.EnterWizardsChosenClicked;
		Menus.Instance.wizardsChosenConfirmDialog.NoClickedEvent -= this.CancelWizardsChosenClicked;
		this.StartAIGame();
	}

	private void CancelWizardsChosenClicked()
	{
		Menus.Instance.wizardsChosenConfirmDialog.YesClickedEvent -= this.EnterWizardsChosenClicked;
		Menus.Instance.wizardsChosenConfirmDialog.NoClickedEvent -= this.CancelWizardsChosenClicked;
	}

	public void StartAIGame()
	{
		// Has no checks of its own. In this menu it runs only after CanStartBattle has passed and
		// the player has clicked Yes.
		BMultiplayerController multiplayerController = new BMultiplayerController();
		string debugName = string.Empty;
		// If there is no account or no display name, the debug name stays empty.
		if (GameController.Instance.profile.LiNKAccount != null && GameController.Instance.profile.LiNKAccount.DisplayName != null)
		{
			debugName = GameController.Instance.profile.LiNKAccount.DisplayName;
		}
		multiplayerController.debugName = debugName;
		// The stages come from CreatePvpStages, not from the parties shown in this menu.
		List<StageDef> stages = DataAsset.Instance.def.formulas.CreatePvpStages();
		multiplayerController.gameData = new BMultiplayerGameData(debugName, NKDontDestroySingleton<TKProfileService>.getSingleton().Player.LiNKAccount.ID, (int)Secure.PlayerProfile.Instance.lordLevel, stages);
		multiplayerController.aiMode = true;
		multiplayerController.clickedWizardsChosenButton = true;
		multiplayerController.wizardsChosenTeams = new List<WizardsChosenTeam>();
		BattleTierData battleTierData = DataAsset.Instance.def.formulas.GetBattleTierData((int)Secure.PlayerProfile.Instance.lordLevel);
		int numOfBattleTeams = battleTierData.numOfBattleTeams;
		multiplayerController.gameData.p1Data = multiplayerController.gameData.setupData;
		// The opponent is a random team built for the player's lordLevel and team count, and
		// wizardsChosenTeams is filled through the ref argument.
		multiplayerController.gameData.p2Data = DataAsset.Instance.def.wizardsChosen.CreateRandomTeam((int)Secure.PlayerProfile.Instance.lordLevel, numOfBattleTeams, ref multiplayerController.wizardsChosenTeams);
		multiplayerController.gameData.isPlayer1 = true;
		// Gold and one ticket are charged and the profile is saved before the controller is handed
		// over and the "NewBattle" scene loads.
		Secure.PlayerProfile.Instance.SubtractGold(battleTierData.goldCost);
		Secure.PlayerProfile.Instance.heroBattleData.UseBattleTicket();
		Secure.PlayerProfile.Instance.Save(false);
		SessionData.Instance.SetMultiplayerController(multiplayerController);
		NKDontDestroySingleton<SceneLoadHelper>.getSingleton().LoadLevel("NewBattle", true, false);
	}
}
