/*
 * Holds a hero's progression on top of Unit: experience level, soul level and soul experience,
 * five skill slots, skins and lifetime stats. InitDataDef and InitSkillDefs repair loaded or new
 * data so that the slot list, the normal skin, soul skill levels and isOn flags agree, and
 * AssignSkill keeps isOn in step with the slots afterward. Thresholds and bonuses come from
 * DataAsset.Instance, and progress is reported to Secure.PlayerProfile.Instance, which also stores
 * the soul stone count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using CodeStage;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;

[Serializable]
public class Hero : Unit
{
	public static int HeroMaxLevel = 0;
	public static int NumberOfSkills;
	public static int NumberOfActiveSkills;
	public static int NumberOfPassiveSkills;
	public static int NumberOfOnActiveSkills;
	public static int NumberOfOnPassiveSkills;
	public bool isOwned = true;

	public ObscuredInt soulLevel;
	public ObscuredInt soulExperience;
	public HeroStats lifetimeStats;

	public List<Skin> skins;
	public UnitSkin equippedSkin;

	public List<SkillCode> assignedSkills;

	public Hero()
	{

	}

	[JsonIgnore]
	public override Sprite Icon { get { return unitAsset.GetIcon(equippedSkin); } }

	[JsonIgnore]
	public int soulStones { get { return Secure.PlayerProfile.Instance.GetSoulStoneQty(unitCode); } set { Secure.PlayerProfile.Instance.SetSoulStones(unitCode, value); } }

	public void InitNew(UnitCode unitCode, UnitAsset unitAsset)
	{
		InitNew(UnitType.Hero, unitCode, unitAsset);

		soulLevel = 1;
		// Needs skills filled and assignedSkills holding its slots by the time the base InitNew
		// returns; the first skill then starts at level 1, switched on and placed in slot 0.
		skills[0].level = 1;
		skills[0].isOn = true;
		assignedSkills[0] = skills[0].skillCode;

		foreach (Skill skill in skills)
		{
			if (skill.skillDef.skillType == SkillType.Soul)
			{
				skill.level = 1;
				skill.isOn = true;
			}
		}
	}

	public override void InitDataDef(UnitAsset unitAsset, DataAsset data = null)
	{
		if (data == null)
		{
			data = DataAsset.Instance;
		}

		base.InitDataDef(unitAsset, data);

		uid = (int)unitCode;
		// A list of any other length is discarded and replaced by five empty slots, losing earlier
		// assignments.
		if (assignedSkills == null || assignedSkills.Count != 5)
		{
			assignedSkills = new List<SkillCode>();
			for (int i = 0; i < 5; i++)
			{
				assignedSkills.Add(SkillCode.None);
			}
		}

		if (lifetimeStats == null)
		{
			lifetimeStats = new HeroStats();
		}

		if (skins == null)
		{
			skins = new List<Skin>();
		}

		Skin normalSkin = skins.Find(skin => skin.skinType == UnitSkin.Normal);
		if (normalSkin == null)
		{
			normalSkin = new Skin(UnitSkin.Normal);
			skins.Add(normalSkin);
		}

		// The normal skin is always present and marked purchased and seen, whether it was loaded
		// or just created.
		normalSkin.purchased = true;
		normalSkin.seen = true;
		foreach (Skin skin in skins)
		{
			skin.InitDataDef(this, data);
		}

		if (skins.Find(skin => skin.skinType == equippedSkin) == null)
		{
			equippedSkin = UnitSkin.Normal;
		}
	}

	protected override void InitSkillDefs()
	{
		base.InitSkillDefs();

		if (lifetimeStats == null)
		{
			lifetimeStats = new HeroStats();
		}

		if (skills.Count != NumberOfSkills)
		{
			Debug.LogWarning("Hero: " + unitCode + " does not have the correct number of skills imported, please check data.");
		}

		if (skills.Count == 0 || skills[0] == null)
		{
			Debug.LogWarning("No skills?");
		}

		if (skills[0].level == 0)
		{
			skills[0].level = 1;
		}

		foreach (Skill s in skills)
		{
			if (s.skillDef.skillType == SkillType.Soul)
			{
				// Soul skills always track soulLevel and are always switched on, whatever was
				// saved.
				if (s.level != soulLevel)
				{
					s.level = soulLevel;
				}

				if (!s.isOn)
				{
					s.isOn = true;
				}
			}
		}

		if (assignedSkills == null)
		{
			assignedSkills = new List<SkillCode>();
			for (int i = 0; i < 5; i++)
			{
				assignedSkills.Add(SkillCode.None);
			}

			assignedSkills[0] = skills[0].skillCode;
		}

		// If none of the first three slots holds a skill, the first skill is put in slot 0.
		if (GetNumOfAssignedActiveSkills() < 1)
		{
			assignedSkills[0] = skills[0].skillCode;
		}

		foreach (Skill skill in skills)
		{
			// isOn is rebuilt from the slots: non-soul skills are switched off first and back on
			// only when assigned, so a stale saved flag cannot survive.
			if (skill.skillDef.skillType != SkillType.Soul)
			{
				skill.isOn = false;
			}

			if (SkillAssigned(skill.skillCode))
			{
				skill.isOn = true;
			}
		}

		//Gone to max level but didn't add all the XP to it from Scrolls
		foreach (Skill skill in skills)
		{
			if (skill.IsMaxLevel())
			{
				// A maxed skill keeps exactly its top level's XP requirement and no pending XP,
				// the same state Skill.AddXP leaves.
				skill.xp = skill.GetXPForLevel();
				skill.pendingXP = 0;
			}
		}
	}

	public void AddExperience(int amount)
	{
		if ((int)level >= HeroMaxLevel)
		{
			Debug.LogWarning("Hero: AddExperience(): Trying to add experience to a hero that is already at max level, check your conditions.");
			return;
		}

		experience += amount;
		int expNeeded = GetExperienceForNextLevel();
		// At most one level is gained per call. With 100 needed and 80 held, adding 50 leaves 30
		// and one level up; any surplus beyond that waits for the next call.
		if (experience >= expNeeded)
		{
			experience -= expNeeded;
			LevelUp();
		}
	}

	private void LevelUp()
	{
		// The level is raised before points, quests and analytics are told, so each of them sees
		// the new level.
		Level++;
		SoundManager.PlaySFX(AudioEffectType.UI_LEVELUP);
		int heroicPoints = DataAsset.Instance.def.heroicData.GetHeroicPoints(HeroicPointsType.LevelUpHero).points;
		Secure.PlayerProfile.Instance.heroicMissions.AddPendingPoints(heroicPoints);
		Secure.PlayerProfile.Instance.quests.HeroLevelUp(this);
		Singleton<AnalyticsManager>.singleton.levelUpHero(unitAsset.unitCode.ToString(), Level);
	}

	public int GetExperienceForNextLevel()
	{
		if ((int)level >= HeroMaxLevel)
		{
			// int.MaxValue at the cap keeps experience from ever reaching the threshold.
			return int.MaxValue;
		}

		// The threshold comes from the training point table for the level being reached, level +
		// 1.
		return DataAsset.Instance.def.formulas.GetHeroTraniningPoints(level + 1).tpRequired;
	}

	public int GetExperienceRemainingToLevel()
	{
		return GetExperienceForNextLevel() - experience;
	}

	public int GetNumOfAssignedActiveSkills()
	{
		int amountSetToNone = 0;
		if (assignedSkills[0] == SkillCode.None)
		{
			amountSetToNone += 1;
		}

		if (assignedSkills[1] == SkillCode.None)
		{
			amountSetToNone += 1;
		}

		if (assignedSkills[2] == SkillCode.None)
		{
			amountSetToNone += 1;
		}

		// Only the first three slots are counted and the last two are ignored; slots [A, None, B,
		// C, D] give 2.
		return 3 - amountSetToNone;
	}

	public bool SkillAssigned(SkillCode skillCode)
	{
		// Searches all five slots, so a skill in slot 3 or 4 also counts as assigned.
		for (int i = 0; i < 5; i++)
		{
			if (assignedSkills[i] == skillCode)
			{
				return true;
			}
		}

		return false;
	}

	public SkillCode GetAssignedSkill(AssignedSlot slot)
	{
		return assignedSkills[(int)slot];
	}

	public int GetAssignedSlot(Skill skill)
	{
		SkillCode skillCode = skill.skillCode;
		foreach (SkillCode code in assignedSkills)
		{
			if (skillCode == code)
			{
				return assignedSkills.IndexOf(skillCode);
			}
		}

		// An unassigned skill also yields 0, the same value as a skill in slot 0.
		return 0;
	}

	public void AssignSkill(AssignedSlot slot, SkillCode skillCode)
	{
		SkillCode existingSkill = assignedSkills[(int) slot];
		// Reassigning the same code does nothing. Otherwise the previous occupant is switched off
		// and the new skill switched on, with isOn written directly, so Skill.OnChangedEvent does
		// not fire.
		if (existingSkill == skillCode)
		{
			return;
		}

		Skill oldSkill = GetSkill(existingSkill);
		if (oldSkill != null)
		{
			oldSkill.isOn = false;
		}

		assignedSkills[(int) slot] = skillCode;

		oldSkill = GetSkill(skillCode);
		if (oldSkill != null)
		{
			oldSkill.isOn = true;
		}
	}

	public List<Skill> GetUnassignedSkills(SkillType skillType)
	{
		List<Skill> skillsToReturn = new List<Skill>();

		foreach (Skill skill in skills)
		{
			if (skill.skillDef.skillType == skillType)
			{
				// Only skills of the given type with a level above 0 that are switched off are
				// returned.
				if ((int) skill.level > 0)
				{
					if (!skill.isOn)
					{
						skillsToReturn.Add(skill);
					}
				}
			}
		}

		return skillsToReturn;
	}

	public SkillCode FindAvailableSkill(SkillType skillType)
	{
		foreach (Skill skill in skills)
		{
			if (skill.skillDef.skillType == skillType)
			{
				if (!skill.isOn && (int) skill.level > 0)
				{
					return skill.skillCode;
				}
			}
		}

		return SkillCode.None;
	}

	public bool HasSkillScrolls()
	{
		foreach (Skill s in skills)
		{
			if (Secure.PlayerProfile.Instance.HasSkillScroll(s.skillCode))
			{
				return true;
			}
		}

		return false;
	}

	public bool HasUnassignedScroll(SkillType skillType)
	{
		foreach (Skill s in skills)
		{
			// Only switched-off skills of the given type count, and only when the profile holds a
			// scroll for them.
			if (s.skillDef.skillType != skillType)
			{
				continue;
			}

			if (s.isOn)
			{
				continue;
			}

			if (Secure.PlayerProfile.Instance.HasSkillScroll(s.skillCode))
			{
				return true;
			}
		}

		return false;
	}

	public void AddSoulExperience(int amount)
	{
		if (IsMaxSoulLevel())
		{
			Debug.LogWarning("Hero: AddSoulExperience(): Trying to add experience to a hero that is already at max level, check your conditions.");
			return;
		}

		// No level-up happens here; soul experience just accumulates until SoulLevelUp spends it.
		soulExperience += amount;
	}

	public delegate void SoulLevelChangedEventHandler(int newSoulLevel);

	public event SoulLevelChangedEventHandler SoulLevelChangedEvent;

	public void SoulLevelUp(bool sendSoulLevelChangedEvent = true)
	{
		int soulStonesNeeded = GetSoulExperienceForNextLevel();
		// Only soulExperience counts here; soul stones held in the profile are not drawn on,
		// unlike CouldPromoteToNextSoulLevel.
		if (soulExperience < soulStonesNeeded)
		{
			Debug.LogWarning("Hero: SoulLevelUp(): Trying to soul level up a hero that doesnt have enough soulxp to soullevel.");
			return;
		}

		soulExperience -= soulStonesNeeded;
		soulLevel++;

		foreach (Skill s in skills)
		{
			if (s.skillDef.skillType == SkillType.Soul)
			{
				// SetLevel raises each soul skill's LevelChangedEvent without the analytics and
				// points that Skill's own level-ups send.
				s.SetLevel(soulLevel);
			}
		}

		int heroicPoints = DataAsset.Instance.def.heroicData.GetHeroicPoints(HeroicPointsType.PromoteAhero).points;
		Secure.PlayerProfile.Instance.heroicMissions.AddPendingPoints(heroicPoints);
		if (sendSoulLevelChangedEvent && SoulLevelChangedEvent != null)
		{
			SoulLevelChangedEvent(soulLevel);
		}
	}

	public int GetSoulExperienceForNextLevel()
	{
		return DataAsset.Instance.def.formulas.soulStone.GetSoulStonesForSoulLevel(soulLevel + 1);
	}

	public int GetSoulExperienceRemainingToLevel()
	{
		return GetSoulExperienceForNextLevel() - soulExperience;
	}

	public int GetCostForNextSoulLevel()
	{
		return DataAsset.Instance.def.formulas.soulStone.GetCostForSoulLevel(soulLevel + 1);
	}

	public bool IsMaxSoulLevel()
	{
		return soulLevel >= DataAsset.Instance.def.formulas.soulStone.MaxSoulLevel;
	}

	public bool CouldPromoteToNextSoulLevel()
	{
		if (IsMaxSoulLevel())
		{
			return false;
		}

		int numberOfSoulStonesNeeded = GetSoulExperienceForNextLevel();
		// Counts stones already in the profile as well: with 50 needed, 20 soul experience and 30
		// stones, promotion is possible.
		return soulExperience + soulStones >= numberOfSoulStonesNeeded;
	}

	public override int MaxHPBonus()
	{
		// The soul-level bonus from the formulas table is added on top of the Unit's own bonus.
		return base.MaxHPBonus() + DataAsset.Instance.def.formulas.soulStone.GetAccumulatedSoulBonusHP(soulLevel);
	}

	public override float AttackBonus()
	{
		return base.AttackBonus() + DataAsset.Instance.def.formulas.soulStone.GetAccumulatedSoulBonusAttack(soulLevel);
	}

	public override float DefenceBonus()
	{
		return base.DefenceBonus() + DataAsset.Instance.def.formulas.soulStone.GetAccumulatedSoulBonusDefence(soulLevel);
	}
	public void GiftSkin(UnitSkin skinType)
	{
		Skin skin = skins.Find(s => s.skinType == skinType);
		if (skin == null)
		{
			skin = new Skin(skinType);
			skin.InitDataDef(this, DataAsset.Instance);
			skins.Add(skin);
		}

		skin.Purchase();
	}

	public List<Skin> GetSkinsToChooseFromOrPurchase()
	{
		List<Skin> skinsToReturn = new List<Skin>();

		foreach(Skin skin in skins)
		{
			if(skin.purchased)
			{
				skinsToReturn.Add(skin);
				continue;
			}

			if(skin.skinSale != null)
			{
				// An unpurchased skin shows only while its sale persists or is active; unpurchased
				// skins with no sale are left out.
				if(skin.skinSale.persist || skin.skinSale.IsActive())
				{
					skinsToReturn.Add(skin);
					continue;
				}
			}
		}

		return skinsToReturn;
	}

	public void CheckSKUSkins()
	{
		List<SKUSkinSale> availableSales = SKUSettings.Instance.GetSkinsAvailableToBuy(unitCode);
		Dictionary<UnitSkin, SKUSkinSale> saleByType = new Dictionary<UnitSkin, SKUSkinSale>();
		foreach(SKUSkinSale sale in availableSales)
		{
			foreach(UnitSkin skinType in sale.skins)
			{
				// When several sales list the same skin, the later sale in the list wins.
				saleByType[skinType] = sale;
			}
		}

		foreach(KeyValuePair<UnitSkin, SKUSkinSale> kvp in saleByType)
		{
			Skin skin = skins.Find(s => s.skinType == kvp.Key);
			if (skin == null)
			{
				skin = new Skin(kvp.Key);
				skin.InitDataDef(this, DataAsset.Instance);
				skins.Add(skin);
			}

			if(skin.purchased)
				continue;

			skin.InitSkuDef(kvp.Value);
		}
	}
}
