/*
 * Holds an editable copy of a stored SkillAsset that a unit can carry, and turns it back into a
 * runtime SkillAsset and animator controller. CreateFromSkillAsset copies the base asset's
 * settings and matches each animation clip to one that is valid on the new owner. Write and Read
 * store every field in a fixed order. WriteOverride and ReadOverride store only what differs from
 * the base asset and rebuild the rest from it.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

[System.Serializable]
public class DESkill
{
	public bool enabled = true;
	public SkillCode baseSkillCode;
	/// <summary>
	/// Unit whose skill definition supplies the animator controller; GetAnimationController looks
	/// it up through this code, not through the unit that carries the skill.
	/// </summary>
	public UnitCode ownerUnitCode;
	/// <summary>
	/// Cached on first access and not refreshed if baseSkillCode changes later, so the code must be
	/// set before the first read; ReadOverride sets it first for this reason.
	/// </summary>
	[System.Xml.Serialization.XmlIgnore][Newtonsoft.Json.JsonIgnore]
	public SkillAsset BaseSkillAsset { 
		get 
		{ 
			if (_baseSkillAsset == null)
			{
				_baseSkillAsset = DataAsset.Instance.def.GetSkill(baseSkillCode);	
			}
			return _baseSkillAsset; 
		} 
	}
	SkillAsset _baseSkillAsset;
	public string customName;
	public List<SkillApplyToGroup> applyToGroups;
	
	public SkillSettingSet settings;
	public SkillCalcSetting initialCooldown = new SkillCalcSetting();
	public SkillCalcSetting recovery = new SkillCalcSetting();

	public List<DESkillClipOverride> clipOverrides = new List<DESkillClipOverride>();

	public string customDescriptionX{get{
			return BaseSkillAsset.SkillDescTemplate;
		}}

	/// <summary>
	/// ownerUnitCode is the unit whose skill definition holds the controller. newUnitCode is the
	/// unit that will play the skill, and every clip needs a valid override on that unit. Passive
	/// skills get no clip overrides.
	/// </summary>
	public static DESkill CreateFromSkillAsset(UnitCode ownerUnitCode, UnitCode newUnitCode, SkillAsset skillAsset)
	{
		DESkill skill = new DESkill();
		skill.ownerUnitCode = ownerUnitCode;
		skill.baseSkillCode = skillAsset.skillCode;
		skill.enabled = true;
		skill.customName = skillAsset.SkillName;
		skill.initialCooldown = skillAsset.initialCooldown.Clone();
		skill.recovery = skillAsset.recovery.Clone();

		skill.applyToGroups = new List<SkillApplyToGroup>();
		foreach(SkillApplyToGroup group in skillAsset.applyTo)
		{
			skill.applyToGroups.Add(group.Clone());
		}
		skill.settings = skillAsset.settings.Clone();

		skill.clipOverrides = new List<DESkillClipOverride>();
		if(skillAsset.skillType != SkillType.Passive)
		{
			UnitAsset newOwner = DataAsset.Instance.def.GetUnit(newUnitCode);
			UnitAsset oldOwner = DataAsset.Instance.def.GetUnit(ownerUnitCode);
			var skillDef = oldOwner.GetSkillDef(skillAsset.skillCode);
			var ac = skillDef.skillAC;
			// An override controller is read through its clip pairs: the original clip gives the
			// name and the override clip is matched. A plain controller uses each of its clips for
			// both.
			if(ac is AnimatorOverrideController){
				AnimatorOverrideController aoc = ac as AnimatorOverrideController;
				AnimationClipPair[] clips = aoc.clips;
				foreach(var clip in clips)
				{
					DESkillClipOverride clipOverride = new DESkillClipOverride();
					clipOverride.baseClipName = clip.originalClip.name;
					List<AnimationClip> validClips = newOwner.GetValidOverrideClips(clip.overrideClip);
					// If any clip has no valid match on the new owner, the whole skill is rejected
					// with null, even if earlier clips were mapped. Otherwise the first valid clip
					// is used.
					if(validClips.Count == 0)
					{
						validClips = newOwner.GetValidOverrideClips(clip.overrideClip);
						return null;
					}
					clipOverride.overrideClipName = validClips[0].name;					
					skill.clipOverrides.Add(clipOverride);
				}
			}
			else
			{
				AnimationClip[] clips = ac.animationClips;
				foreach(var clip in clips)
				{
					DESkillClipOverride clipOverride = new DESkillClipOverride();
					clipOverride.baseClipName = clip.name;
					List<AnimationClip> validClips = newOwner.GetValidOverrideClips(clip);
					if(validClips.Count == 0)
					{
						validClips = newOwner.GetValidOverrideClips(clip);
						return null;
					}
					clipOverride.overrideClipName = validClips[0].name;
					
					skill.clipOverrides.Add(clipOverride);
				}
			}
		}
		return skill;
	}

	/// <summary>
	/// The clone gets the same settings and applyToGroups references that this skill holds, so
	/// later edits here show up in the result. Only cooldown and recovery are cloned.
	/// </summary>
	public SkillAsset CreateSkillAsset()
	{
		SkillAsset skillAsset = BaseSkillAsset.Clone();
		skillAsset.settings = settings;
		skillAsset.applyTo = applyToGroups;
		skillAsset.initialCooldown = initialCooldown.Clone();
		skillAsset.recovery = recovery.Clone();
		return skillAsset;
	}
	
	/// <summary>
	/// Uses only the skill parameter, not this instance. The base controller comes from the owner
	/// unit's skill definition and is unwrapped if it is itself an override controller. Each stored
	/// override is then applied by clip name, with the clip taken from baseUnitAsset.
	/// </summary>
	public RuntimeAnimatorController GetAnimationController(DESkill skill, UnitAsset baseUnitAsset, UnitAsset unitAsset, SkillAsset skillAsset)
	{
		UnitAsset skillUnit = DataAsset.Instance.def.GetUnit(skill.ownerUnitCode);
		UnitSkillDef skillDef = skillUnit.GetSkillDef(skillAsset.skillCode);
		AnimatorOverrideController aoc = new AnimatorOverrideController();
		if(skillDef.skillAC is AnimatorOverrideController){
			AnimatorOverrideController currentAoc = skillDef.skillAC as AnimatorOverrideController;
			aoc.runtimeAnimatorController = currentAoc.runtimeAnimatorController;
		}else{
			aoc.runtimeAnimatorController = skillDef.skillAC;
		}
		foreach(DESkillClipOverride clipOverride in skill.clipOverrides)
		{
			aoc[clipOverride.baseClipName] = baseUnitAsset.GetClipByName(clipOverride.overrideClipName);
		}
		return aoc;
	}
	
	/// <summary>
	/// Field order must match Read. Both list counts are cast to byte, so counts above 255 wrap
	/// around.
	/// </summary>
	public void Write(BinaryWriter writer)
	{
		writer.Write((int)baseSkillCode);
		writer.Write((int)ownerUnitCode);
		writer.Write(enabled);		
		writer.Write(customName);
		writer.Write((byte)applyToGroups.Count);
		foreach(SkillApplyToGroup group in applyToGroups)
		{
			group.Write(writer);
		}
		
		settings.Write(writer);

		writer.Write((byte)clipOverrides.Count);
		foreach(var clipOverride in clipOverrides)
		{
			clipOverride.Write(writer);
		}

		initialCooldown.Write(writer);
		recovery.Write(writer);
	}
	/// <summary>
	/// Clip overrides exist from version 2, and cooldown and recovery from version 4. Older data
	/// leaves clipOverrides unchanged and gets default cooldown and recovery settings.
	/// </summary>
	public void Read(BinaryReader reader, int version)
	{
		baseSkillCode = (SkillCode)reader.ReadInt32();
		ownerUnitCode = (UnitCode)reader.ReadInt32();
		enabled = reader.ReadBoolean();		
		customName = reader.ReadString();
		int numGroups = (int)reader.ReadByte();
		applyToGroups = new List<SkillApplyToGroup>();
		for(int i = 0;i<numGroups;++i)
		{
			SkillApplyToGroup group = new SkillApplyToGroup();
			group.Read(reader, version);
			applyToGroups.Add(group);
		}
		settings = new SkillSettingSet();
		settings.Read(reader, version);
		if(version >= 2)
		{
			int numClipOverrides = (int)reader.ReadByte();
			clipOverrides = new List<DESkillClipOverride>();
			for(int i = 0;i<numClipOverrides;++i)
			{
				DESkillClipOverride clipOverride = new DESkillClipOverride();
				clipOverride.Read(reader, version);
				clipOverrides.Add(clipOverride);
			}
		}

		initialCooldown = new SkillCalcSetting();
		recovery = new SkillCalcSetting();
		if(version >= 4)
		{
			initialCooldown.Read(reader, version);

			recovery.Read(reader, version);
		}
	}

	/// <summary>
	/// Writes the codes, flag and name in full. Then it writes only the apply-to groups that differ
	/// from the base, each with its index byte, then the settings delta, then clip overrides,
	/// cooldown and recovery in full.
	/// </summary>
	public void WriteOverride(BinaryWriter writer)
	{
		SkillAsset skillAsset = BaseSkillAsset;
		
		writer.Write((int)baseSkillCode);
		writer.Write((int)ownerUnitCode);
		writer.Write(enabled);		
		writer.Write(customName);
		int numOverridden = 0;
		List<int> overrideIndices = new List<int>();
		if (skillAsset.applyTo.Count != applyToGroups.Count)
		{
			Debug.LogError("Different apply to counts not supported yet");
		}
		// Groups are compared by index only up to the shorter list. Example: base groups A,B,C and
		// local A,B',C give one override, at index 1.
		for(int i = 0;i < Math.Min(skillAsset.applyTo.Count, applyToGroups.Count);++i)
		{
			if(!applyToGroups[i].IsEqual(skillAsset.applyTo[i]))
			{
				overrideIndices.Add(i);
				numOverridden ++;
			}
		}
		writer.Write((byte)numOverridden);
		int count = 0;
		foreach(SkillApplyToGroup group in applyToGroups)
		{
			if(overrideIndices.Contains(count))
			{
				writer.Write((byte)count);
				group.WriteOverride(writer, skillAsset.applyTo[count]);
			}
			count ++;
		}

		settings.WriteOverride(writer, skillAsset.settings);

		writer.Write((byte)clipOverrides.Count);
		foreach(var clipOverride in clipOverrides)
		{
			clipOverride.Write(writer);
		}

		initialCooldown.Write(writer);
		recovery.Write(writer);
	}
	/// <summary>
	/// Groups start as clones of the base asset's groups, and each index read replaces that group's
	/// delta in place.
	/// </summary>
	public void ReadOverride(BinaryReader reader, int version)
	{
		baseSkillCode = (SkillCode)reader.ReadInt32();
		SkillAsset skillAsset = BaseSkillAsset;

		ownerUnitCode = (UnitCode)reader.ReadInt32();
		enabled = reader.ReadBoolean();
		customName = reader.ReadString();
		applyToGroups = new List<SkillApplyToGroup>();
		foreach(SkillApplyToGroup group in skillAsset.applyTo)
		{
			applyToGroups.Add(group.Clone());
		}
		int numOverrides = (int)reader.ReadByte();
		for(int i = 0;i < numOverrides ;++i)
		{
			int groupIndex = (int)reader.ReadByte();
			SkillApplyToGroup group = applyToGroups[groupIndex];
			group.ReadOverride(reader, version, skillAsset.applyTo[groupIndex]);
		}
		settings = new SkillSettingSet();
		settings.ReadOverride(reader, version, skillAsset.settings);

		clipOverrides = new List<DESkillClipOverride>();
		// Data older than version 7 keeps the base asset's cooldown and recovery and has no clip
		// overrides.
		initialCooldown = skillAsset.initialCooldown.Clone();
		recovery = skillAsset.recovery.Clone();
		// version 7 - clip overrides, initial cooldown and recovery
		if(version >= 7)
		{
			int numClipOverrides = (int)reader.ReadByte();
			for(int i = 0;i<numClipOverrides;++i)
			{
				DESkillClipOverride clipOverride = new DESkillClipOverride();
				clipOverride.Read(reader, version);
				clipOverrides.Add(clipOverride);
			}
			initialCooldown.Read(reader, version);
			recovery.Read(reader, version);
		}
	}
}
