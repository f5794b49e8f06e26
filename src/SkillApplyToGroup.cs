/*
 * Holds one group a skill applies to: team, selection and formation filters, skill codes, a unit
 * state, an optional flag, an HP requirement and a list of effect definitions. It can store that
 * group in a binary stream either in full or as a patch against a base entry. Write and Read must
 * keep the same field order. WriteOverride emits the index, then keyed records closed by an end
 * key: changed skills, requirements and effects are written directly, and the single-value fields
 * go through DEOverrideSettingWriter. ReadOverride first copies the base entry and then applies
 * the records one by one through ProcessReadOverride, so any key absent from the stream keeps the
 * base value.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

[System.Serializable]
public class SkillApplyToGroupRequirements
{
	/// <summary>
	/// Written as 4 bytes and compared with exact float equality, so 0.5 against 0.50001 counts as
	/// a change and produces an override record.
	/// </summary>
	public float hpPercentLessThanPercent;

	public SkillApplyToGroupRequirements()
	{
	}
	
	public SkillApplyToGroupRequirements Clone()
	{
		SkillApplyToGroupRequirements c = new SkillApplyToGroupRequirements();
		c.hpPercentLessThanPercent = hpPercentLessThanPercent;
		return c;
	}

	public void Write(BinaryWriter writer)
	{
		writer.Write((float)hpPercentLessThanPercent);
	}
	
	/// <summary>
	/// The version is accepted for a uniform signature but not consulted; the layout is one float.
	/// </summary>
	public void Read(BinaryReader reader, int version)
	{
		hpPercentLessThanPercent = reader.ReadSingle();
	}

	public bool IsEqual(SkillApplyToGroupRequirements c)
	{
		if(c.hpPercentLessThanPercent != hpPercentLessThanPercent)
			return false;
		return true;
	}
}
[System.Serializable]
public class SkillApplyToGroup
{
	/// <summary>
	/// Written first by both Write and WriteOverride and read back before anything else, so it is
	/// never carried in a keyed override record.
	/// </summary>
	public int index;
	
	public TeamFilter team;
	public SelectionFilter selection;
	public FormationFilter formation;
	public List<SkillCode> skills;
	public BUnitState unitState;
	public bool optional;
	public SkillApplyToGroupRequirements requirements;

	public List<EffectModelDef> effects;
	/// <summary>
	/// Set to 1 on construction and left alone by Init; it is stored in one byte, so only 0 to 255
	/// round-trip.
	/// </summary>
	public int instanceCount = 1;

	/// <summary>
	/// A newly constructed instance has these three members null, so call this (or
	/// Read/ReadOverride, which build their own) before HasOp, Clone, IsEqual or Write.
	/// </summary>
	public void Init()
	{
		requirements = new SkillApplyToGroupRequirements();
		effects = new List<EffectModelDef>();
		skills = new List<SkillCode>();
	}

	/// <summary>
	/// Linear scan that returns true at the first effect with that op; an empty effect list gives
	/// false.
	/// </summary>
	public bool HasOp(EffectModelOp op)
	{
		foreach(EffectModelDef e in effects)
		{
			if(e.op == op)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Skill codes go into a new list and the requirements and each effect are cloned, so editing
	/// the copy's lists or effects leaves this instance untouched; the filter fields are assigned
	/// directly.
	/// </summary>
	public SkillApplyToGroup Clone()
	{
		SkillApplyToGroup c = new SkillApplyToGroup();
		c.index = index;
		c.team = team;
		c.selection = selection;
		c.formation = formation;
		c.skills = new List<SkillCode>();
		c.skills.AddRange(skills);
		c.unitState = unitState;
		c.optional = optional;
		c.requirements = requirements.Clone();

		c.effects = new List<EffectModelDef>();
		foreach(EffectModelDef e in effects)
		{
			c.effects.Add(e.Clone());
		}

		c.instanceCount = instanceCount;
		return c;
	}

	/// <summary>
	/// Order matters: the same skills or effects in a different order compare unequal. Effects are
	/// compared through EffectModelDef.IsEqual, which ignores descriptions.
	/// </summary>
	public bool IsEqual(SkillApplyToGroup c)
	{
		if(c.index != index)
			return false;
		if(c.team != team)
			return false;
		if(c.selection != selection)
			return false;
		if(c.formation != formation)
			return false;
		if(c.skills.Count != skills.Count)
			return false;
		for(int i=0; i<skills.Count; i++)
		{
			if(c.skills[i] != skills[i])
				return false;
		}
		if(c.unitState != unitState)
			return false;
		if(c.optional != optional)
			return false;
		if(!c.requirements.IsEqual(requirements))
			return false;
		if(c.effects.Count != effects.Count)
			return false;
		for(int i=0; i<effects.Count; i++)
		{
			if(!c.effects[i].IsEqual(effects[i]))
				return false;
		}
		if(c.instanceCount != instanceCount)
			return false;
		return true;
	}

	public void Parse(string type)
	{

	}

	/// <summary>
	/// Layout: int index; bytes for team, selection and formation; a count byte plus an int per
	/// skill; a unitState byte; a bool optional; the requirement float; a count byte plus each
	/// effect; then instanceCount as a byte. Counts use one byte, so lists must stay at 255 entries
	/// or fewer to read back correctly.
	/// </summary>
	public void Write(BinaryWriter writer)
	{
		writer.Write((int)index);
		writer.Write((byte)team);
		writer.Write((byte)selection);
		writer.Write((byte)formation);

		writer.Write((byte)skills.Count);
		foreach(SkillCode code in skills)
		{
			writer.Write((int)code);
		}

		writer.Write((byte)unitState);
		writer.Write((bool)optional);
		requirements.Write(writer);

		writer.Write((byte)effects.Count);
		foreach(EffectModelDef effect in effects)
		{
			effect.Write(writer);
		}

		writer.Write((byte)instanceCount);
	}

	/// <summary>
	/// Mirrors Write field for field; the version is passed down so requirements and effects can
	/// choose their own layout.
	/// </summary>
	public void Read(BinaryReader reader, int version)
	{
		index = (int)reader.ReadInt32();
		team = (TeamFilter)reader.ReadByte();
		selection = (SelectionFilter)reader.ReadByte();
		formation = (FormationFilter)reader.ReadByte();

		int numSkills = reader.ReadByte();
		skills = new List<SkillCode>();
		for(int i=0; i<numSkills; i++)
		{
			skills.Add((SkillCode)reader.ReadInt32());
		}

		unitState = (BUnitState)reader.ReadByte();
		optional = reader.ReadBoolean();
		requirements = new SkillApplyToGroupRequirements();
		requirements.Read(reader, version);

		int numEffects = reader.ReadByte();
		effects = new List<EffectModelDef>();
		for(int i=0; i<numEffects; i++)
		{
			EffectModelDef e = new EffectModelDef();
			e.Read(reader, version);
			effects.Add(e);
		}

		instanceCount = reader.ReadByte();
	}

	/// <summary>
	/// Emits the index, then key/value records only where this entry departs from baseApply; the
	/// reader expects each record as a key byte followed by its value.
	/// </summary>
	public void WriteOverride(BinaryWriter writer, SkillApplyToGroup baseApply)
	{
		writer.Write((int)index);

		DEOverrideSettingWriter settingWriter = new DEOverrideSettingWriter(writer);
		settingWriter.WriteByte((byte)DEApplyKey.team, (byte)baseApply.team, (byte)team);
		settingWriter.WriteByte((byte)DEApplyKey.selection, (byte)baseApply.selection, (byte)selection);
		settingWriter.WriteByte((byte)DEApplyKey.formation, (byte)baseApply.formation, (byte)formation);

		// Skills are treated as one unit: any length or element difference writes the whole list,
		// e.g. base [A,B] against [A,C] writes the skills key, count 2, then A and C.
		bool isDiffSkillList = false;
		if(baseApply.skills.Count != skills.Count)
			isDiffSkillList = true;

		if(!isDiffSkillList)
		{
			for(int i=0; i<skills.Count; i++)
			{
				if(skills[i] != baseApply.skills[i])
				{
					isDiffSkillList = true;
					break;
				}
			}
		}

		if(isDiffSkillList)
		{
			writer.Write((byte)DEApplyKey.skills); 
			writer.Write((byte)skills.Count);
			foreach(SkillCode code in skills)
			{
				writer.Write((int)code);
			}
		}

		settingWriter.WriteByte((byte)DEApplyKey.unitState, (byte)baseApply.unitState, (byte)unitState);
		settingWriter.WriteBool((byte)DEApplyKey.optional, (bool)baseApply.optional, (bool)optional);

		// Requirements are compared as a whole and rewritten in full when they differ.
		if(!requirements.IsEqual(baseApply.requirements))
		{
			writer.Write((byte)DEApplyKey.requirements);
			requirements.Write(writer);
		}

		int numEffectOverrides = 0;
		List<int> indexes = new List<int>();
		if(effects.Count != baseApply.effects.Count)
		{
			Debug.LogError("Different effect counts not supported yet");
		}
		// Effects are compared position by position over the shorter list, and only differing
		// positions are recorded. E.g. with three effects each and only index 2 differing, the
		// stream gets the effects key, count 1, index byte 2, then that effect's own override
		// data.
		for(int i=0; i<Mathf.Min(effects.Count, baseApply.effects.Count); i++)
		{
			if(!effects[i].IsEqual(baseApply.effects[i]))
			{
				indexes.Add(i);
				numEffectOverrides++;
			}
		}

		if(numEffectOverrides > 0)
		{
			writer.Write((byte)DEApplyKey.effects);
			writer.Write((byte)numEffectOverrides);

			for(int i=0; i<effects.Count; i++)
			{
				if(indexes.Contains(i))
				{
					writer.Write((byte)i);
					effects[i].WriteOverride(writer, baseApply.effects[i]);
				}
			}
		}

		settingWriter.WriteByte((byte)DEApplyKey.instanceCount, (byte)baseApply.instanceCount, (byte)instanceCount);

		// The end key is what stops the ReadOverride loop; without it the reader would take
		// whatever bytes follow as further keys.
		writer.Write((byte)DEApplyKey.end); 
	}
	/// <summary>
	/// Reads one key and its payload into this instance and returns false only for the end key. It
	/// overwrites values that ReadOverride already copied from the base, so it must run after that
	/// copy.
	/// </summary>
	private bool ProcessReadOverride(BinaryReader reader, int version, SkillApplyToGroup baseApply)
	{
		DEApplyKey type = (DEApplyKey)reader.ReadByte();
		if(type == DEApplyKey.end)
			return false;
		
		switch(type)
		{
		case DEApplyKey.team:
			team = (TeamFilter)reader.ReadByte();
			break;
		case DEApplyKey.selection:
			selection = (SelectionFilter)reader.ReadByte();
			break;
		case DEApplyKey.formation:
			formation = (FormationFilter)reader.ReadByte();
			break;
		case DEApplyKey.skills:
			int numSkills = reader.ReadByte();
			skills = new List<SkillCode>();
			for(int i=0; i<numSkills; i++)
			{
				skills.Add((SkillCode)reader.ReadInt32());
			}
			break;
		case DEApplyKey.unitState:
			unitState = (BUnitState)reader.ReadByte();
			break;
		case DEApplyKey.optional:
			optional = reader.ReadBoolean();
			break;
		case DEApplyKey.requirements:
			requirements = new SkillApplyToGroupRequirements();
			requirements.Read(reader, version);
			break;
		// Each record patches the already cloned effect at the given index in place, with the base
		// effect at the same index as reference; the index must fall within the copied list.
		case DEApplyKey.effects:
			int numEffectOverrides = reader.ReadByte();
			for(int i=0; i<numEffectOverrides; i++)
			{
				int index = reader.ReadByte();
				EffectModelDef param = effects[index];
				param.ReadOverride(reader, version, baseApply.effects[index]);
			}
			break;
		case DEApplyKey.instanceCount:
			instanceCount = reader.ReadByte();
			break;
		// An unrecognised key is logged and reading goes on from the next byte.
		default:
			Debug.LogError("Unknown effect type key " + type);
			break;
		}

		return true;
	}

	/// <summary>
	/// Starts from a full copy of baseApply, with skills, requirements and effects duplicated
	/// rather than shared so that patches never alter the base, then consumes records until the end
	/// key.
	/// </summary>
	public void ReadOverride(BinaryReader reader, int version, SkillApplyToGroup baseApply)
	{
		index = (int)reader.ReadInt32();

		team = baseApply.team;
		selection = baseApply.selection;
		formation = baseApply.formation;
		skills = new List<SkillCode>();
		skills.AddRange(baseApply.skills);
		unitState = baseApply.unitState;
		optional = baseApply.optional;
		requirements = baseApply.requirements.Clone();

		effects = new List<EffectModelDef>();
		foreach(EffectModelDef e in baseApply.effects)
		{
			effects.Add(e.Clone());
		}

		instanceCount = baseApply.instanceCount;
		
		while(ProcessReadOverride(reader, version, baseApply)){};
	}
}
