/*
 * Records one skill at a level for a unit, with its skill asset found by skillCode on first access
 * and then cached, a compact binary form and a comparison that orders higher levels first.
 */
using UnityEngine;
using System;
using System.IO;
using Newtonsoft.Json;

[Serializable]
public class SkillLevelDef
{
	public UnitCode				unitCode;
	[HideInInspector]
	public int					skillID;
	public SkillCode			skillCode;
	public int					level = 1;
	public float				debugCooldownOverride;
	[JsonIgnore, NonSerialized]
	public SkillAsset			_skillAsset;

	[JsonIgnore]
	public SkillAsset			SkillAsset
	{
		get {
			// An asset passed to the three-argument constructor is used as is, so the lookup runs
			// only if it was null.
			if (_skillAsset == null)
				_skillAsset = DataAsset.Instance.def.GetSkill(skillCode);
			return _skillAsset;
		}
	}


	public SkillLevelDef()
	{
	}

	public SkillLevelDef(SkillCode skillCode, int level, SkillAsset skillAsset)
	{
		this.skillCode = skillCode;
		this.level = level;
		this._skillAsset = skillAsset;
	}

	public void Write(BinaryWriter writer)
	{
		writer.Write((Int32)this.unitCode);
		writer.Write((Int32)this.skillCode);
		// Level is stored as one byte, so it wraps outside 0 to 255.
		writer.Write((byte)this.level);
	}


	/// <summary>
	/// skillID and debugCooldownOverride aren't in the binary form, so they come back as 0.
	/// </summary>
	public static SkillLevelDef Read(BinaryReader reader)
	{
		return new SkillLevelDef()
		{
			unitCode = (UnitCode)reader.ReadInt32(),
			skillCode = (SkillCode)reader.ReadInt32(),
			level = (int)reader.ReadByte()
		};
	}



	// Helpers
	public static int SortByLevelDesc(SkillLevelDef s1, SkillLevelDef s2)
	{
		return s2.level - s1.level;
	}
}
