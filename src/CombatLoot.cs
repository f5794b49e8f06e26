/*
 * Builds the reward set for one finished battle and applies it to the saved profile. The main
 * constructor captures the mode, adventure, difficulty and multipliers, and works out the enemy
 * rewards from the stages up front. The parameterless constructor marks a replay that earns
 * nothing. After the battle, CombatWon or CombatLost fills combatLS with keeper XP, currencies,
 * loot and possibly treasure chests, and then always ends in ConvertRewards. Apply must come last:
 * it rolls chest contents, applies every loot set and force-saves the profile. Tower matches also
 * post their result through PostTowerComplete, which returns the trophy change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Renromex.Framework;
using Renromex.Framework.Services;
using Renromex.LiNK;
using Renromex.Framework.Utils;

public class CombatLoot
{
	/// <summary>
	/// The battle's main loot set. ConvertRewards reassigns it to the result of Convert, so hold no
	/// reference to it taken before conversion.
	/// </summary>
	public LootSet combatLS;
	/// <summary>
	/// Built only by the adventure constructor and left null for a replay dummy; replays exit
	/// CombatWon before it is read.
	/// </summary>
	public CombatEnemyRewards enemyRewards;

	GameMode gameMode;
	AdventureDef adventure;
	Difficulty difficulty;
	int adventureLevel;
	int advId;
	/// <summary>
	/// These hold the multipliers as passed in, before any difficulty or campaign scaling;
	/// ConvertRewards uses these values.
	/// </summary>
	float goldMultiplier;
	float tpMultiplier;

	/// <summary>
	/// Public and never set in this class; CombatWon adds whatever they hold as bonus gold, TP and
	/// AP at its end.
	/// </summary>
	public int pickupEnemyGold;
	public int pickupEnemyTP;
	public int pickupEnemyAP;


	
	/// <summary>
	/// Filled by CreateTreasureChest with at most one chest per call. Contents are converted in
	/// ConvertRewards and then rolled and applied in Apply.
	/// </summary>
	public List<TreasureChest> treasureChests = new List<TreasureChest>();

	/// <summary>
	/// Reset to None at the start of every AddStandardAdventureLoot call, so it only reflects the
	/// latest call.
	/// </summary>
	public UnitCode heroLootForMode;
	/// <summary>
	/// True only when built by the parameterless constructor; CombatWon and CombatLost then skip
	/// all rewards and only convert.
	/// </summary>
	public bool isReplay;




	/// <summary>
	/// Creates a blank replay dummy combat used for replaying combats to skip re-adding rewards.
	/// </summary>
	public CombatLoot()
	{
		// A loot set is still needed because ConvertRewards and Apply use combatLS. advId stays 0,
		// so CreateTreasureChest returns at once for this object.
		combatLS = new LootSet(true, AnalyticsManager.LootSources.Combat);
		
		isReplay = true;
	}


	/// <summary>
	/// Creates an adventure based combat using adventure defintion, stage defintion and extra multipliers.
	/// </summary>
	/// <param name="gameMode">Game mode currently being used.</param>
	/// <param name="adventure">Adventure definition.</param>
	/// <param name="difficulty">Adventure difficulty being played.</param>
	/// <param name="stages">Stages played in the adventure.</param>
	/// <param name="goldMultiplier">Gold multiplier to use.</param>
	/// <param name="tpMultiplier">TP multiplier to use.</param>
	public CombatLoot(GameMode gameMode, AdventureDef adventure,  Difficulty difficulty, List<StageDef> stages = null, float goldMultiplier = 1.0f,  float tpMultiplier = 1.0f)
	{
		this.gameMode = gameMode;
		this.adventure = adventure;
		this.advId = adventure.advId;
		this.difficulty = difficulty;
		adventureLevel = adventure.GetAdventureLevel(difficulty);
		// A zero level falls back to the player's lord level, so level-based rolls and conversions
		// never run with level 0.
		if(adventureLevel == 0)
		{
			adventureLevel = (int)Secure.PlayerProfile.Instance.lordLevel;
			Debug.LogWarning("adventure level is zero");

		}

		this.goldMultiplier = goldMultiplier;
		this.tpMultiplier = tpMultiplier;

		combatLS = new LootSet(true, AnalyticsManager.LootSources.Combat);

		LiNKAccount account = NKDontDestroySingleton<TKProfileService>.getSingleton().Player.LiNKAccount;
		

		// do adventure rewards
		if (adventure.normalStages != null && adventure.normalStages.Count>0)
		{
			// These scale the local parameters, not the fields copied above, so the scaling
			// reaches only enemyRewards. Example: Extreme with 1.0 gives 2.0 gold and TP.
			if (difficulty == Difficulty.Hard)
			{
				goldMultiplier *= 1.5f;
				tpMultiplier *= 1.5f;
			}

			if (difficulty == Difficulty.Extreme)
			{
				goldMultiplier *= 2f;
				tpMultiplier *= 2f;
			}

			// A repeat run is one with no daily chest waiting and the mode already complete; it
			// gets reduced rewards from campaign 2 on. Example: completed Extreme in campaign 3
			// gives 1.0 × 2 / 3 ≈ 0.67. CreateTreasureChest makes the same daily-chest and
			// completion check.
			if (gameMode == GameMode.Adventure && adventure.advId > 0)
			{
				bool hasDifficultyRewards = false;
				if (Secure.PlayerProfile.Instance.dailyChests.GetChestForMode(advId, difficulty) != null)
				{
					hasDifficultyRewards = true;
				}
				else if (!Secure.PlayerProfile.Instance.IsAdventureModeComplete(adventure.advId, difficulty))
				{
					hasDifficultyRewards = true;
				}

				if (!hasDifficultyRewards)
				{
					CampaignData campaign = Secure.PlayerProfile.Instance.GetCampaignDataForAdvID(adventure.advId);
					int c = campaign.campaignID;
					// Campaign IDs of 1 or lower keep full rewards; 2 halves them and higher IDs
					// divide them by three.
					if (c == 2)
					{
						goldMultiplier /= 2f;
						tpMultiplier /= 2f;
					}
					else if (c > 2)
					{
						goldMultiplier /= 3f;
						tpMultiplier /= 3f;
					}
				}
			}

			enemyRewards = new CombatEnemyRewards ( adventure.normalStages, goldMultiplier, tpMultiplier );
		}
		else
		{
			enemyRewards = new CombatEnemyRewards ( 	stages,
			                                           goldMultiplier, // campaign gold
			                                           tpMultiplier   // campaign TP
			);
			
		}
		
	}

	public bool HasTreasureChest()
	{
		return treasureChests.Count > 0;
	}



	/// <summary>
	/// Order matters: the battle loot is applied first, then each chest's recipe loot is rolled
	/// into its own set and applied, and a single forced save runs at the end. Chest sets should
	/// already have gone through ConvertRewards.
	/// </summary>
	public void Apply()
	{
		combatLS.Apply();
		foreach(TreasureChest treasureChest in treasureChests)
		{
			DataAsset.Instance.def.loot.RollRecipeLoot(treasureChest.chestType, treasureChest.lootSet);
			treasureChest.lootSet.Apply();
		}

		
		Secure.PlayerProfile.Instance.Save(true);
	}
	
	/// <summary>
	/// CombatWon calls this only for single-player battles outside the tower modes. Hero loot and
	/// normal loot exclude each other; the boss item and the treasure chest come on top of either.
	/// </summary>
	public void AddStandardAdventureLoot()
	{		
		heroLootForMode = UnitCode.None;
		
		// Add adventure specific loot
		if (gameMode == GameMode.Adventure && advId > 0)
		{
			// Gives the hero tied to this adventure and difficulty, or None when there is none to
			// claim.
			heroLootForMode = Secure.PlayerProfile.Instance.heroLoots.GetHeroLootForMode(advId, difficulty);
		}
				
		if (heroLootForMode != UnitCode.None)
		{
			UnitAsset unitAsset = DataAsset.Instance.def.GetUnit(heroLootForMode);
			SkillAsset skillAsset = DataAsset.Instance.def.loot.RollNonMaxedSkillScrollSkillAsset(unitAsset);
			SkillScrollType skillScrollType = DataAsset.Instance.def.loot.RollSkillScrollType(adventureLevel);

			if (skillAsset == null)
			{
				// all skills are maxed, use skill point equivalent
				int skillPoints = DataAsset.Instance.def.formulas.GetConvertSkillScrollSkillPoints(skillScrollType);
				combatLS.AddSkillPoints(skillPoints);
			}
			else
			{
				// Add skill scroll
				combatLS.AddFixedSkillScroll(skillScrollType, skillAsset.skillCode);
			}

			// The roll passes when it is at or below the chance. Example: a Rare hero at 0.3 drops
			// a soul stone on a roll of 0.25 but not on 0.31. Rarities not listed keep 0.
			float soulStoneFindChance = 0f;
			switch (unitAsset.rarity)
			{
				case Rarity.Common: soulStoneFindChance = 0.75f; break;
				case Rarity.Uncommon: soulStoneFindChance = 0.5f; break;
				case Rarity.Rare: soulStoneFindChance = 0.3f; break;
				case Rarity.SuperRare: soulStoneFindChance = 0.15f; break;
				case Rarity.Epic: soulStoneFindChance = 0.05f; break;
			}

			if (UnityEngine.Random.Range(0f,1f) <= soulStoneFindChance)
			{
				combatLS.AddSoulStone(heroLootForMode, 1);
			}
						
			// Claiming happens only after the scroll or skill points and any soul stone were
			// added, and quests are then told that hero loot was found.
			Secure.PlayerProfile.Instance.heroLoots.ClaimHeroLoot(advId, difficulty);
			Secure.PlayerProfile.Instance.quests.FindLootForHero();
		}
		
		if (heroLootForMode == UnitCode.None)
		{
			// Add normal adventure loot
			if (gameMode == GameMode.Adventure)
			{
				// An overleveled player gets only a 20% chance at one item. Example: with
				// adventureLevel 10, lord level 21 gets the 20% chance, while lord level 20 gets a
				// certain item.
				if ((int)Secure.PlayerProfile.Instance.lordLevel > adventureLevel * 2)
				{
					if (UnityEngine.Random.Range(0f, 1f) < 0.2f)
					{
						combatLS.AddRandomAdventureLoot(1);
					}
				}
				else
				{
					combatLS.AddRandomAdventureLoot(1);
				}

			}					
			else
			{
				// custom battle
				combatLS.AddRandomAdventureLoot(1);
			}
		}
		
		// boss kill loot
		if (advId > 0 && adventure.bossCode != UnitCode.None)
		{
			combatLS.AddRandomAdventureLoot(1);
		}



		// add treasure chests
		// seems simplest to add these here as they always come from a combat win and avoids sending them over the network for PVP etc
		if (gameMode == GameMode.Adventure)
		{
			CreateTreasureChest();
		}
	}

	/// <summary>
	/// Chest priority is a waiting daily chest (Ruby), then a first completion of this difficulty
	/// (a combat chest picked by difficulty), else none. Because this runs before CombatWon records
	/// the completion, the winning battle still counts as a first clear.
	/// </summary>
	public void CreateTreasureChest()
	{
		if (advId <= 0)
		{
			return;
		}
		TreasureChestType chestType = TreasureChestType.None;

		// add the correct treasure chest
		DailyChest dailyChest = Secure.PlayerProfile.Instance.dailyChests.GetChestForMode(advId, difficulty);
		if (dailyChest != null)
		{
			chestType = TreasureChestType.Ruby;
		}
		else if (!Secure.PlayerProfile.Instance.IsAdventureModeComplete(adventure.advId, difficulty))
		{
			chestType = TreasureChest.GetCombatTreasureChestType(difficulty);
			
		}
		else
		{
			// all complete, no treasure chests
			return;
		}

		switch (chestType)
		{
			case TreasureChestType.Ruby:
				// dailyChest is non-null here, because Ruby is only chosen when it was found.
				// CheckLoot runs before its loot set is taken.
				dailyChest.CheckLoot();
				LootSet dcLootSet = dailyChest.lootSet;
				treasureChests.Add(new TreasureChest(chestType, dcLootSet));
				break;

			case TreasureChestType.CombatBronze:
			case TreasureChestType.CombatSilver:
			case TreasureChestType.CombatGold:
				LootSet lootSet = adventure.GetLootSet(difficulty);
				// An adventure with no loot set for this difficulty logs a warning and adds no
				// chest.
				if (lootSet!=null && lootSet.loot.Count>0)
				{
					LootSet chestLootSet = lootSet.Convert (LootSetConvertConfig.CreateTreasureChest (adventureLevel));
					treasureChests.Add (new TreasureChest (chestType, chestLootSet));
				}
				else
				{
					Debug.LogWarning("Warning: Adventure chest available but no adventure loot was found for it, please check all rewards have been imported correctly!");
					return;
				}
				break;

			default:
				// no treasure chest found, so return
				return;
		}
	}

	/// <summary>
	/// Every reward path ends here. It uses the unscaled multiplier fields and the current
	/// adventureLevel, which AttackTower wins overwrite first. Ruby chests use the daily config;
	/// the other chests are converted at adventureLevel.
	/// </summary>
	void ConvertRewards()
	{
		LootSetConvertConfig convertConfig = LootSetConvertConfig.CreateAdventure(adventureLevel, goldMultiplier, tpMultiplier);

		combatLS = combatLS.Convert(convertConfig);

		for(int i = 0; i < treasureChests.Count; i++)
		{
			if(treasureChests[i].chestType == TreasureChestType.Ruby)
			{
				treasureChests[i].lootSet = treasureChests[i].lootSet.Convert(LootSetConvertConfig.CreateDailyTreasureChest());
			}
			else
			{
				treasureChests[i].lootSet = treasureChests[i].lootSet.Convert(LootSetConvertConfig.CreateTreasureChest(adventureLevel));
			}
		}
	}


	/// <summary>
	/// BossPortal always gets consolation rewards. TestTower, replays and runs without rewards only
	/// convert. Otherwise loss keeper XP is added and, for hero battles and the tower, mode rewards
	/// and history.
	/// </summary>
	public void CombatLost(BReplay replay, bool applyRewards, int stageIndex=0)
	{
		if (gameMode == GameMode.BossPortal)
		{
			AddBossRewards(false);
			return;
		}


		if (gameMode == GameMode.TestTower ||
			isReplay || !applyRewards)
		{
			// the tower gives you an early exit if you lose. if applyRewards is false we need to call post tower complete to clear session and refund gems correctly
			if(gameMode == GameMode.AttackTower && !isReplay && !applyRewards)
			{
				PostTowerComplete(replay, false);
			}


			// Quest First
			if (gameMode == GameMode.HeroBattleParty1 && isReplay == false)
			{
				// A hero-battle loss without rewards is still recorded in history, with zero valor
				// and prestige.
				int valor = 0;
				int pres = 0;

				GIShareGameData opData = SessionData.Instance.multiplayerController.gameData.GetOpponentData();
				Secure.PlayerProfile.Instance.heroBattleData.AddBattleHistory(false, opData.userID, opData.userName, opData.keeperLevel, valor, pres, replay.Serialize());
			}

			ConvertRewards();
			return;
		}


		if (gameMode != GameMode.HeroBattleParty1 && gameMode != GameMode.AttackTower)
		{
			// keeper XP from match
			int keeperXP = DataAsset.Instance.def.formulas.CalcKeeperXP(SessionData.Instance.foodUsed, false);
			combatLS.AddKeeperXP(keeperXP);
		}


		switch (gameMode)
		{
		case GameMode.HeroBattleParty1:
			// Quest First
			bool isFirst = false;
			// The event bonus applies only while a hero-battle reward event is active and the
			// session is a live multiplayer match, not an AI one.
			SKUHeroBattleRewardEvent curEvent = SKUSettings.Instance.GetNextActiveEvent(SKUEventType.HeroBattlesRewardEvent) as SKUHeroBattleRewardEvent;
			if (curEvent != null && curEvent.IsActive())
			{
				if (SessionData.Instance.multiplayerController != null && SessionData.Instance.multiplayerController.aiMode == false)
				{
					isFirst = true;
				}
			}

			// get tier info.
			BattleTierData tierInfo = DataAsset.Instance.def.formulas.GetBattleTierData((int)Secure.PlayerProfile.Instance.lordLevel);
			
			BattleTierData opTier = SessionData.Instance.multiplayerController.GetTierData();

			// quest battle reward per tier for win / loss
			int valor = Mathf.RoundToInt(replay.CalcValor() * (isFirst? curEvent.rewardMultiplier : 1f));
			int pres = Mathf.RoundToInt(replay.CalcPrestige() * (isFirst? curEvent.rewardMultiplier : 1f));
			int gm = Mathf.RoundToInt(replay.CalcGuildMarks() * (isFirst? curEvent.rewardMultiplier : 1f));
			// get keeper xp
			int keeperXP = Mathf.RoundToInt(replay.CalcMultiplayerKeeperXP(false));

			// AI matches scale again and round up. Example: valor 15 × 0.5 = 7.5 becomes 8.
			if(replay.aiMode)
			{
				float aiMultiplier = (float)SKUSettings.Instance.pvpConfig.WizardsChosenRewardsMultiplier;
				valor = Mathf.CeilToInt(valor * aiMultiplier);
				pres = Mathf.CeilToInt(pres * aiMultiplier);
				gm = Mathf.CeilToInt(gm * aiMultiplier);
			}
			
			combatLS.AddValor(valor);
			combatLS.AddPrestige(pres);
			combatLS.AddGuildMarks(gm);
			combatLS.AddKeeperXP(keeperXP);

			// save battle data
			GIShareGameData opData = SessionData.Instance.multiplayerController.gameData.GetOpponentData();
			// History stores the valor and prestige after every multiplier.
			Secure.PlayerProfile.Instance.heroBattleData.AddBattleHistory(false, opData.userID, opData.userName, opData.keeperLevel, valor, pres, replay.Serialize());
			break;

		case GameMode.AttackTower:
			PostTowerComplete(replay);

			keeperXP = replay.CalcMultiplayerKeeperXP(false);
			combatLS.AddKeeperXP(keeperXP);
			break;
		}

		ConvertRewards();
		
	}


	/// <summary>
	/// Each gold or TP entry gains the multiplier times its base amount on top, rounded up.
	/// Example: gold 105 × 0.1 = 10.5 gives +11 bonusGold. Repeat calls add again, and other loot
	/// types are untouched.
	/// </summary>
	public void AddBonus(float goldMultiplier, float tpMultiplier)
	{
		// add bonus is just goldMultiplier * gold reward
		foreach (ILoot loot in combatLS.loot)
		{
			if (loot.GetLootType() == LootType.Gold)
			{
				LootGold lootGold = loot as LootGold;
				lootGold.bonusGold += Mathf.CeilToInt(lootGold.gold * goldMultiplier);
			}
			else if (loot.GetLootType() == LootType.TrainingPoints)
			{
				LootTrainingPoints lootTP = loot as LootTrainingPoints;
				lootTP.bonusTP += Mathf.CeilToInt(lootTP.tp * tpMultiplier);
			}
		}
	}

	/// <summary>
	/// Only living units that are not summoned, in the graveyard or hidden count, each giving level
	/// / 5. The total is rounded up once. Example: levels 12 and 7 give 2.4 + 1.4 = 3.8, so 4. An
	/// empty list gives 0.
	/// </summary>
	public int CalcEventPoints(List<BUnitModel> units)
	{
		float eventPoints = 0;
		
		foreach (BUnitModel model in units)
		{
			if (model.IsAlive() && model.summoned == false && model.inGraveyard == false && model.hiddenUnit == false)
			{
				eventPoints += (float)model.level / 5f;
			}
		}
		
		return Mathf.CeilToInt(eventPoints);
	}

	public void CombatWon(int playerTeamAliveCount, List<float> partyHealthPercs, List<TeamMemberDef> party, List<BUnitModel> units, int stageIndex, BReplay replay)
	{
		int eventPoints = CalcEventPoints(units);
		CombatWon(playerTeamAliveCount, partyHealthPercs, party, eventPoints, stageIndex, replay);
	}

	/// <summary>
	/// Damage is a fraction of boss HP, floored at 1%. Example: stage 3, 25% damage, won: gold =
	/// ceil(20 × 3 × 0.25 × 100 × 3) = 4500 and guild marks 450; a loss gives 1500 and 150. The
	/// method converts at its end, so callers return right after.
	/// </summary>
	private void AddBossRewards(bool won)
	{
		float winMultiplier = won ? 3 : 1;
		float bossDamagePerc = (float)SessionData.bossDamage / (float)SessionData.bossHP;
		if (bossDamagePerc < 0.01f)
			bossDamagePerc = 0.01f;

		int gold = Mathf.CeilToInt(20 * SessionData.bossStage * bossDamagePerc * 100f * winMultiplier);
		combatLS.AddGold(gold,0);
		int gm = Mathf.CeilToInt(2f * SessionData.bossStage * bossDamagePerc * 100f * winMultiplier);
		combatLS.AddGuildMarks(gm);
		combatLS.AddRandomAdventureLoot(won?3:2);
		MysteryPotionDef potions = DataAsset.Instance.def.formulas.mysteryPotion;
		PotionType potionType = potions.RollPotionType();

		// The potion gets numeric rarity 2 on a win and 0 on a loss.
		Rarity rarity = (Rarity)(won ? 2 : 0);
		combatLS.AddPotions(potionType, rarity, 1);

		ConvertRewards();
	}

	
	/// <summary>
	/// Early exits come first: TestTower or replay, BossPortal, then Tutorial. The order after that
	/// is keeper XP, standard loot, enemy rewards, the mode-specific step, pickup bonuses and
	/// conversion.
	/// </summary>
	void CombatWon(int playerTeamAliveCount, List<float> partyHealthPercs, List<TeamMemberDef> party, int eventPoints, int stageIndex, BReplay replay)
	{

		if (gameMode == GameMode.TestTower || isReplay)
		{
			ConvertRewards();
			return;
		}

		if (gameMode == GameMode.BossPortal)
		{
			AddBossRewards(true);
			return;
		}

		// tutorial uses custom reward keeper xp directly
		if (gameMode == GameMode.Tutorial)
		{
			combatLS.AddKeeperXP(4);
			ConvertRewards();
			return;
		}


		if (gameMode != GameMode.HeroBattleParty1 && gameMode != GameMode.AttackTower)
		{
			// keeper XP from match
			int keeperXP = DataAsset.Instance.def.formulas.CalcKeeperXP(SessionData.Instance.foodUsed, true);
			combatLS.AddKeeperXP(keeperXP);
		}


		// add item loot
		if (SessionData.Instance.multiplayerController == null &&
			gameMode != GameMode.AttackTower && 
			gameMode != GameMode.WizardsTower &&
			gameMode != GameMode.TestTower &&
            gameMode != GameMode.HeroBattleParty1)
		{
			// not a multicast battle, do normal adventure/custommode battle matches
			AddStandardAdventureLoot();
		}


		// Hero battles add event-scaled copies of these amounts in their own case. AttackTower
		// adds TP and AP there but no enemy gold, since its gold comes from PostTowerComplete.
		if (gameMode != GameMode.HeroBattleParty1 && gameMode != GameMode.AttackTower)
		{
			combatLS.AddGold (enemyRewards.enemyGold, 0);
			combatLS.AddTrainingPoints (enemyRewards.enemyTrainningPoints, 0);
			combatLS.AddArtisanTrainingPoints(enemyRewards.enemyArtisanTrainingPoints, 0);
		}

		
		// Process rewards
		switch (gameMode)
		{
		case GameMode.HeroBattleParty1:
			// Quest First
			bool isFirst = false;
			SKUHeroBattleRewardEvent curEvent = SKUSettings.Instance.GetNextActiveEvent(SKUEventType.HeroBattlesRewardEvent) as SKUHeroBattleRewardEvent;
			if (curEvent != null && curEvent.IsActive())
			{
				if (SessionData.Instance.multiplayerController != null && SessionData.Instance.multiplayerController.aiMode == false)
				{
					isFirst = true;
				}
			}

			// The chest table comes from the reward event when the bonus applies, otherwise from
			// the active hero-battle event. With neither, no battle chest is rolled.
			SKuBattleTierChestChances chances = null;
			if (isFirst)
			{
				chances = curEvent.chestChances;
			}
			else
			{
				SKUHeroBattleEvent currentEvent = SKUSettings.Instance.GetNextActiveEvent(SKUEventType.HeroBattle) as SKUHeroBattleEvent;
				if(currentEvent != null)
				{
					chances = currentEvent.chestChances;
				}
			}


			// get tier info.
			BattleTierData tierInfo = DataAsset.Instance.def.formulas.GetBattleTierData((int)Secure.PlayerProfile.Instance.lordLevel);

			// get tier info for opponent
			// 1) get op info
			BattleTierData opTier = SessionData.Instance.multiplayerController.GetTierData();

			// quest battle reward per tier for win / loss
			int valor = Mathf.RoundToInt(replay.CalcValor() * (isFirst? curEvent.rewardMultiplier : 1f));
			int pres = Mathf.RoundToInt(replay.CalcPrestige() * (isFirst? curEvent.rewardMultiplier : 1f));
			int gm = Mathf.RoundToInt(replay.CalcGuildMarks() * (isFirst? curEvent.rewardMultiplier : 1f));
			// get keeper xp
			int keeperXP = Mathf.RoundToInt(replay.CalcMultiplayerKeeperXP(true));
			
			// get item rewards (using up adventure rewards)
			int gold = Mathf.RoundToInt(enemyRewards.enemyGold * (isFirst? curEvent.rewardMultiplier : 1f));
			int tp = Mathf.RoundToInt(enemyRewards.enemyTrainningPoints * (isFirst? curEvent.rewardMultiplier : 1f));
			int ap = Mathf.RoundToInt(enemyRewards.enemyArtisanTrainingPoints * (isFirst? curEvent.rewardMultiplier : 1f));

			if(replay.aiMode)
			{
				float aiMultiplier = (float)SKUSettings.Instance.pvpConfig.WizardsChosenRewardsMultiplier;
				valor = Mathf.CeilToInt(valor * aiMultiplier);
				pres = Mathf.CeilToInt(pres * aiMultiplier);
				gm = Mathf.CeilToInt(gm * aiMultiplier);

				gold = Mathf.CeilToInt(gold * aiMultiplier);
				tp = Mathf.CeilToInt(tp * aiMultiplier);
				ap = Mathf.CeilToInt(ap * aiMultiplier);
			}
			
			combatLS.AddValor(valor);
			combatLS.AddPrestige(pres);
			combatLS.AddGuildMarks(gm);
			combatLS.AddKeeperXP(keeperXP);
			combatLS.AddGold(gold,0);
			combatLS.AddTrainingPoints(tp,0);
			combatLS.AddArtisanTrainingPoints(ap,0);

			if (chances != null)
			{
				// RollChest may return null, which means this win gives no chest.
				BattleTierChestChanceData chestReward = chances.RollChest(replay.aiMode,opTier);
				if (chestReward != null)
				{
					combatLS.AddBattleChest(chestReward.rarity, 1);
				}
			}


			
			// save battle
			GIShareGameData opData = SessionData.Instance.multiplayerController.gameData.GetOpponentData();
			Secure.PlayerProfile.Instance.heroBattleData.AddBattleHistory(true, opData.userID, opData.userName, opData.keeperLevel, valor, pres, replay.Serialize());
			break;
			
		case GameMode.Catacombs:
			// Catacomb wins give event points from surviving units plus heroic points, then save
			// without forcing.
			combatLS.AddEventPoints (SKUEventType.Catacombs, eventPoints);		
			int points = DataAsset.Instance.def.heroicData.GetHeroicPoints(HeroicPointsType.WinCatacombsBattle).points;
			Secure.PlayerProfile.Instance.quests.CatacombWon();
			Secure.PlayerProfile.Instance.heroicMissions.AddPendingPoints(points);
			
			Secure.PlayerProfile.Instance.Save(false);
			
			break;
			
		case GameMode.WizardsTower:
			// The floor team is cleared on every win; score and heroic points are added only while
			// the event is active.
			Secure.PlayerProfile.Instance.wizardsTower.floorTeam.Clear();
			Secure.PlayerProfile.Instance.quests.WizardTowerWon();			
			
			GameEvent e = Secure.PlayerProfile.Instance.gameEventManager.GetActiveGameEvent(SKUEventType.WizardsTower);
			if(e != null)
			{
				int index = e.GetMilestoneRewardIndex();
				e.AddScore(1);
			
				points = DataAsset.Instance.def.heroicData.GetHeroicPoints(HeroicPointsType.DefeatWizardTowerFloor).points;
				Secure.PlayerProfile.Instance.heroicMissions.AddPendingPoints(points);
			}
			Secure.PlayerProfile.Instance.Save(false);
			break;
			
		case GameMode.AttackTower:
			int trophyDiff = PostTowerComplete(replay);

			// Tower loot converts at the lower keeper level of the two sides, or at the session
			// lord level when there is no replay, and this replaces adventureLevel before
			// ConvertRewards.
			int tempLordLevel = SessionData.Instance.towerSessionData.lordLevel;
			if (replay != null)
			{
				tempLordLevel = Mathf.Min(replay.p1Data.keeperLevel, replay.p2Data.keeperLevel);
			}

			adventureLevel = tempLordLevel;

			
			// Heroic points grow with stageIndex. Example: 5 points × stage 3 gives 15, and stage
			// 0 gives none.
			points = DataAsset.Instance.def.heroicData.GetHeroicPoints(HeroicPointsType.DefeatOpponentsTowerFloor).points * stageIndex;
			if (points > 0)
				Secure.PlayerProfile.Instance.heroicMissions.AddPendingPoints(points);

			
			keeperXP = replay.CalcMultiplayerKeeperXP(true);
			combatLS.AddKeeperXP(keeperXP);
			combatLS.AddTrainingPoints(enemyRewards.enemyTrainningPoints, 0);
			combatLS.AddArtisanTrainingPoints(enemyRewards.enemyArtisanTrainingPoints, 0);
			
			break;
			
		case GameMode.Adventure:
			if (advId > 0)
			{
				// The quest update and the completion mark come after AddStandardAdventureLoot, so
				// that method's completion checks saw the state before this win.
				Secure.PlayerProfile.Instance.quests.WinAdventure(adventure, difficulty, party);
				Secure.PlayerProfile.Instance.AdventureCompleted(adventure.advId, difficulty);
				Secure.PlayerProfile.Instance.Save(false);

				// Rateme
				if(Secure.PlayerProfile.Instance.IsCampaignDifficultyComplete(1, Difficulty.Normal))
				{
					NKDontDestroySingleton<RateUsHelper>.getSingleton().RateUs((bool result) => { if (result) { }; });
				}
			}
			break;
			
		case GameMode.TestTower:
			break;
		case GameMode.BossPortal:
			break;
		default:
			Debug.LogError("Unknown mode " + gameMode);
			break;
		}

		// completed multicast battle?
		if (SessionData.Instance.multiplayerController != null)
		{
			Secure.PlayerProfile.Instance.quests.WonHeroBattle();
		}

		// include any treasure chests found in the pickup
		combatLS.AddBonusGold(pickupEnemyGold);
		combatLS.AddBonusTP(pickupEnemyTP);
		combatLS.AddBonusAP(pickupEnemyAP);

		ConvertRewards();
		
	}


	/// <summary>
	/// Posts the results of a Tower match to the server.
	/// </summary>
	/// <param name="replay">The replay of the Tower match.</param>
	/// <param name="processRewards">Whether to process gold and item rewards based on the failed attacks</param>
	/// <returns>The tower trophies awarded/lost based on the match.</returns>
	public int PostTowerComplete(BReplay replay, bool processRewards = true)
	{
		bool attackerWon = replay.Won();

		// get rewards before completing match
		TowerDef towerDef = Secure.PlayerProfile.Instance.data.def.tower;

		if(processRewards)
		{
			// Calculate random drops gain (basing drop chance on adventure level)
			int randomDrops = towerDef.CalcAttackTowerRandomDrops(replay.CalcStagesWon());
			combatLS.AddRandomAdventureLoot(randomDrops);
			

			// calculate gold gained based on number of defender levels defeated
			int totalLevels = replay.totalDefeatedDefenderLevels;
			int goldGained = towerDef.CalcAttackTowerGold(totalLevels, attackerWon);
			combatLS.AddGold(goldGained, 0);

			Debug.Log("Tower: adventureLevel: " + adventureLevel + ", totalDefeatedDefenderLevels: " + totalLevels + ", " + (attackerWon ? "Won" : "Lost") + ", randLoot:" + randomDrops);

			if (attackerWon)
			{
				Secure.PlayerProfile.Instance.quests.RaidGold();
			}


		}
		if (gameMode != GameMode.AttackTower)
		{
			Debug.LogError("Game mode (" + gameMode + ") != GameMode.AttackTower");
		}

		if (SessionData.Instance.towerSessionData == null)
		{
			Debug.LogError ("SessionData.Instance.towerSessionData == null");
		}
		
		List<StageDef> playerStages = replay.GetPlayerData().stages;
		List<StageDef> defenderStages = replay.GetEnemyData().stages;


		Secure.PlayerProfile.Instance.tower.EndTowerMatch();


		TowerPVP tpvp = new TowerPVP(NKDontDestroySingleton<TKProfileService>.getSingleton().Player, null, false);
		int defenderTL = SessionData.Instance.towerSessionData.towerTrophies;
		int attackerTL = Secure.PlayerProfile.Instance.tower.pvpData.trophies;

		// Returns the trophy change for this attack, which is also the method's result.
		int trophyDiff = tpvp.AttackComplete(attackerWon,
		                                     defenderTL,
			attackerTL,
		                                     SessionData.Instance.towerSessionData.hostID,
		                                     SessionData.Instance.towerSessionData.hostName,
		                                     SessionData.Instance.towerSessionData.lordLevel,
		                                     replay);
		
		if(processRewards)
		{
			// The trophy change counts as prestige too, and a quarter of it, rounded up, as guild
			// marks. Example: 10 gives 3, and -10 gives ceil(-2.5) = -2.
			combatLS.AddTowerTrophies(trophyDiff);
			combatLS.AddPrestige(trophyDiff);
			combatLS.AddGuildMarks(Mathf.CeilToInt(trophyDiff/4f));
		}

		// Forced save so the ended match and its result are written even when no rewards were
		// processed.
		Secure.PlayerProfile.Instance.Save(true);

		return trophyDiff;
	}


}
