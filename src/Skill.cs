/*
 * Tracks one skill's level, XP, pending XP and on state for its owning unit, raising events on
 * changes. skillDef and unit are not serialized and must be set through InitDataDef before the XP
 * math runs. Thresholds come from the formulas table by level and the unit's rarity, with levels
 * capped at maxHeroSkillLevel.
 */
using System;
using System.Xml.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;

[Serializable]
public class Skill
{
	public static int maxHeroSkillLevel = 10;
	public delegate void LevelChangedEventHandler(int newLevel);
	public delegate void OnChangedEventHandler(bool isOn);
	public delegate void XPChangedEventHandler(int newXp);

	public SkillCode skillCode;
	public ObscuredInt level;
	public ObscuredInt xp;
	public bool isOn;

	[NonSerialized]
	[XmlIgnore]
	[JsonIgnore]
	public SkillAsset skillDef;

	[NonSerialized]
	[JsonIgnore]
	[XmlIgnore]
	public Unit unit;

	public ObscuredInt pendingXP = 0;

	public Skill()
	{

	}

	public static int SortByLevelAsc(Skill s1, Skill s2)
	{
		// Comparison suited to List.Sort; a negative result puts the lower level first.
		return (int)s1.level - (int)s2.level;
	}

	public static int SortByLevelDesc(Skill s1, Skill s2)
	{
		return (int)s2.level - (int) s1.level;
	}

	public void InitDataDef(SkillAsset skillDef, Unit owningUnit)
	{
		this.skillDef = skillDef;
		this.unit = owningUnit;
	}

	public string GetDescription(int characterLevel)
	{
		return skillDef.GetSkillDesc(characterLevel, level);
	}

	public string GetNextLevelDescription(int characterLevel)
	{
		return skillDef.GetSkillDesc(characterLevel, level + 1);
	}

	public SkillType GetSkillType()
	{
		return skillDef.skillType;
	}

	public event OnChangedEventHandler OnChangedEvent;

	public void SetOn(bool isOn)
	{
		// The event fires only on an actual change.
		if (this.isOn == isOn)
			return;

		this.isOn = isOn;
		if (OnChangedEvent != null)
		{
			OnChangedEvent(isOn);
		}
	}

	public void AddPendingXP(int amount)
	{
		if ((int) level >= maxHeroSkillLevel)
		{
			UnityEngine.Debug.LogWarning("Warning Skill: AddXPPoints called on a skill that was already max level, please check your conditions");
			return;
		}

		// Pending XP is only stored here and is not applied to the level, though GetFutureLevel
		// reads it.
		pendingXP += amount;
	}

	public event XPChangedEventHandler XPChangedEvent;

	public void AddXP(int amount)
	{
		if ((int)level >= maxHeroSkillLevel)
		{
			UnityEngine.Debug.LogWarning("Warning Skill: AddXP called on a skill that was already max level, please check your conditions");
			// Calling at the cap also clamps an overshot level back down to maxHeroSkillLevel.
			level = maxHeroSkillLevel;
			return;
		}

		xp += amount;
		int xpRequired = GetXPForLevel();
		while (xp >= xpRequired)
		{
			xp -= xpRequired;
			// When the level being reached is the top one, xp is parked at that level's
			// requirement and pending XP is cleared. From level 9, xp becomes GetXPToLevel(10),
			// and the loop stops after LevelUp.
			if (level + 1 >= maxHeroSkillLevel)
			{
				xp = GetXPForLevel();
				pendingXP = 0;
			}

			LevelUp();

			if (IsMaxLevel())
			{
				break;
			}

			xpRequired = GetXPForLevel();
		}

		if (XPChangedEvent != null)
		{
			XPChangedEvent(xp);
		}
	}

	public event LevelChangedEventHandler LevelChangedEvent;

