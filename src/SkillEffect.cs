/*
 * Defines an effect as an op, a main and a duration skill setting, indexed parameter and condition
 * entries, a damage type and a list of condition damage types, with cloning, equality, lookup and
 * binary storage. Full storage writes every field. Override storage writes the op, the settings
 * and the damage data in full, but includes only those parameter and condition entries that differ
 * from a base effect, each prefixed by its position. Reading an override clones the base lists and
 * patches the listed positions, so positions always refer to the base's lists. Descriptions never
 * enter the stream and are carried over from the base when overrides are read.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

[System.Serializable]
public class EffectModelParamDef
{
	public string desc; //only for editing
	public EffectModelParamType type;
	public SkillSettingType skillSetting = SkillSettingType.X;

	public EffectModelParamDef()
	{
	}

	public EffectModelParamDef Clone()
	{
		EffectModelParamDef e = new EffectModelParamDef();
		e.desc = desc;
		e.type = type;
		e.skillSetting = skillSetting;
		return e;
	}
	
	/// <summary>
	/// The description is left out, so two entries that differ only in description are equal and
	/// produce no override record.
	/// </summary>
	public bool IsEqual(EffectModelParamDef c)
	{
		if(c.type != type)
			return false;
		if(c.skillSetting != skillSetting)
			return false;
		return true;
	}

	/// <summary>
	/// Layout is a short for type and a byte for skillSetting; Read expects the same three bytes.
	/// </summary>
	public void Write(BinaryWriter writer)
	{
		writer.Write((short)type);
		writer.Write((byte)skillSetting);
	}

	public void Read(BinaryReader reader, int version)
	{
		type = (EffectModelParamType)reader.ReadInt16();
		skillSetting = (SkillSettingType)reader.ReadByte();
	}

	/// <summary>
	/// Writes the full value, the same bytes as Write; orig is not consulted because the caller
	/// only emits entries that already differ.
	/// </summary>
	public void WriteOverride(BinaryWriter writer, EffectModelParamDef orig)
	{
		writer.Write((short)type);
		writer.Write((byte)skillSetting);
	}

	/// <summary>
	/// The description is not in the stream, so it is taken from the base entry to keep the editing
	/// label.
	/// </summary>
	public void ReadOverride(BinaryReader reader, int version, EffectModelParamDef orig)
	{
		desc = orig.desc;
		type = (EffectModelParamType)reader.ReadInt16();
		skillSetting = (SkillSettingType)reader.ReadByte();
	}
}
[System.Serializable]
public class EffectModelConditionDef
{
	public string desc; //only for editing
	public EffectModelConditionParamType type;
	public SkillSettingType skillSetting = SkillSettingType.X;

	public EffectModelConditionDef()
	{
	}
	
	public EffectModelConditionDef Clone()
	{
		EffectModelConditionDef e = new EffectModelConditionDef();
		e.desc = desc;
		e.type = type;
		e.skillSetting = skillSetting;
		return e;
	}
	
	/// <summary>
	/// Same rules as the parameter entry: only type and skillSetting are compared, and the
	/// description is ignored.
	/// </summary>
	public bool IsEqual(EffectModelConditionDef c)
	{
		if(c.type != type)
			return false;
		if(c.skillSetting != skillSetting)
			return false;
		return true;
	}
	
	public void Write(BinaryWriter writer)
	{
		writer.Write((short)type);
		writer.Write((byte)skillSetting);
	}
	
	public void Read(BinaryReader reader, int version)
	{
		type = (EffectModelConditionParamType)reader.ReadInt16();
		skillSetting = (SkillSettingType)reader.ReadByte();
	}
	
	public void WriteOverride(BinaryWriter writer, EffectModelConditionDef orig)
	{
		writer.Write((short)type);
		writer.Write((byte)skillSetting);
	}
	
	public void ReadOverride(BinaryReader reader, int version, EffectModelConditionDef orig)
	{
		desc = orig.desc;
		type = (EffectModelConditionParamType)reader.ReadInt16();
		skillSetting = (SkillSettingType)reader.ReadByte();
	}
}
[System.Serializable]
public class EffectModelDef
{
	public string desc;
	public EffectModelOp op;
	public SkillSettingType durationSkillSetting;
	public List<EffectModelParamDef> effectParams;
	public List<EffectModelConditionDef> conditionParams;
	public List<DamageType> conditionDamageTypes;
	public DamageType damageType;
	public SkillSettingType mainSkillSetting = SkillSettingType.X; //the main number used in this skill effect, not applicable for all types

	public EffectModelDef()
	{
	}

	/// <summary>
	/// Creates only the parameter and condition lists; conditionDamageTypes stays null, which
	/// Clone, IsEqual and the writers all accept.
	/// </summary>
	public void Init()
	{
		effectParams = new List<EffectModelParamDef>();
		conditionParams = new List<EffectModelConditionDef>();
	}

	/// <summary>
	/// Deep copy in which each parameter and condition entry is cloned; a null conditionDamageTypes
	/// becomes an empty list in the copy.
	/// </summary>
	public EffectModelDef Clone()
	{
		EffectModelDef c = new EffectModelDef();
		c.desc = desc;
		c.op = op;
		c.mainSkillSetting = mainSkillSetting;
		c.durationSkillSetting = durationSkillSetting;
		
		c.effectParams = new List<EffectModelParamDef>();
		foreach(EffectModelParamDef p in effectParams)
		{
			c.effectParams.Add(p.Clone());
		}
		
		c.conditionParams = new List<EffectModelConditionDef>();
		foreach(EffectModelConditionDef p in conditionParams)
		{
			c.conditionParams.Add(p.Clone());
		}
		
		c.damageType = damageType;
		c.conditionDamageTypes = new List<DamageType>();
		if(conditionDamageTypes != null)
			c.conditionDamageTypes.AddRange(conditionDamageTypes);
		return c;
	}
	
	/// <summary>
	/// Compares everything except desc, in list order. Through the ?? fallbacks a null and an empty
	/// conditionDamageTypes list count as equal: null against [] gives counts 0 and 0.
	/// </summary>
	public bool IsEqual(EffectModelDef c)
	{
		if(c.op != op)
			return false;
		if(c.mainSkillSetting != mainSkillSetting)
			return false;
		if(c.durationSkillSetting != durationSkillSetting)
			return false;
		if(c.effectParams.Count != effectParams.Count)
			return false;
		
		for(int i=0; i<effectParams.Count; i++)
		{
			if (!c.effectParams[i].IsEqual(effectParams[i]))
				return false;
		}
		
		if(c.conditionParams.Count != conditionParams.Count)
			return false;
		
		for(int i=0; i<conditionParams.Count; i++)
		{
			if (!c.conditionParams[i].IsEqual(conditionParams[i]))
				return false;
		}
		
		List<DamageType> types = conditionDamageTypes ?? new List<DamageType>();
		List<DamageType> cTypes = c.conditionDamageTypes ?? new List<DamageType>();
		if(cTypes.Count != types.Count)
			return false;
		for(int i=0; i<types.Count; i++)
		{
			if(cTypes[i] != types[i])
				return false;
		}

		if(c.damageType != damageType)
			return false;
		return true;
	}

	/// <summary>
	/// Returns the skillSetting of the first entry whose type matches, or SkillSettingType.None
	/// when none matches or the list is empty.
	/// </summary>
	public SkillSettingType GetParam(EffectModelParamType paramType)
	{
		foreach(EffectModelParamDef def in effectParams)
		{
			if(def.type == paramType)
				return def.skillSetting;
		}

		return SkillSettingType.None;
	}

	public bool HasParam(EffectModelParamType paramType)
	{
		foreach(EffectModelParamDef def in effectParams)
		{
			if(def.type == paramType)
				return true;
		}
		
		return false;
	}

	public SkillSettingType GetCondition(EffectModelConditionParamType paramType)
	{
		foreach(EffectModelConditionDef def in conditionParams)
		{
			if(def.type == paramType)
				return def.skillSetting;
		}
		
		return SkillSettingType.None;
	}

	/// <summary>
	/// Layout: short op; bytes for mainSkillSetting and durationSkillSetting; a count byte plus
	/// each parameter; a count byte plus each condition; short damageType; then the condition
	/// damage types.
	/// </summary>
	public void Write(BinaryWriter writer)
	{
		writer.Write((short)op);
		writer.Write((byte)mainSkillSetting);
		writer.Write((byte)durationSkillSetting);
		writer.Write((byte)effectParams.Count);
		foreach(EffectModelParamDef effectParam in effectParams)
		{
			effectParam.Write(writer);
		}
	
		writer.Write((byte)conditionParams.Count);
		foreach(EffectModelConditionDef conditionParam in conditionParams)
		{
			conditionParam.Write(writer);
		}

		writer.Write((short)damageType);
		WriteConditionDamageTypes(writer);
	}
	
	public void Read(BinaryReader reader, int version)
	{
		op = (EffectModelOp)reader.ReadInt16();
		mainSkillSetting = (SkillSettingType)reader.ReadByte();
		durationSkillSetting = (SkillSettingType)reader.ReadByte();
		
		int numEffectParams = reader.ReadByte();
		effectParams = new List<EffectModelParamDef>();
		for(int i=0; i<numEffectParams; i++)
		{
			EffectModelParamDef p = new EffectModelParamDef();
			p.Read(reader, version);
			effectParams.Add(p);
		}
		
		int numConditionParams = reader.ReadByte();
		conditionParams = new List<EffectModelConditionDef>();
		for(int i=0; i<numConditionParams; i++)
		{
			EffectModelConditionDef p = new EffectModelConditionDef();
			p.Read(reader, version);
			conditionParams.Add(p);
		}
		damageType = (DamageType)reader.ReadInt16();
		// Passing null means data older than version 7 ends up with an empty list.
		ReadConditionDamageTypes(reader, version, null);
	}

	void WriteConditionDamageTypes(BinaryWriter writer)
	{
		// A null list is stored as count 0, so it reads back as an empty list rather than null.
		writer.Write((byte)(conditionDamageTypes == null ? 0 : conditionDamageTypes.Count));
		if(conditionDamageTypes == null)
			return;
		foreach(DamageType conditionDamageType in conditionDamageTypes)
			writer.Write((short)conditionDamageType);
	}

	// version 7 - condition damage types; older data keeps the given ones
	void ReadConditionDamageTypes(BinaryReader reader, int version, List<DamageType> orig)
	{
		// Always replaces the list. Below version 7 no bytes are read: with orig holding two
		// entries the result is a new list holding those two, and with orig null it is empty.
		conditionDamageTypes = new List<DamageType>();
		if(version < 7)
		{
			if(orig != null)
				conditionDamageTypes.AddRange(orig);
			return;
		}
		int numConditionDamageTypes = reader.ReadByte();
		for(int i=0; i<numConditionDamageTypes; i++)
			conditionDamageTypes.Add((DamageType)reader.ReadInt16());
	}

	/// <summary>
	/// E.g. base params [p0,p1,p2] with only p1 differing: after the three header fields the stream
	/// holds count 1, index 1, then p1's short and byte. Conditions follow the same scheme.
	/// </summary>
	public void WriteOverride(BinaryWriter writer, EffectModelDef baseEffect)
	{
		writer.Write((short)op);
		writer.Write((byte)mainSkillSetting);
		writer.Write((byte)durationSkillSetting);

		//we're going to write only the params that are different (index + value)
		List<int> indexes = new List<int>();
		if(baseEffect.effectParams.Count != effectParams.Count)
		{
			Debug.LogError("Diff param counts not supported");
		}
		for(int i=0; i<effectParams.Count; i++)
		{
			if(!effectParams[i].IsEqual(baseEffect.effectParams[i]))
				indexes.Add(i);
		}
		writer.Write((byte)indexes.Count);
		for(int i=0; i<effectParams.Count; i++)
		{
			if(indexes.Contains(i))
			{
				EffectModelParamDef param = effectParams[i];
				writer.Write((byte)i);
				param.WriteOverride(writer, baseEffect.effectParams[i]);
			}
		}
		
		
		indexes = new List<int>();
		if(baseEffect.conditionParams.Count != conditionParams.Count)
		{
			Debug.LogError("Diff conditionParams counts not supported");
		}
		for(int i=0; i<conditionParams.Count; i++)
		{
			if(!conditionParams[i].IsEqual(baseEffect.conditionParams[i]))
				indexes.Add(i);
		}
		writer.Write((byte)indexes.Count);
		for(int i=0; i<conditionParams.Count; i++)
		{
			if(indexes.Contains(i))
			{
				EffectModelConditionDef param = conditionParams[i];
				writer.Write((byte)i);
				param.WriteOverride(writer, baseEffect.conditionParams[i]);
			}
		}

		// The damage type and condition damage types are always written in full, since
		// ReadOverride reads them unconditionally.
		writer.Write((short)damageType);
		WriteConditionDamageTypes(writer);
	}

	/// <summary>
	/// Must read in the exact order WriteOverride wrote. The op and the two settings come straight
	/// from the stream, not from baseEffect.
	/// </summary>
	public void ReadOverride(BinaryReader reader, int version, EffectModelDef baseEffect)
	{
		desc = baseEffect.desc;
		
		op = (EffectModelOp)reader.ReadInt16();
		mainSkillSetting = (SkillSettingType)reader.ReadByte();
		durationSkillSetting = (SkillSettingType)reader.ReadByte();
		
		// Cloning the base entries first lets unlisted positions keep their base values while
		// listed positions are patched in place.
		effectParams = new List<EffectModelParamDef>();
		foreach(EffectModelParamDef e in baseEffect.effectParams)
		{
			effectParams.Add(e.Clone());
		}

		int numIndexes = reader.ReadByte();
		for(int i=0; i<numIndexes; i++)
		{
			int index = reader.ReadByte();
			EffectModelParamDef param = effectParams[index];
			param.ReadOverride(reader, version, baseEffect.effectParams[index]);
		}


		conditionParams = new List<EffectModelConditionDef>();
		foreach(EffectModelConditionDef e in baseEffect.conditionParams)
		{
			conditionParams.Add(e.Clone());
		}
		
		int numOverridenConditionParams = reader.ReadByte();
		for(int i=0; i<numOverridenConditionParams; i++)
		{
			int index = reader.ReadByte();
			EffectModelConditionDef param = conditionParams[index];
			param.ReadOverride(reader, version, baseEffect.conditionParams[index]);
		}
		damageType = (DamageType)reader.ReadInt16();
		// Older data has no condition damage types in the stream, so it inherits a copy of the
		// base effect's list.
		ReadConditionDamageTypes(reader, version, baseEffect.conditionDamageTypes);
	}
}
