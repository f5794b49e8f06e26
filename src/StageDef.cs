/*
 * Holds an enemy stage: its team members, formation and an advancement level, with helpers that
 * add up levels, find a unit by row and column, and print the lineup. DifficultyClone builds a
 * fresh stage whose units get rebuilt skill lists chosen by unit type, then shares extra levels
 * among them in turn. Write and Read use a binary layout of formation, a one-byte unit count and
 * each unit; stageAdvLevel is not part of it. Init must run before units are added. InitGear binds
 * each unit's weapon and armor set to definitions taken from the player profile.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using Newtonsoft.Json;

[Serializable]
public class StageDef
{
	public List<TeamMemberDef>	units;
	public Formation			formation;
	public int					stageAdvLevel;




	public StageDef()
	{
	}


	/// <summary>
	/// Hidden units are skipped, unlike GetTotalTeamLevel, which counts every unit.
	/// </summary>
	public int SumUnitLevels()
	{
		int units = 0;
		foreach (TeamMemberDef unit in this.units)
			if (!unit.unitAsset.hiddenUnit)
				units += unit.level;

		return units;
	}


	/// <summary>
	/// The front row is row 0 and the back row is row 1; returns the first match, or null.
	/// </summary>
	public TeamMemberDef GetUnit(bool frontRow, int column)
	{
		foreach (TeamMemberDef unit in this.units)
			if (unit.row == (frontRow ? 0 : 1) && unit.column == column)
				return unit;

		return null;
	}


	public override string ToString()
	{
		string st = "Stage enemies:";
		foreach (TeamMemberDef unit in this.units)
			st += unit.ToString();

		return st;
	}


	public void Init()
	{
		// Replaces any existing list, so calling it on a filled stage drops its units.
		this.units = new List<TeamMemberDef>();
	}


	public int GetTotalTeamLevel()
	{
		int level = 0;
		foreach (TeamMemberDef unit in this.units)
		{
			level += unit.level;
		}
		return level;
	}


	public StageDef DifficultyClone(Difficulty difficulty, int additionalLevels)
	{
		StageDef stage = new StageDef();
		stage.Init();
		stage.stageAdvLevel = this.stageAdvLevel;

		foreach (TeamMemberDef unitDef in this.units)
		{
			// Read before the clone's list is cleared; a non-empty list means the stage data set
			// the skills itself.
			bool customizedSkills = unitDef.skills.Count > 0;

			TeamMemberDef newUnitDef = unitDef.Clone();
			newUnitDef.level = unitDef.level;
			// Emptied so the skills can be rebuilt below from the original unit's data.
			newUnitDef.skills.Clear();
			newUnitDef.skin = unitDef.skin;

			// Determine skill level based on unit level
			int skillLevel = 1;
			// Unit types not listed here keep skill level 1.
			switch (unitDef.unitAsset.unitType)
			{
				case UnitType.Monster:
					skillLevel = GameConstantsDef.Instance.GetMonsterSkillLevel(newUnitDef.level);
					break;
				case UnitType.Defense:
					skillLevel = GameConstantsDef.Instance.GetDefenseSkillLevel(newUnitDef.level);
					break;
				case UnitType.Hero:
					skillLevel = -1; // Not used
					break;
			}

			// Set skill levels
			UnitAsset unitAsset = newUnitDef.unitAsset;
			// Heroes copy each stage-defined skill with its own level, so a hero with no listed
			// skills ends up with none.
			if (unitDef.unitAsset.unitType == UnitType.Hero)
			{
				// Use skill levels defined in stageDef
				foreach (SkillLevelDef skillLevelDef in unitDef.skills)
				{
					SkillLevelDef newSkillLevelDef = new SkillLevelDef(skillLevelDef.skillCode, skillLevelDef.level, skillLevelDef.SkillAsset);
					if (customizedSkills)
					{
						if (skillLevelDef == null)
							newSkillLevelDef.level = 0;
						else
							newSkillLevelDef.level = skillLevelDef.level;
					}
					newUnitDef.skills.Add(newSkillLevelDef);
				}
			}
			else
			{
				if (customizedSkills)
				{
					// Use the skill levels defined in stageDef
					foreach (SkillLevelDef skillLevelDef in unitDef.skills)
					{
						// The constructor gets the type-based level, and then the stage-defined
						// level overwrites it.
						SkillLevelDef newSkillLevelDef = new SkillLevelDef(skillLevelDef.skillCode, skillLevel, skillLevelDef.SkillAsset);
						// Copy customized properties
						newSkillLevelDef.level = skillLevelDef.level;
						newUnitDef.skills.Add(newSkillLevelDef);
					}
				}
				else
				{
					// Use skill level based on unit level
					List <UnitSkillDef> skillDefs = unitAsset.GetAllSkillDefs();

					foreach (UnitSkillDef unitSkillDef in skillDefs)
					{
						// Every skill the asset defines gets the type-based level; for example, a
						// monster gets GetMonsterSkillLevel of its unit level.
						SkillLevelDef newSkillLevelDef = new SkillLevelDef(unitSkillDef.skillAsset.skillCode, skillLevel, unitSkillDef.skillAsset);

						newUnitDef.skills.Add(newSkillLevelDef);
					}
				}			
			}


			stage.units.Add(newUnitDef);
		}

		// Distribute additionalLevels among team members
		List<TeamMemberDef> teamClone = stage.units;
		// Runs after skill levels are set, so skills reflect the level before the bonus. For
		// example, with 3 units and 5 extra levels, units 0 and 1 gain 2 levels each and unit 2
		// gains 1.
		for (int i = 0; i < additionalLevels; i++)
		{
			teamClone[i % teamClone.Count].level++;
		}

		return stage;
	}




	public void Write(BinaryWriter writer)
	{
		writer.Write((Int32)this.formation);
		// The count is one byte, so a list longer than 255 units wraps, and Read would then take
		// fewer units than were written.
		writer.Write((byte)this.units.Count);
		foreach (TeamMemberDef unit in this.units)
		{
			unit.Write(writer);
		}
	}


	public static StageDef Read(BinaryReader reader)
	{
		StageDef stage = new StageDef();
		// Gives the stage an empty list before units are appended.
		stage.Init();

		stage.formation = (Formation)reader.ReadInt32();
		// Units 
		int countL = reader.ReadByte();
		for (int i = 0; i < countL; i++)
		{
			TeamMemberDef unit = TeamMemberDef.Read(reader);
			stage.units.Add(unit);
		}

		return stage;
	}

	public void InitGear()
	{
		// copy data from our profile to this stage - because this stage def is created from server 
		// initialize from our profile
		foreach (TeamMemberDef unit in units)
		{
            // Units with no weapon, or with WeaponCode.None, are skipped, so the profile is asked
            // only for real codes; armor sets follow the same rule.
            if (unit.weapon != null && unit.weapon.weaponCode != WeaponCode.None)
            {
                unit.weapon.InitDataDef(Secure.PlayerProfile.Instance.data.def.GetWeapon(unit.weapon.weaponCode));
            }

            if (unit.armorSet != null && unit.armorSet.armorSetCode != ArmorSetCode.NONE)
            {
                unit.armorSet.InitDataDef(Secure.PlayerProfile.Instance.data.def.GetArmorSet(unit.armorSet.armorSetCode));
            }

        }

	}

}
