/*
 * Holds an editable unit definition based on a stored UnitAsset: its stats, the base skills it
 * inherits with per-skill enable flags, extra custom DESkill entries, looks and equipment.
 * CreateFromUnitAsset copies a base asset into this form, and CreateUnitAsset turns it back into a
 * runtime UnitAsset with its skills attached. Write and Read store every field in a fixed order.
 * WriteOverride and ReadOverride store disabled skills, custom skills and keyed entries for
 * changed stats, and reading resets the stats to the base asset before applying those entries.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;

[System.Serializable]
public class DEUnit
{
	/// <summary>
	/// A negative value marks a custom unit (see IsCustom). CreateFromUnitAsset without an ID uses
	/// the unit code. Stored as 16 bits in both binary formats.
	/// </summary>
	public int unitID;
	public string customName;	
	[NonSerialized][Newtonsoft.Json.JsonIgnore][System.Xml.Serialization.XmlIgnore]
	private UnitAsset _baseUnitAsset;
	public UnitCode baseUnitCode;	
	public float initiative;
	public LevelValue maxHP;
	public LevelValue attack;
	public LevelValue defense;
	public float dodgeChance;
	public ResistDef resist;
	public List<DESkill> skills;

	public List<DEUnitBaseSkill> baseSkills = new List<DEUnitBaseSkill>();
	public UnitSkin skin = UnitSkin.None;
	public float movement = 1.0f;
	public int soulSkillCooldown = 10;
	public float goldMult = 1.0f;
	public int soulSkillCost = 100;
	/// <summary>
	/// Hex colour as RRGGBB or RRGGBBAA, converted by HexToColor in CreateUnitAsset.
	/// </summary>
	public string tintColor = "FFFFFF";
	public WeaponCode weaponCode;
	public ArmorSetCode armorSetCode;
	public int weaponLevel = 1;
	public int armorSetLevel = 1;
	public bool isBoss;
	/// <summary>
	/// Used as the level of soul skills in DEStageUnit.CreateTeamMember; stored as a single byte.
	/// </summary>
	public int starLevel;

	[Newtonsoft.Json.JsonIgnore][System.Xml.Serialization.XmlIgnore]
	public UnitAsset BaseUnitAsset
	{
		get 
		{ 
			if (_baseUnitAsset == null)
			{
				_baseUnitAsset = DataAsset.Instance.def.GetUnit(baseUnitCode);	
			}
			return _baseUnitAsset; 
		} 
	}

	public void SetUnitCode(UnitCode baseUnitCode)
	{
		this.baseUnitCode = baseUnitCode;
		_baseUnitAsset = DataAsset.Instance.def.GetUnit(baseUnitCode);
	}

	public string customDescription{
		get{
			return BaseUnitAsset.Description;
		}
	}

	public DEUnit()
	{

	}

	public bool IsCustom()
	{		
		return unitID < 0;
	}
	/// <summary>
	/// Builds from the source unit's base asset only, so stats and skills edited on the source unit
	/// are not carried over.
	/// </summary>
	public static DEUnit CreateFromUnit(DEUnit unit, int uniqueID)
	{
		return CreateFromUnitAsset(unit.BaseUnitAsset, uniqueID);
	}
	public static DEUnit CreateFromUnitAsset(UnitAsset asset)
	{
		return CreateFromUnitAsset(asset, (int)asset.unitCode);
	}
	/// <summary>
	/// Copies the stats, cloning the level-based values and resistances. Base skills are added in
	/// this order: passive, active, then soul, and a soul definition without an asset is skipped.
	/// Tint and skin start at their defaults, and there are no custom skills.
	/// </summary>
	public static DEUnit CreateFromUnitAsset(UnitAsset asset, int uniqueID)
	{
		DEUnit deUnitAsset = new DEUnit();
		deUnitAsset.SetUnitCode(asset.unitCode);
		deUnitAsset.unitID = uniqueID;
		deUnitAsset.customName = asset.UnitName;
		deUnitAsset.movement = asset.movement;
		deUnitAsset.soulSkillCooldown = asset.soulSkillCooldown;
		deUnitAsset.initiative = asset.initiative;
		deUnitAsset.goldMult = asset.goldMult;
		deUnitAsset.maxHP = asset.maxHP.Clone();
		deUnitAsset.attack = asset.attack.Clone();
		deUnitAsset.defense = asset.defense.Clone();
		deUnitAsset.dodgeChance = asset.dodgeChance;
		deUnitAsset.soulSkillCost = asset.soulSkillCost;

		deUnitAsset.resist = asset.resist.Clone();
		deUnitAsset.skills = new List<DESkill>();

		deUnitAsset.tintColor = "FFFFFF";
		deUnitAsset.skin = UnitSkin.None;
		deUnitAsset.isBoss = asset.isBoss;

		foreach(var skill in asset.passiveSkillDefs)
		{
			deUnitAsset.AddBaseSkillDef(skill);
		}
		foreach(var skill in asset.skillDefs)
		{
			deUnitAsset.AddBaseSkillDef(skill);
		}
		if(asset.soulSkillDef != null && asset.soulSkillDef.skillAsset != null)
		{
			deUnitAsset.AddBaseSkillDef(asset.soulSkillDef);
		}
		return deUnitAsset;
	}

	void AddBaseSkillDef(UnitSkillDef skillDef)
	{
		DEUnitBaseSkill baseSkill = new DEUnitBaseSkill();
		baseSkill.Init(skillDef.skillAsset);
		baseSkills.Add(baseSkill);
	}

	/// <summary>
	/// Uses only the base unit code and the skin; edited stats and skills are not applied here.
	/// </summary>
	public TeamMemberDef BuildTeamMember(int row, int col, int level)
	{
		TeamMemberDef def = TeamMemberDef.CreateTeamMember(baseUnitCode, row, col, level);
		def.skin = skin;
		return def;
	}

	/// <summary>
	/// A soul skill replaces any soul skill already set, so the last one added wins. Skill types
	/// other than these three are not added.
	/// </summary>
	void AddUnitSkill(UnitAsset unit, SkillAsset skill, RuntimeAnimatorController animationController)
	{
		UnitSkillDef def = new UnitSkillDef();
		def.skillAsset = skill;
		def.skillAC = animationController;
		switch(skill.skillType)
		{					
		case SkillType.Passive:
			unit.passiveSkillDefs.Add(def);
			break;
		case SkillType.Active:
			unit.skillDefs.Add(def);
			break;
		case SkillType.Soul:
			unit.soulSkillDef = def;
			break;
		}
	}

	/// <summary>
	/// Removes 0x and # and reads two hex digits each for red, green and blue. Alpha is read only
	/// when exactly eight digits remain; otherwise it is 255. Example: "#FF8000" gives 255, 128, 0,
	/// 255. Fewer than six digits makes Substring throw.
	/// </summary>
	public static Color HexToColor(string hex)
	{
		hex = hex.Replace ("0x", "");
		hex = hex.Replace ("#", "");
		byte a = 255;
		byte r = byte.Parse(hex.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4,2), System.Globalization.NumberStyles.HexNumber);
		if (hex.Length == 8){
			a = byte.Parse(hex.Substring(6,2), System.Globalization.NumberStyles.HexNumber);
		}		
		return new Color32(r,g,b,a);
	}

	/// <summary>
	/// Starts from a skill-less clone of the base asset and copies the edited stats onto it. It
	/// then adds enabled base skills with their own controllers, followed by enabled custom skills
	/// with controllers built from their clip overrides. Because custom skills come second, an
	/// enabled custom soul skill replaces the base one.
	/// </summary>
	public UnitAsset CreateUnitAsset()
	{
		UnitAsset baseUnitAsset = BaseUnitAsset;
		UnitAsset unitAsset = BaseUnitAsset.CloneWithoutSkills();
		

		unitAsset.movement = movement;
		unitAsset.soulSkillCooldown = soulSkillCooldown;
		unitAsset.initiative = initiative;
		unitAsset.goldMult = goldMult;
		unitAsset.maxHP = maxHP.Clone();
		unitAsset.attack = attack.Clone();
		unitAsset.defense = defense.Clone();
		unitAsset.dodgeChance = dodgeChance;
		unitAsset.soulSkillCost = soulSkillCost;
		unitAsset.resist = resist.Clone();
		unitAsset.isBoss = isBoss;
		
		unitAsset.view.baseColor = HexToColor(tintColor);

		foreach(DEUnitBaseSkill baseSkill in baseSkills)
		{
			if(!baseSkill.enabled)
			{
				continue;
			}
			AddUnitSkill(unitAsset, baseSkill.SkillAsset, baseSkill.AnimationController);
		}

		foreach(DESkill skill in skills)
		{
			if(!skill.enabled)
			{
				continue;
			}
			SkillAsset skillAsset = skill.CreateSkillAsset();
			AddUnitSkill(unitAsset, skillAsset, skill.GetAnimationController(skill, baseUnitAsset, unitAsset, skillAsset));
		}
		return unitAsset;
	}
	
	/// <summary>
	/// Order must match Read. Counts are cast to short, and several fields are narrowed to short or
	/// byte.
	/// </summary>
	public void Write(BinaryWriter writer)
	{
		writer.Write((short)baseSkills.Count);
		foreach(DEUnitBaseSkill baseSkill in baseSkills)
		{
			baseSkill.Write(writer);
		}


		writer.Write((short)unitID);
		writer.Write(customName);
		writer.Write((int)baseUnitCode);
		writer.Write((short)skin);
		writer.Write(movement);
		writer.Write((short)soulSkillCooldown);
		writer.Write(initiative);
		writer.Write(goldMult);
		
		maxHP.Write(writer);
		attack.Write(writer);
		defense.Write(writer);
		writer.Write(dodgeChance);
		writer.Write((short)soulSkillCost);
		resist.Write(writer);
		writer.Write((short)skills.Count);
		foreach(DESkill skill in skills)
		{
			skill.Write(writer);
		}
		writer.Write(tintColor);
		writer.Write((short)weaponCode);
		writer.Write((short)armorSetCode);
		writer.Write((short)weaponLevel);
		writer.Write((short)armorSetLevel);
		writer.Write(isBoss);
		writer.Write((byte)starLevel);
	}
	/// <summary>
	/// Starting with version 6, starLevel is present; older data keeps its current value.
	/// </summary>
	public void Read(BinaryReader reader, int version)
	{
		int numBaseSkills = reader.ReadInt16();
		baseSkills = new List<DEUnitBaseSkill>();
		for(int i = 0;i < numBaseSkills;++i)
		{
			DEUnitBaseSkill baseSkill = new DEUnitBaseSkill();
			baseSkill.Read(reader, version);
			baseSkills.Add(baseSkill);
		}
	
		unitID = reader.ReadInt16();
		customName = reader.ReadString();
		baseUnitCode = (UnitCode)reader.ReadInt32();
		skin = (UnitSkin)reader.ReadInt16();
		movement = reader.ReadSingle();
		soulSkillCooldown = reader.ReadInt16();
		initiative = reader.ReadSingle();
		goldMult = reader.ReadSingle();
		
		maxHP = new LevelValue();
		maxHP.Read(reader, version);
		attack = new LevelValue();
		attack.Read(reader, version);
		defense = new LevelValue();
		defense.Read(reader, version);
		dodgeChance = reader.ReadSingle();
		soulSkillCost = reader.ReadInt16();
		resist = new ResistDef();
		resist.Read(reader, version);
		int numSkills = (int)reader.ReadInt16();
		skills = new List<DESkill>();
		for(int i = 0;i<numSkills;++i)
		{
			DESkill skill = new DESkill();
			skill.Read(reader, version);
			skills.Add(skill);
		}
		tintColor = reader.ReadString();
		weaponCode = (WeaponCode)reader.ReadInt16();
		armorSetCode = (ArmorSetCode)reader.ReadInt16();
		weaponLevel = reader.ReadInt16();
		armorSetLevel = reader.ReadInt16();
		isBoss = reader.ReadBoolean();

		if(version >= 6)
		{
			starLevel = (int)reader.ReadByte();
		}
	}

	/// <summary>
	/// Writes the base unit code and lists disabled base skills by code. Custom skills always
	/// follow, each in override form. Each stat then goes out as a key byte and a value; maxHP,
	/// attack, defense and resist are written here only when they differ from the base. A final
	/// zero byte ends the key list.
	/// </summary>
	public void WriteOverride(BinaryWriter writer)
	{
		DEOverrideSettingWriter settingsWriter = new DEOverrideSettingWriter(writer);
		
		UnitAsset baseUnitAsset = BaseUnitAsset;
		
		writer.Write((int)baseUnitCode);
		//Write disabled base skills
		int numDisabledBaseSkills = 0;
		foreach(DEUnitBaseSkill skill in baseSkills)
		{
			if(!skill.enabled)
			{
				numDisabledBaseSkills ++;
			}
		}
		writer.Write((byte)numDisabledBaseSkills);
		foreach(DEUnitBaseSkill skill in baseSkills)
		{
			if(!skill.enabled)
			{
				writer.Write((int)skill.skillCode);
			}
		}

		writer.Write((short)unitID);
		writer.Write(customName == null?string.Empty:customName);
		
		writer.Write((short)skills.Count);
		foreach(DESkill skill in skills)
		{
			skill.WriteOverride(writer);
		}
		
		settingsWriter.WriteShort((int)DEUnitKey.skin, (int)UnitSkin.None, (short)skin);
		settingsWriter.WriteFloat((int)DEUnitKey.movement, baseUnitAsset.movement, movement);
		
		settingsWriter.WriteShort((int)DEUnitKey.soulSkillCooldown, baseUnitAsset.soulSkillCooldown, soulSkillCooldown);
		settingsWriter.WriteFloat((int)DEUnitKey.initiative, baseUnitAsset.initiative, initiative);
		settingsWriter.WriteFloat((int)DEUnitKey.goldMult, baseUnitAsset.goldMult, goldMult);
		
		if(!maxHP.IsEqual(baseUnitAsset.maxHP))
		{
			writer.Write((byte)DEUnitKey.maxHP);
			maxHP.Write(writer);
		}
		if(!attack.IsEqual(baseUnitAsset.attack))
		{
			writer.Write((byte)DEUnitKey.attack);
			attack.Write(writer);
		}
		if(!defense.IsEqual(baseUnitAsset.defense))
		{
			writer.Write((byte)DEUnitKey.defense);
			defense.Write(writer);
		}
		settingsWriter.WriteFloat((int)DEUnitKey.dodgeChance, baseUnitAsset.dodgeChance, dodgeChance);
		settingsWriter.WriteShort((int)DEUnitKey.soulSkillCost, baseUnitAsset.soulSkillCost, soulSkillCost);
		if(!resist.IsEqual(baseUnitAsset.resist))
		{
			writer.Write((byte)DEUnitKey.resist);
			resist.WriteOverride(writer, baseUnitAsset.resist);
		}
		settingsWriter.WriteString((int)DEUnitKey.tintColor, "FFFFFF", tintColor);

		settingsWriter.WriteShort((int)DEUnitKey.weaponCode, (short)WeaponCode.None, (short)weaponCode);
		// ReadOverrideSetting reads a level straight after every weapon code entry, so the level
		// is written only when a weapon is set. Armor works the same way.
		if(weaponCode != WeaponCode.None)
		{
			writer.Write((short)weaponLevel);
		}
		settingsWriter.WriteShort((int)DEUnitKey.armorCode, (short)ArmorSetCode.None, (short)armorSetCode);
		if(armorSetCode != ArmorSetCode.None)
		{
			writer.Write((short)armorSetLevel);
		}
		
		settingsWriter.WriteBool((int)DEUnitKey.isBoss, baseUnitAsset.isBoss, isBoss);
		settingsWriter.WriteByte((int)DEUnitKey.starLevel, 0, (byte)starLevel);
		
		writer.Write((byte)0);
	}

	DEUnitBaseSkill GetBaseSkill(SkillCode skillCode)
	{
		foreach(DEUnitBaseSkill skill in baseSkills)
		{
			if(skill.skillCode == skillCode)
			{
				return skill;
			}
		}
		return null;
	}

	/// <summary>
	/// Reads one key byte and its value into the matching field. Returns false at DEUnitKey.None,
	/// which ends ReadOverride's loop. Resist is applied onto the resist that ReadOverride has
	/// already reset from the base asset.
	/// </summary>
	bool ReadOverrideSetting(BinaryReader reader, int version)
	{
		DEUnitKey key = (DEUnitKey) reader.ReadByte();
		if(key == DEUnitKey.None)
		{
			return false;
		}
		switch(key)
		{
		case DEUnitKey.skin:
			skin = (UnitSkin)reader.ReadInt16();
			break;
		case DEUnitKey.movement:
			movement = reader.ReadSingle();
			break;
		case DEUnitKey.soulSkillCooldown:
			soulSkillCooldown = reader.ReadInt16();
			break;
		case DEUnitKey.initiative:
			initiative = reader.ReadSingle();
			break;
		case DEUnitKey.goldMult:
			goldMult = reader.ReadSingle();
			break;
		case DEUnitKey.maxHP:
			maxHP = new LevelValue();
			maxHP.Read(reader, version);
			break;
		case DEUnitKey.attack:
			attack = new LevelValue();
			attack.Read(reader, version);
			break;
		case DEUnitKey.defense:
			defense = new LevelValue();
			defense.Read(reader, version);
			break;
		case DEUnitKey.dodgeChance:
			dodgeChance = reader.ReadSingle();
			break;
		case DEUnitKey.soulSkillCost:
			soulSkillCost = reader.ReadInt16();
			break;
		case DEUnitKey.resist:
			resist.ReadOverride(reader, version, BaseUnitAsset.resist);
			break;
		case DEUnitKey.tintColor:
			tintColor = reader.ReadString();
			break;
		case DEUnitKey.weaponCode:
			weaponCode = (WeaponCode)reader.ReadInt16();
			weaponLevel = reader.ReadInt16();
			break;
		case DEUnitKey.armorCode:
			armorSetCode = (ArmorSetCode)reader.ReadInt16();			
			armorSetLevel = reader.ReadInt16();			
			break;		
		case DEUnitKey.isBoss:
			isBoss = reader.ReadBoolean();			
			break;
		case DEUnitKey.starLevel:
			starLevel = (int)reader.ReadByte();
			break;
		default:
			Debug.LogError("Invalid key " + key);
			break;
		}
		return true;
	}

	//This resets the unit stats and then fills in the overridden ones
	public void ReadOverride(BinaryReader reader, int version)
	{
		// SetUnitCode keeps the cached base asset in step, because base skills and defaults are
		// taken from it below.
		SetUnitCode((UnitCode)reader.ReadInt32());
		UnitAsset unitAsset = BaseUnitAsset;
		
		// All base skills are rebuilt as enabled, then each listed code is disabled. A code the
		// base unit lacks makes GetBaseSkill return null.
		int numDisabledBaseSkills = reader.ReadByte();
		var unitDefs = BaseUnitAsset.GetAllSkillDefs();
		baseSkills = new List<DEUnitBaseSkill>();
		foreach(var skillDef in unitDefs)
		{
			DEUnitBaseSkill baseSkill = new DEUnitBaseSkill();
			baseSkill.Init(skillDef.skillAsset);
			baseSkill.enabled = true;
			baseSkills.Add(baseSkill);
		}
		for(int i = 0;i < numDisabledBaseSkills;++i)
		{
			SkillCode skillCode = (SkillCode)reader.ReadInt32();
			DEUnitBaseSkill skill = GetBaseSkill(skillCode);
			skill.enabled = false;
		}

		unitID = reader.ReadInt16();
		customName = reader.ReadString();
		int numSkills = reader.ReadInt16();
		skills = new List<DESkill>();
		for(int i = 0;i<numSkills;++i)
		{
			DESkill skill = new DESkill();
			skill.ReadOverride(reader, version);
			skills.Add(skill);
		}
		
		// This reset must happen before the loop below, because only keys present in the data
		// replace these defaults. Weapon and armor levels fall back to 0 here.
		skin = UnitSkin.None;
		movement = unitAsset.movement;
		soulSkillCooldown = unitAsset.soulSkillCooldown;
		initiative = unitAsset.initiative;
		goldMult = unitAsset.goldMult;
		maxHP = unitAsset.maxHP.Clone();
		attack = unitAsset.attack.Clone();
		defense = unitAsset.defense.Clone();
		dodgeChance = unitAsset.dodgeChance;
		soulSkillCost = unitAsset.soulSkillCost;
		resist = unitAsset.resist.Clone();
		tintColor = "FFFFFF";
		weaponCode = WeaponCode.None;
		weaponLevel = 0;
		armorSetCode = ArmorSetCode.None;
		armorSetLevel = 0;
		isBoss = unitAsset.isBoss;
		
		while(ReadOverrideSetting(reader, version)){
		}
	}
}
