/*
 * Marks one skill inherited from a base unit as enabled or disabled, and looks up its SkillAsset
 * and animator controller from the skill code when first needed. Only the code and the flag are
 * cloned or stored.
 */
using UnityEngine;
using System.IO;
using System;

[System.Serializable]
public class DEUnitBaseSkill
{
	public SkillCode skillCode;
	public bool enabled;
	private SkillAsset _skillAsset;
	[Newtonsoft.Json.JsonIgnore][System.Xml.Serialization.XmlIgnore]
	public SkillAsset SkillAsset { 
		get { 
			if (_skillAsset == null)
			{
				_skillAsset = DataAsset.Instance.def.GetSkill(skillCode);	
			}
			return _skillAsset; 
		} 
	}
	private RuntimeAnimatorController _animationController;
	/// <summary>
	/// Taken from the skill definition of whichever unit GetUnitWithSkill returns for this code,
	/// and cached after the first lookup.
	/// </summary>
	[Newtonsoft.Json.JsonIgnore][System.Xml.Serialization.XmlIgnore]
	public RuntimeAnimatorController AnimationController{
		get { 
			if (_animationController == null)
			{
				UnitAsset unitOwner = DataAsset.Instance.def.GetUnitWithSkill(skillCode);
				_animationController = unitOwner.GetSkillDef(skillCode).skillAC;
			}
			return _animationController; 
		} 
	}

	public DEUnitBaseSkill()
	{
	}

	/// <summary>
	/// Fills the asset cache directly, so no lookup is needed, and enables the skill.
	/// </summary>
	public void Init(SkillAsset skillAsset)
	{
		_skillAsset = skillAsset;
		skillCode = skillAsset.skillCode;
		enabled = true;
	}

	public DEUnitBaseSkill Clone()
	{
		DEUnitBaseSkill skill = new DEUnitBaseSkill();
		skill.skillCode = skillCode;
		skill.enabled = enabled;
		return skill;
	}
	public void Write(BinaryWriter writer)
	{
		writer.Write((int)skillCode);
		writer.Write(enabled);
	}
	public void Read(BinaryReader reader, int version)
	{
		skillCode = (SkillCode)reader.ReadInt32();
		enabled = reader.ReadBoolean();
	}
}
