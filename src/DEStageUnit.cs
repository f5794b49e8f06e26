/*
 * Places one unit on the stage grid and, given that unit's DEUnit definition, builds the
 * TeamMemberDef used in play, including equipment and skill levels.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

[System.Serializable]
public class DEStageUnit
{
	public int unitID;
	public int row;
	public int column;	
	public int unitLevel = 1;

	public DEStageUnit()
	{

	}

	public DEStageUnit Clone()
	{
		DEStageUnit newUnit = new DEStageUnit();
		newUnit.unitID = unitID;
		newUnit.unitLevel = unitLevel;
		newUnit.row = row;
		newUnit.column = column;
		return newUnit;
	}

	/// <summary>
	/// Enchant levels start at zero. Soul skills use the unit's starLevel as their level. Every
	/// other skill uses the level that GameConstantsDef gives for the unit type at this stage
	/// level. Disabled skills are skipped. Custom skills are added under SkillCode.Custom with a
	/// freshly built asset.
	/// </summary>
	public TeamMemberDef CreateTeamMember(DEUnit unit)
	{
		TeamMemberDef member = new TeamMemberDef();
		member.SetUnitAsset(unit.CreateUnitAsset());
		member.row = row;
		member.column = column;
		member.unitCode = unit.baseUnitCode;
		member.skills = new List<SkillLevelDef>();
		member.level = unitLevel;
		member.hp = -1;
		member.skin = unit.skin;
		member.weapon = new Weapon();
		member.weapon.weaponCode = unit.weaponCode;
		member.weapon.Level = unit.weaponLevel;
		member.weapon.enchantLevel = 0;
		member.weapon.enchanterLevel = 0;
		member.armorSet = new Armor();
		member.armorSet.armorSetCode = unit.armorSetCode;
		member.armorSet.Level = unit.armorSetLevel;
		member.armorSet.enchantLevel = 0;
		member.armorSet.enchanterLevel = 0;

		int baseSkillLevel = GameConstantsDef.Instance.GetUnitSkillLevel(unit.BaseUnitAsset.unitType, unitLevel);
		int starLevel = unit.starLevel;
		foreach(var skill in unit.baseSkills)
		{
			if(skill.enabled)
			{
				member.skills.Add(new SkillLevelDef(skill.skillCode, skill.SkillAsset.skillType == SkillType.Soul ? starLevel:  baseSkillLevel, skill.SkillAsset));
			}
		}
		foreach(var skill in unit.skills)
		{
			if(skill.enabled)
			{
				member.skills.Add(new SkillLevelDef(SkillCode.Custom, skill.BaseSkillAsset.skillType == SkillType.Soul ? starLevel:  baseSkillLevel, skill.CreateSkillAsset()));
			}
		}
		return member;
	}
	
	/// <summary>
	/// unitID and unitLevel are written as 16-bit values and row and column as single bytes, so
	/// values outside those ranges do not round-trip. Read uses the same order.
	/// </summary>
	public void Write(BinaryWriter writer)
	{
		writer.Write((short)unitID);
		writer.Write((short)unitLevel);
		writer.Write((byte)row);
		writer.Write((byte)column);
	}
	public void Read(BinaryReader reader, int version)
	{
		unitID = reader.ReadInt16();
		unitLevel = reader.ReadInt16();
		row = reader.ReadByte();
		column = reader.ReadByte();
	}
}
