/*
 * Keeps the player's quest instances and daily quest slots in the saved profile and turns game
 * events into quest progress. Most public event methods first check CanUpdateQuests, then use
 * GetQuestsByCondition to find every quest whose definition has a given condition. They either add
 * to each quest's progress or set it, then call PostUpdate to raise OnProgressUpdated. Validate
 * must run after loading: it drops quests the data no longer knows, creates any missing ones,
 * sizes the daily slots to the configured unlock levels and subscribes to TP changes. A daily
 * quest's instance is removed from allQuests when it completes, and its slot starts a countdown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Secure;
using UnityEngine;

/// <summary>
/// This structure is the serialized quest data in the player profile.  
/// </summary>
[System.Serializable]
public class Quests
{
    /// <summary>
    /// Holds both standard and daily quest instances; every lookup scans it in order and matches on
    /// questCode.
    /// </summary>
    public List<Quest> allQuests;
    /// <summary>
    /// After Validate there is at least one slot for each entry in unlockQuestSlotLordLevels, and
    /// each slot names its current quest by questCode.
    /// </summary>
    public List<QuestSlot> dailySlots;
	/// <summary>
	/// Read only by IsFirstDailyQuest, where any nonzero value means this is not the first daily
	/// quest.
	/// </summary>
	public int dailySlotQuestsCreated;
	/// <summary>
	/// ReRollDailyQuestSlot moves this to the next midnight, and NextRerollDailyQuestReady compares
	/// the current time against it.
	/// </summary>
	public DateTime nextRerollDailyQuestDate = DateTime.MinValue;

	/// <summary>
	/// Raised by PostUpdate with a null EventArgs.
	/// </summary>
	public event EventHandler OnProgressUpdated;

#region Daily Quests
	/// <summary>
	/// Ready only when the remaining time is strictly negative, so a remaining time of exactly zero
	/// is not ready yet.
	/// </summary>
	public bool NextRerollDailyQuestReady()
	{
		TimeSpan timeRemainning = TimeUtils.GetTimeRemainning (nextRerollDailyQuestDate);
		return (timeRemainning.TotalSeconds < 0);
	}

	public TimeSpan GetNextRerollDailyQuestTimeRemainning()
	{
		return TimeUtils.GetTimeRemainning (nextRerollDailyQuestDate);
	}

	public void ReRollDailyQuestSlot(Quest quest)
	{
		// Takes the first slot whose code matches the quest; if no slot matches, the method
		// returns before it touches the reroll date.
		QuestSlot dailyQuestSlot = null;
		foreach (QuestSlot dailySlot in dailySlots)
		{
			if (dailySlot.questCode == quest.questCode)
			{
				dailyQuestSlot = dailySlot;
				break;
			}
		}

		if (dailyQuestSlot == null)
		{
			return;
		}

		// really reroll quest a new one quest but try not re rerooll the same as this method is being shared by the debug code and the gui code.
		QuestCode orginalQuestCode = quest.questCode;
		// The date is set before the loop, so it stays set even when the loop returns early after
		// running out of tries.
		nextRerollDailyQuestDate = TimeUtils.GetNextMidnightDateTime ();
		int maxTrys = 10;
		// Each pass removes the slot's quest instance from allQuests, clears the slot and picks a
		// random code; if the pick equals the original code, the loop runs again. If the first
		// pick differs, the loop runs once and the profile is saved.
		while(dailyQuestSlot.questCode == orginalQuestCode)
		{
			allQuests.Remove(dailyQuestSlot.GetQuest());
			dailyQuestSlot.questCode = QuestCode.None;
			dailyQuestSlot.unlockDateUTC = DateTime.MinValue;
			dailyQuestSlot.SetRandomQuestCode();

			maxTrys--;
			if (maxTrys <= 0)
			{
				return;
			}
		}

		// Reached only when a code different from the original was picked within ten passes.
		PlayerProfile.Instance.Save ();
	}

	/// <summary>
	/// True only when the counter is zero and every slot holds None, which includes an empty slot
	/// list.
	/// </summary>
	public bool IsFirstDailyQuest()
	{
		if (dailySlotQuestsCreated != 0)
		{
			return false;
		}

		foreach (QuestSlot qSlot in dailySlots)
		{
			if (qSlot.questCode != QuestCode.None)
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Standard quests are left in place; a daily quest's instance is removed, and every slot
	/// holding its code starts its countdown.
	/// </summary>
	public void QuestCompleted(Quest quest)
	{
		QuestDef def = quest.QuestDef;

		if (def.dailyQuest)
		{
			allQuests.Remove(quest);

			foreach (QuestSlot dailySlot in dailySlots)
			{
				if (dailySlot.questCode == quest.questCode)
				{
					dailySlot.StartDailyQuestCountdown();
				}
			}
		}
	}

	/// <summary>
	/// Gets the active, unclaimed quests that are not daily quests.
	/// </summary>
	/// <returns>The standard quests.</returns>
	public List<Quest> GetStandardQuests()
	{
		List<Quest> results = new List<Quest>();
		foreach (Quest quest in allQuests)
		{
			QuestDef def = quest.QuestDef;
			// pick quests that are active, unclaimed and not daily quests
			if (!def.dailyQuest && quest.Active && !quest.claimed)
			{
				results.Add(quest);
			}
		}

		return results;
	}

	/// <summary>
	/// Counts the daily quest slots that are not level locked.
	/// </summary>
	/// <returns>The unlocked daily quest slot count.</returns>
	public int GetUnlockedDailyQuestSlotCount()
	{
		int numCompleted = 0;
		foreach (QuestSlot dailySlot in dailySlots)
		{
			// if the slot isn't unlocked yet, don't show it
			if (!dailySlot.IsLevelLocked())
			{
				numCompleted++;
			}
		}

		return numCompleted;
	}

	/// <summary>
	/// Counts the unlocked daily quest slots that are in cooldown or hold a claimable quest.
	/// </summary>
	/// <returns>The completed daily quests.</returns>
	public int GetCompletedDailyQuestCount()
	{
		int numCompleted = 0;
		foreach (QuestSlot dailySlot in dailySlots)
		{
			// if the slot isn't unlocked yet, don't show it
			if (!dailySlot.IsLevelLocked())
			{
				// A positive time until unlock means the slot is cooling down, and that counts as
				// done; zero or negative falls through to the claim check.
				bool questDone = dailySlot.GetTimeUntilUnlock().Ticks > 0;
				if(!questDone)
				{
					// if the slot is open, it counts as done when its quest can be claimed
					Quest quest = dailySlot.GetQuest();
					questDone = quest != null && quest.CanClaim();
				}

				if (questDone)
				{
					numCompleted++;
				}
			}
		}

		return numCompleted;
	}

	/// <summary>
	/// Unlike the other counts, this one includes level-locked slots, and it skips slots that have
	/// no quest instance.
	/// </summary>
	public int GetClaimableDailyQuestsCount()
	{
		int numCompleted = 0;
		foreach (QuestSlot dailySlot in dailySlots)
		{
			Quest quest = dailySlot.GetQuest ();
			if(quest == null)
			{
				continue;
			}

			if(quest.CanClaim())
			{
				numCompleted++;
			}
		}
		
		return numCompleted;
	}

	/// <summary>
	/// Counts the unlocked daily quest slots that are in cooldown.
	/// </summary>
	/// <returns>The daily quest slots in cooldown.</returns>
	public int GetDailyQuestInCooldownCount()
	{
		int numInCooldown = 0;
		foreach (QuestSlot dailySlot in dailySlots)
		{
			if (!dailySlot.IsLevelLocked())
			{
				bool questDone = dailySlot.GetTimeUntilUnlock().Ticks > 0;
				if(questDone)
				{
					numInCooldown++;
				}
			}
		}
		
		return numInCooldown;
	}
	#endregion Daily Quests

	/// <summary>
	/// Make sure the stored data is valid and has all required quests.
	/// </summary>
	public void Validate(PlayerProfile profile, DataAsset dataAsset)
    {
		// A list that is null after loading is replaced with an empty one so the loops below can
		// run.
		allQuests = allQuests ?? new List<Quest>();
		
        // Check the current quest data against the available data. Filter quests that are no longer valid
		bool convertFromPre1_3_0 = profile.LessThanVersion(1, 3, 0);
        for (int i = 0; i < allQuests.Count; ++i)
        {
            Quest storedQuest = allQuests[i];

			if(convertFromPre1_3_0)
			{
				// Profiles saved before version 1.3.0 get claimed derived from full progress and a
				// cleared new flag.
				storedQuest.claimed = (storedQuest.progressPercent >= 1.0f) && !storedQuest.isNew;
			}

            if (storedQuest.questCode == QuestCode.None || !DataAsset.Instance.def.quests.HasQuest(storedQuest.questCode))
            {
                // Stepping i back keeps the index on the element that shifted down; for example,
                // removing B from [A,B,C] at i=1 sets i to 0, and the loop's ++i then visits C at
                // index 1.
                allQuests.RemoveAt(i);
                --i;
            }
        }

		dailySlots = dailySlots ?? new List<QuestSlot>();

		for (int i = 0; i < dailySlots.Count; ++i)
		{
			QuestSlot slot = dailySlots[i];
			// A slot whose code is no longer in the data is put into countdown rather than
			// cleared.
			if (slot.questCode != QuestCode.None && !DataAsset.Instance.def.quests.HasQuest(slot.questCode))
			{
				slot.StartDailyQuestCountdown();
			}
		}

		// Create quests from data asset that don't exist in player profile
        foreach (QuestDef questDef in dataAsset.def.quests.questCollection)
        {
            Quest quest = GetQuest(questDef.questCode);
            if (quest == null)
            {
                CreateQuest(questDef.questCode);
            }
        }

		List<int> unlockedLordLevels = dataAsset.def.formulas.unlockQuestSlotLordLevels;
		// Only grows the list; for example, three unlock levels and one stored slot add two empty
		// slots. Slots beyond the list's length are kept, but their unlock level is not updated
		// below.
		while(dailySlots.Count < unlockedLordLevels.Count)
		{
			QuestSlot newQuestSlot = new QuestSlot();
			newQuestSlot.questCode = QuestCode.None;
			newQuestSlot.unlockDateUTC = DateTime.MinValue;
			dailySlots.Add(newQuestSlot);
		}

		for(int i = 0; i < unlockedLordLevels.Count; ++i)
		{
			QuestSlot questSlot = dailySlots[i];
			questSlot.unlockLordLevel = unlockedLordLevels[i];
		}

		// Bugzid: Has New Heroes quest isn't marked as complete even when all heroes are available
		if(GetQuest(QuestCode.NewHero).GetProgress() == 0)
		{
			bool allUnlocked = true;
			foreach(UnitAsset heroDef in profile.data.def.heroes)
			{
				if(!heroDef.questExclusive && !heroDef.hiddenUnit && !profile.HasHero(heroDef.unitCode))
				{
					allUnlocked = false;
					break;
				}
			}

			if(allUnlocked)
			{
				SetProgress(QuestCondition.HireHero);
			}
		}

		// Bugzid: Count num of artisans max level
		RefreshTrainAllArtisansToLevel ();
		
		// Removing the handler before adding it means repeated Validate calls, such as from
		// DebugReset, leave only one subscription.
		profile.TPChangedEvent -= Instance_TPChangedEvent;
		profile.TPChangedEvent += Instance_TPChangedEvent;
    }

	/// <summary>
	/// Only spending counts: a change of -30 adds 30 to TrainHeroTP quests, while gains and zero
	/// are ignored.
	/// </summary>
	void Instance_TPChangedEvent (int newTPAmount, int change)
	{
		if(!CanUpdateQuests())
		{
			return;
		}

		if(change < 0)
		{
			IncProgress(QuestCondition.TrainHeroTP, -change);
		}
	}

	/// <summary>
	/// Clearing the quests and nulling the slots makes Validate rebuild both from the data asset;
	/// nothing is saved here.
	/// </summary>
	public void DebugReset()
	{
		allQuests.Clear();
		dailySlots = null;
		Validate(PlayerProfile.Instance, DataAsset.Instance);
	}

	/// <summary>
	/// Gets the specified quest instance based on the code
	/// </summary>
    public Quest GetQuest(QuestCode code)
    {
		foreach (Quest quest in allQuests)
        {
            if (quest.questCode == code)
            {
                return quest;
            }
        }

        return null;
    }

	/// <summary>
	/// Create a new Quest instance based on the code
	/// </summary>
    public Quest CreateQuest(QuestCode code)
    {
        Quest newQuest = new Quest();
        newQuest.Init(code);
		allQuests.Add(newQuest);
        return newQuest;
    }

    void PostUpdate()
    {
        if (OnProgressUpdated != null)
        {
            OnProgressUpdated(this, null);
        }
    }
	
	/// <summary>
	/// Mainly this is used to prevent quests from updating until their associated feature is fully unlocked
	/// </summary>
	public bool CanUpdateQuests()
	{
		return PlayerProfile.Instance.IsTutorialStateCompleted(TutorialState.AdventureTutorial) &&
		   PlayerProfile.Instance.GetFeatureUnlock(FeatureUnlockType.Quests).unlocked;
	}

	/// <summary>
	/// Events that can trigger progress increase
	/// </summary>
	/// <param name="keeperLevel">Keeper lervel.</param>
    public void RaisedKeeperLevel(int keeperLevel)
    {
		if(!CanUpdateQuests())
		{
			return;
		}

		List<Quest> quests = GetQuestsByCondition(QuestCondition.ReachKeeperLevel);
        foreach (Quest quest in quests)
        {
			quest.SetProgress(keeperLevel);
        }

        PostUpdate();
    }

	public void HeroLevelUp(Hero levelUpHero)
	{
		if(!CanUpdateQuests())
		{
			return;
		}

		// Each level up adds one to HeroLevelUp quests before the roster-wide counts are worked
		// out.
		IncProgress(QuestCondition.HeroLevelUp);

		List<Quest> quests = GetQuestsByCondition(QuestCondition.TrainMultipleHeroesToLevel);

		// With hero levels 20, 55 and 60, numCompleted becomes 2 and highestLevel becomes 60.
		int targetLevel = 50;
		int numCompleted = 0;
		int highestLevel = 0;

		foreach(Hero checkHero in PlayerProfile.Instance.heroes)
		{
			highestLevel = Mathf.Max(highestLevel, checkHero.level);

			if(checkHero.level >= targetLevel)
			{
				numCompleted++;
			}
		}

		foreach (Quest quest in quests)
		{
			quest.SetProgress(numCompleted);
		}
		
		SetProgress(QuestCondition.TrainHeroToLevel, highestLevel);
		
		PostUpdate();
	}

	public void UpdateHeroStats()
	{
		if(!CanUpdateQuests())
		{
			return;
		}

		// Soul skills are excluded both from the highest level and from the maxed check.
		int highestSkill = 0;
		int numMaxed = 0;
		foreach(Hero checkHero in PlayerProfile.Instance.heroes)
		{
			foreach(Skill skill in checkHero.skills)
			{
				if(skill.skillDef.skillType == SkillType.Soul)
				{
					continue;
				}

				highestSkill = Mathf.Max(highestSkill, skill.level);
			}
			
			// A hero with fewer than nine skills never counts as maxed, even if every skill it has
			// is at max level.
			if(checkHero.skills.Count >= 9)
			{
				bool allMaxed = true;
				foreach(Skill skill in checkHero.skills)
				{
					if(skill.skillDef.skillType == SkillType.Soul)
					{
						continue;
					}

					if(!skill.IsMaxLevel())
					{
						allMaxed = false;
						break;
					}
				}
				
				if(allMaxed)
				{
					numMaxed++;
				}
			}
		}
		
		SetProgress(QuestCondition.TrainSkillToLevel, highestSkill);
		SetProgress(QuestCondition.MaxHeroActiveAndPassiveSkills, numMaxed);
		PostUpdate();
	}
	
	public void TrainHeroTP(UnitCode unitCode, int tp)
	{
		if(!CanUpdateQuests())
		{
			return;
		}
	}

	/// <summary>
	/// Builds a new list on each call, reading each quest's definition.
	/// </summary>
	List<Quest> GetQuestsByCondition(QuestCondition condition)
	{
		List<Quest> results = new List<Quest>();

		foreach (Quest quest in allQuests)
		{
			if(quest.QuestDef.condition == condition)
			{
				results.Add(quest);
			}
		}

		return results;
	}

	/// <summary>
	/// Adds progressCount, which defaults to 1, to every quest with the condition.
	/// </summary>
	void IncProgress(QuestCondition condition, int progressCount = 1)
	{
		List<Quest> quests = GetQuestsByCondition(condition);
		foreach (Quest quest in quests)
		{
			quest.IncProgress(progressCount);
		}
	}

	void IncCraftWASDProgress(QuestCondition condition, int itemLevel, int progressCount =1)
	{
		List<Quest> quests = GetQuestsByCondition(condition);
		foreach (Quest quest in quests)
		{
			// conditionParams[0] is the minimum item level; an item of level 10 gives no progress
			// to a quest expecting 12.
			int expectedLevel = quest.QuestDef.conditionParams[0];
			int targetStat = quest.QuestDef.conditionParams.Count >= 2 ? quest.QuestDef.conditionParams[1] : 0;

			if(itemLevel >= expectedLevel)
			{
				quest.IncProgress(progressCount);
			}
		}
	}

	/// <summary>
	/// Gives every matching quest the same absolute value, which defaults to 1.
	/// </summary>
	void SetProgress(QuestCondition condition, int progressCount = 1)
	{
		List<Quest> quests = GetQuestsByCondition(condition);
		foreach (Quest quest in quests)
		{
			quest.SetProgress(progressCount);
		}
	}

	public void WinAdventure(AdventureDef adventure, Difficulty difficulty, List<TeamMemberDef> party)
	{
		if(!CanUpdateQuests())
		{
			return;
		}

		List<Quest> quests = GetQuestsByCondition(QuestCondition.WinAdventures);
		foreach (Quest quest in quests)
		{
			QuestDef def = quest.QuestDef;
			// Quests whose definition rejects the party are skipped, so one win can count for some
			// WinAdventures quests and not others.
			if (!def.PassesPartyTest(party))
				continue;
			quest.IncProgress();
		}
		
		PostUpdate();
	}

	public void EnchantEquipment()
	{
		if(!CanUpdateQuests())
		{
			return;
		}

		IncProgress(QuestCondition.Enchant);
		PostUpdate();
	}

	public void AttackedTower()
	{
		if(!CanUpdateQuests())
		{
			return;
		}

		IncProgress(QuestCondition.AttackTower);
		PostUpdate();
	}

	public void CraftArmorSet(int armorLevel)
	{
		if(!CanUpdateQuests())
		{
			return;
		}

		// Each craft counts toward both the type-specific condition and the shared CraftWASD
		// condition.
		IncProgress(QuestCondition.CraftArmorSets);

		IncCraftWASDProgress(QuestCondition.CraftWASD, armorLevel);

		PostUpdate();
	}

	public void CraftDefense(int defenseLevel)
	{
		if(!CanUpdateQuests())
		{
			return;
		}

		IncProgress(QuestCondition.CraftDefenses);

		IncCraftWASDProgress(QuestCondition.CraftWASD, defenseLevel);

		PostUpdate();
	}

	public void CraftWeapon(int weaponLevel)
	{
		if(!CanUpdateQuests())
		{
			return;
		}

		IncProgress(QuestCondition.CraftWeapons);

		IncCraftWASDProgress(QuestCondition.CraftWASD, weaponLevel);

		PostUpdate();
	}

	public void HeroHired()
	{
		if(!CanUpdateQuests())
		{
			return;
		}

		IncProgress(QuestCondition.HireHero);
		PostUpdate();
	}

	public void HeroAdded(Hero hero, int heroCount)
	{
		if(!CanUpdateQuests())
		{
			return;
		}

		// The roster size is set as an absolute value, not added.
		SetProgress(QuestCondition.IncreaseHeroRosterTo, heroCount);
		PostUpdate();
	}

	public void UsedSkillScroll()
	{
		if(!CanUpdateQuests())
		{
			return;
		}

		IncProgress(QuestCondition.UseSkillScroll);
		PostUpdate();
	}

	public void HeroPlacedInTower()
	{
		if(!CanUpdateQuests())
		{
			return;
		}

		IncProgress(QuestCondition.PlaceTowerHero);
		PostUpdate();
	}

	public void RaidGold()
	{
		if(!CanUpdateQuests())
		{
			return;
		}

		IncProgress(QuestCondition.RaidGold);
		PostUpdate();
	}

	public void RaidBoss()
	{
		if(!CanUpdateQuests())
		{
			return;
		}

		IncProgress(QuestCondition.RaidBoss);
		PostUpdate();
	}

	public void MonsterCaptured()
	{
		if(!CanUpdateQuests())
		{
			return;
		}

		IncProgress(QuestCondition.CaptureMonsters);
		PostUpdate();
	}

	public void JoinedAGuild()
	{
		if(!CanUpdateQuests())
		{
			return;
		}

		IncProgress(QuestCondition.JoinAGuild);
		PostUpdate();
	}

	public void MaxedHeroActiveAndPassiveSkills()
	{
		if(!CanUpdateQuests())
		{
			return;
		}

		IncProgress(QuestCondition.MaxHeroActiveAndPassiveSkills);
		PostUpdate();
	}

	/// <summary>
	/// Has no CanUpdateQuests check. An artisan type other than the three listed only triggers the
	/// refresh below, and that refresh does not call PostUpdate itself.
	/// </summary>
	public void TrainArtisan(Artisan artisan)
	{
		if(artisan.type == ArtisanType.blacksmith)
		{
			IncProgress(QuestCondition.TrainBlacksmithToLevel);
			PostUpdate();
		}
		else if(artisan.type == ArtisanType.alchemist)
		{
			IncProgress(QuestCondition.TrainAlchemistToLevel);
			PostUpdate();
		}
		else if(artisan.type == ArtisanType.engineer)
		{
			IncProgress(QuestCondition.TrainEngineerToLevel);
			PostUpdate();
		}

		RefreshTrainAllArtisansToLevel ();
	}

	public void RefreshTrainAllArtisansToLevel()
	{
		// Bugzid: Count num of artisans max level
		List<Artisan> artisans = PlayerProfile.Instance.crafting.GetAllArtisans();

		// The count of artisans at level 50 or above becomes the absolute progress of
		// TrainAllArtisansToLevel.
		int targetLevel = 50;
		int numCompleted = 0;
		
		foreach(Artisan checkArtisan in artisans)
		{
			if(checkArtisan.level >= targetLevel)
			{
				numCompleted++;
			}
		}

		SetProgress(QuestCondition.TrainAllArtisansToLevel, numCompleted);
	}

	/// <summary>
	/// This method and the ones down to LoggedIn do not check CanUpdateQuests.
	/// </summary>
	public void LevelUpFeastHall()
	{
		IncProgress(QuestCondition.FeastHallLevel);
		PostUpdate();
	}

	public void CatacombWon()
	{
		IncProgress(QuestCondition.DefeatCatacombs);
		PostUpdate();
	}

	public void WizardTowerWon()
	{
		IncProgress(QuestCondition.DefeatWizardTower);

		// Bugzid: Clear Wizard Tower Prisons
		Quest quest = GetQuest(QuestCode.WizardTowerPower);
		// Runs only while the WizardTowerPower quest is active and unfinished; an event score of 3
		// sets ClearWizardTower progress to 4.
		if(quest.Active && quest.progressPercent < 1.0f)
		{
			GameEvent gEvent = PlayerProfile.Instance.gameEventManager.GetActiveGameEvent(SKUEventType.WizardsTower);
			SetProgress(QuestCondition.ClearWizardTower, (int)gEvent.score+1);
		}

		PostUpdate();
	}

	public void UsedPotion()
	{
		IncProgress(QuestCondition.UsePotion);
		PostUpdate();
	}

	public void HostedFeast()
	{
		IncProgress(QuestCondition.HostFeast);
		PostUpdate();
	}

	public void CampaignComplete(int campID, Difficulty diff)
	{
		List<Quest> quests = GetQuestsByCondition(QuestCondition.DefeatCampaign);
		foreach (Quest quest in quests)
		{
			// conditionParams[1] is the campaign id and conditionParams[2] is the difficulty as an
			// integer; PostUpdate runs once for each matching quest and not at all when none
			// match.
			int itemID = quest.QuestDef.conditionParams[1];
			int checkDiff = quest.QuestDef.conditionParams[2];

			Difficulty difficulty = (Difficulty) checkDiff;

			if (itemID == campID && difficulty == diff)
			{
				quest.IncProgress();
				PostUpdate();
			}		
		}
	}

	public void LoggedIn()
	{
		IncProgress(QuestCondition.LoggedIn);
		PostUpdate();
	}

	/// <summary>
	/// Like most event methods, this checks CanUpdateQuests, adds one to its condition and raises
	/// the update.
	/// </summary>
	public void WonHeroBattle()
	{
		if(!CanUpdateQuests())
		{
			return;
		}

		IncProgress(QuestCondition.HeroBattleVictory);
		PostUpdate();
	}

	public void FindLootForHero()
	{
		if(!CanUpdateQuests())
		{
			return;
		}

		IncProgress(QuestCondition.FindLootForHero);
		PostUpdate();
	}

	public void CombineItems()
	{
		if(!CanUpdateQuests())
		{
			return;
		}

		IncProgress(QuestCondition.CombineItems);
		PostUpdate();
	}

	public void LearnCraftingRecipe()
	{
		if(!CanUpdateQuests())
		{
			return;
		}

		IncProgress(QuestCondition.CraftingRecipe);
		PostUpdate();
	}
}