	private void LevelUp()
	{
		level++;
		Singleton<AnalyticsManager>.singleton.levelUpSkill(skillDef.skillCode.ToString(), unit.unitAsset.unitCode.ToString(), level);
		int heroicPoints = DataAsset.Instance.def.heroicData.GetHeroicPoints(HeroicPointsType.LevelUpSkill).points;
		Secure.PlayerProfile.Instance.heroicMissions.AddPendingPoints(heroicPoints);
		Secure.PlayerProfile.Instance.quests.UpdateHeroStats();

		if (LevelChangedEvent != null)
		{
			// The sound plays only when a listener is subscribed.
			SoundManager.PlaySFX(AudioEffectType.UI_LEVELUP);
			LevelChangedEvent(level);
		}
	}

	public void SetLevel(int level)
	{
		// Sets the level directly, with no XP change, analytics or heroic points.
		this.level = level;
		if (LevelChangedEvent != null)
		{
			LevelChangedEvent(level);
		}
	}

	public int GetXPForLevel()
	{
		// Below the cap this is the XP for the next level; at the cap it is the top level's own
		// requirement.
		if ((int)level == maxHeroSkillLevel)
		{
			return DataAsset.Instance.def.formulas.skillData.GetXPToLevel(level, unit.Rarity);
		}

		return DataAsset.Instance.def.formulas.skillData.GetXPToLevel(level + 1, unit.Rarity);
	}

	public int GetPlatinumToLevel()
	{
		if ((int)level == maxHeroSkillLevel)
		{
			UnityEngine.Debug.LogWarning("Warning Skill: GetPlatinumToLevel() called on a skill that was already max level, please check your conditions");
			return int.MaxValue;
		}

		// Half the remaining XP, truncated: 100 needed and 35 held gives 32.
		return (int)((GetXPForLevel() - xp) / 2f);
	}

	public int GetXPRemainingToLevel()
	{
		return GetXPForLevel() - xp;
	}

	public bool IsMaxLevel()
	{
		return level >= maxHeroSkillLevel;
	}

	public float GetXPPerc()
	{
		if ((int)level == maxHeroSkillLevel)
		{
			return 1f;
		}
		return (float)xp / GetXPForLevel();
	}

	public int GetFutureLevel()
	{
		if (level >= maxHeroSkillLevel)
		{
			return maxHeroSkillLevel;
		}

		// Spends current plus pending XP one level at a time. With 30 held, 50 pending and steps
		// of 40 then 60 from level 3, the result is 4 with 40 left over.
		int futureXP = xp + pendingXP;

		int levelsAboveCurrentLevel = 0;
		while (true)
		{
			int xpToFutureLevel = DataAsset.Instance.def.formulas.skillData.GetXPToLevel(level + levelsAboveCurrentLevel + 1, unit.Rarity);
			if (futureXP >= xpToFutureLevel)
			{
				futureXP -= xpToFutureLevel;
				levelsAboveCurrentLevel++;
				if (level + levelsAboveCurrentLevel == maxHeroSkillLevel)
				{
					break;
				}
			}
			else
			{
				break;
			}
		}

		return level + levelsAboveCurrentLevel;
	}

	public int GetTotalXPFromScrolls()
	{
		int futureXp = 0;
		foreach (SkillScroll ss in Secure.PlayerProfile.Instance.skillScrolls)
		{
			if (ss.skillCode == skillCode)
			{
				for (int i = 0; i < ss.quantity; i++)
				{
					// Scroll values are added until the cap is reached, so the total can pass the
					// cap by part of one scroll: with a cap of 100 and 40-XP scrolls, it returns
					// 120.
					if (futureXp < GetXPForLevelCap())
					{
						futureXp += ss.GetXPValue();
					}

					if (futureXp >= GetXPForLevelCap())
					{
						return futureXp;
					}
				}
			}
		}
		return futureXp;
	}

	public int GetXPForLevelCap()
	{
		Hero h = Secure.PlayerProfile.Instance.GetHero(unit.unitCode);
		// The cap depends on the owning hero's soul level, looked up in the profile by unit code.
		int maxLevel = DataAsset.Instance.def.formulas.soulStone.GetSkillLevelCapForSoulLevel(h.soulLevel);
		return DataAsset.Instance.def.formulas.skillData.GetXPToLevel(maxLevel, unit.Rarity, level);
	}
}
