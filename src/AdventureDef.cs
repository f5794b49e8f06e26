/*
 * Describes one adventure: its base stages, its rewards and prerequisites for each difficulty, and
 * localization keys built from locCode. Reward and prerequisite lookups search by difficulty, and
 * a missing entry is appended to the list and returned. Harder difficulties are built from
 * normalStages by cloning each stage with a monster level bonus that grows with the square root of
 * adventureLevel. PreReqDef pairs a difficulty with the adventure and difficulty that must be
 * completed first.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PreReqDef
{
	public Difficulty difficulty;

	public Difficulty preReqDiff;
	public int preReqAdvID;
}

[System.Serializable]
public class AdventureDef
{
	public string locCode;				//for language lookup
	public int advId;
	public int adventureLevel;
	public List<PreReqDef> preRequisites;		//these are the adventures required to be completed (on this difficulty) in order unlock this one on this difficulty

	public List<AdventureRewardDef> rewards;
	public List<StageDef> normalStages;

	public BackgroundType backgroundType = BackgroundType.Forest;

	public string AdventureNameLoc
	{
		get
		{
			// For locCode "Cave" this gives "Adventure.Cave.AdventureName", which AdventureName
			// then looks up in Localization.
			return "Adventure." + locCode + ".AdventureName";
		}
	}

	public virtual string AdventureName
	{
		get
		{
			return Localization.Instance.GetText(AdventureNameLoc); ;
		}
	}

	public string DescriptionLoc
	{
		get
		{
			return "Adventure." + locCode + ".Description";
		}
	}

	public virtual string Description
	{
		get
		{
			return Localization.Instance.GetText(DescriptionLoc); ;
		}
	}

	public UnitCode bossCode
	{
		get
		{
			// Only the last stage is searched, and the first boss there is returned. normalStages
			// must hold at least one stage or the index throws, and no boss gives UnitCode.None.
			StageDef finalStage = normalStages[normalStages.Count - 1];
			foreach (TeamMemberDef unit in finalStage.units)
			{
				if (unit.unitAsset.isBoss)
				{
					return unit.unitCode;
				}
			}
			return UnitCode.None;
		}
	}

	public LootSet GetLootSet(Difficulty difficulty)
	{
		// Returns the first reward matching the difficulty. When none exists, a new entry is
		// appended, so later calls return that same entry.
		foreach (AdventureRewardDef loot in rewards)
		{
			if (loot.difficulty == difficulty)
			{
				return loot.lootSet;
			}
		}

		//haven't found it? createit
		AdventureRewardDef newLoot = new AdventureRewardDef();
		newLoot.Reset();
		newLoot.difficulty = difficulty;
		rewards.Add(newLoot);
		return newLoot.lootSet;
	}

	public AdventureRewardDef GetReward(Difficulty difficulty)
	{
		foreach (AdventureRewardDef loot in rewards)
		{
			if (loot.difficulty == difficulty)
			{
				return loot;
			}
		}

		//haven't found it? createit
		AdventureRewardDef newLoot = new AdventureRewardDef();
		newLoot.Reset();
		newLoot.difficulty = difficulty;
		rewards.Add(newLoot);
		return newLoot;
	}

	public PreReqDef GetPreReq(Difficulty difficulty)
	{
		// As with GetReward, a missing difficulty gets a new entry appended, with preReqDiff None
		// and preReqAdvID -1.
		foreach (PreReqDef preReq in preRequisites)
		{
			if (preReq.difficulty == difficulty)
			{
				return preReq;
			}
		}

		//haven't found it? createit
		PreReqDef newPreReq = new PreReqDef();
		newPreReq.difficulty = difficulty;
		newPreReq.preReqDiff = Difficulty.None;
		newPreReq.preReqAdvID = -1;
		preRequisites.Add(newPreReq);
		return newPreReq;
	}

	public int GetStageCount()
	{
		return normalStages.Count;
	}

	private float GetAdditionalMonsterLevelsF(Difficulty difficulty)
	{
		switch (difficulty)
		{
			case Difficulty.Normal:
				return 0f;
			case Difficulty.Hard:
				// For adventureLevel 16, Hard adds sqrt(16)*7 = 28 monster levels and Extreme adds
				// 60. Any other value logs an error and adds 0.
				return Mathf.Sqrt(adventureLevel) * 7;
			case Difficulty.Extreme:
				return Mathf.Sqrt(adventureLevel) * 15;
		}
		Debug.LogError("GetAdditionalLevels " + difficulty.ToString());
		return 0f;
	}

	public TeamMemberDef GetBoss()
	{
		// Unlike bossCode, this scans every stage in order and returns null when no boss is found.
		foreach (StageDef stage in this.normalStages)
		{
			foreach (TeamMemberDef tm in stage.units)
			{
				if (tm.unitAsset.isBoss)
				{
					return tm;
				}
			}
		}
		return null;
	}

	public int GetAdditionalMonsterLevels(Difficulty difficulty)
	{
		// Truncates toward zero, so level 10 on Hard gives 22.14 and then 22.
		return (int)GetAdditionalMonsterLevelsF(difficulty);
	}

	public List<StageDef> CreateStages(Difficulty difficulty)
	{
		// The bonus is computed once and applied to every stage clone, and a new list is returned.
		int levelAdjust = GetAdditionalMonsterLevels(difficulty);
		List<StageDef> stages = new List<StageDef>();

		foreach (StageDef stage in normalStages)
		{
			StageDef diffStage = stage.DifficultyClone(difficulty, levelAdjust);
			stages.Add(diffStage);
		}
		return stages;
	}

	private void InitReward(Difficulty difficulty)
	{
		AdventureRewardDef reward = new AdventureRewardDef();
		reward.Reset();
		reward.difficulty = difficulty;
		this.rewards.Add(reward);
	}

	public void Init()
	{
		// Replaces all three lists with empty ones. The lookup methods iterate these lists, so
		// they must not be null.
		this.normalStages = new List<StageDef>();
		this.preRequisites = new List<PreReqDef>();
		this.rewards = new List<AdventureRewardDef>();
	}

	private float GetAdventuresLevelsF(Difficulty difficulty)
	{
		switch (difficulty)
		{
			case Difficulty.Normal:
				return 0f;
			case Difficulty.Hard:
				return Mathf.Sqrt(this.adventureLevel) * 4;
			case Difficulty.Extreme:
				return Mathf.Sqrt(this.adventureLevel) * 10;
		}
		Debug.LogError("GetAdditionalLevels " + difficulty.ToString());
		return 0f;
	}

	public int GetAdventureLevel(Difficulty mode)
	{
		int advLevel = this.adventureLevel;

		if (mode == Difficulty.Normal) return advLevel;

		float additional = GetAdventuresLevelsF(mode);
		// The adventure level uses a smaller bonus, quartered and rounded. Level 16 on Hard gives
		// 16/4 + 0.5 = 4.5, truncated to 4, for a result of 20; Extreme gives 40/4 + 0.5 = 10.5,
		// for 26.
		return advLevel + (int)((additional / 4.0f) + 0.5f);
	}
}
