/*
 * Holds the numeric data behind skills: per-type resistances, level-scaled formulas parsed from
 * compact text, and a list of such formulas keyed by setting type. A formula is a base value plus
 * per-unit-level and per-skill-level modifiers, parsed from strings like "10+2S-0.5L". It can also
 * carry a random percent range and a display format. Each type writes and reads itself in a fixed
 * field order with BinaryWriter and BinaryReader. The override methods store only entries that
 * differ from an original and rebuild the rest from that original.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[System.Serializable]
public class ResistDef
{
    public float armor;
    public float fire;
    public float ice;
    public float poison;
    public float light;
    public float shadow;
    public float lightning;
    public float stun;

	public ResistDef() {}

    public ResistDef Clone()
    {
        return new ResistDef
        {
            armor = armor,            
            fire = fire,
            ice = ice,
            poison = poison,
            light = light,
            shadow = shadow,
            lightning = lightning,
            stun = stun,
        };
    }

	/// <summary>
	/// Physical maps to armor and Cold to ice; an unmapped type is only logged, and nothing
	/// changes.
	/// </summary>
	public void SetResistValue(DamageType damageType, float value)
	{
		switch (damageType) {
		case DamageType.Physical:
			armor = value;
			break;
		case DamageType.Fire:
			fire = value;
			break;
		case DamageType.Cold:
			ice = value;
			break;
		case DamageType.Poison:
			poison = value;
			break;
		case DamageType.Light:
			light = value;
			break;
		case DamageType.Shadow:
			shadow = value;
			break;
		case DamageType.Lightning:
			lightning = value;
			break;
		case DamageType.Stun:
			stun = value;
			break;
		default:
			Debug.LogError("Invalid type");
			break;
		}
	}

    /// <summary>
    /// Unmapped damage types log an error and fall back to the armor value.
    /// </summary>
    public float GetResistValue(DamageType damageType)
	{
        switch (damageType)
		{
        case DamageType.Physical:
            return armor;
        case DamageType.Fire:
            return fire;
        case DamageType.Cold:
            return ice;
        case DamageType.Poison:
            return poison;
        case DamageType.Light:
            return light;
        case DamageType.Shadow:
            return shadow;
        case DamageType.Lightning:
            return lightning;
        case DamageType.Stun:
            return stun;
        default:
            Debug.LogError("Invalid type");
            return armor;
        }
    }

    /// <summary>
    /// ReadOverride uses this to apply each stored entry by ResistType; an unknown type is logged
    /// and skipped.
    /// </summary>
    void SetResetTypeValue(ResistType type, float value)
    {
        switch (type)
        {
        case ResistType.armor:
            armor = value;
            break;
        case ResistType.fire:
            fire = value;
            break;
        case ResistType.ice:
            ice = value;
            break;
        case ResistType.poison:
            poison = value;
            break;
        case ResistType.light:
            light = value;
            break;
        case ResistType.shadow:
            shadow = value;
            break;
        case ResistType.lightning:
            lightning = value;
            break;
        case ResistType.stun:
            stun = value;
            break;
        default:
            Debug.LogError("Invalid resist type " + type);
            break;
        }        
    }

    /// <summary>
    /// Unknown resist types return 0 silently, unlike the DamageType overload, which logs.
    /// </summary>
    public float GetResistValue(ResistType resistType)
    {
        switch (resistType)
        {
        case ResistType.armor:
            return armor;
        case ResistType.fire:
            return fire;
        case ResistType.ice:
            return ice;
        case ResistType.poison:
            return poison;
        case ResistType.light:
            return light;
        case ResistType.shadow:
            return shadow;
        case ResistType.lightning:
            return lightning;
        case ResistType.stun:
            return stun;
        }
        return 0;
    }

    /// <summary>
    /// Unknown types return a fixed English text instead of a localized one.
    /// </summary>
    public static string GetString(ResistType resistType)
    {
        switch (resistType)
        {
        case ResistType.armor:
            return Localization.Instance.GetText("Enum.ResistType.Armor");
        case ResistType.fire:
            return Localization.Instance.GetText("Enum.ResistType.Fire");
        case ResistType.ice:
            return Localization.Instance.GetText("Enum.ResistType.Ice");
        case ResistType.poison:
            return Localization.Instance.GetText("Enum.ResistType.Poison");
        case ResistType.light:
            return Localization.Instance.GetText("Enum.ResistType.Light");
        case ResistType.shadow:
            return Localization.Instance.GetText("Enum.ResistType.Shadow");
        case ResistType.lightning:
            return Localization.Instance.GetText("Enum.ResistType.Lightning");
        case ResistType.stun:
		    return Localization.Instance.GetText("Enum.ResistType.Stun");
        default:
            return "Unknown Resist Type";
        }
    }

    /// <summary>
    /// Writes eight floats in a fixed order. Read consumes them in the same order, so the two must
    /// change together.
    /// </summary>
    public void Write(BinaryWriter writer)
    {
        writer.Write(armor);
        writer.Write(fire);
        writer.Write(ice);
        writer.Write(poison);
        writer.Write(light);
        writer.Write(shadow);
        writer.Write(lightning);
        writer.Write(stun);
    }

    /// <summary>
    /// version is not consulted; every stream is read as the eight-float layout.
    /// </summary>
    public void Read(BinaryReader reader, int version)
    {
        armor = reader.ReadSingle();
        fire = reader.ReadSingle();
        ice = reader.ReadSingle();
        poison = reader.ReadSingle();
        light = reader.ReadSingle();
        shadow = reader.ReadSingle();
        lightning = reader.ReadSingle();
        stun = reader.ReadSingle();
    }

    /// <summary>
    /// Uses exact float equality, whereas WriteOverride treats nearly equal values as unchanged.
    /// </summary>
    public bool IsEqual(ResistDef c)
    {
		return  
			   armor == c.armor
			&& fire == c.fire
			&& ice == c.ice
			&& poison == c.poison
			&& light == c.light
			&& shadow == c.shadow
			&& lightning == c.lightning
			&& stun == c.stun;
    }


    /// <summary>
    /// The leading byte counts the fields that differ from orig by more than Mathf.Approximately
    /// allows; e.g. only fire and stun changed gives 2. ReadOverride reads that count and then
    /// expects exactly that many type-byte and float pairs, so the entries that follow must agree
    /// with it.
    /// </summary>
    public void WriteOverride(BinaryWriter writer, ResistDef orig)
    {
        int dirtyValueCount = 0;
        dirtyValueCount += Mathf.Approximately(armor, orig.armor) ? 0 : 1;              
        dirtyValueCount += Mathf.Approximately(fire, orig.fire) ? 0 : 1;
        dirtyValueCount += Mathf.Approximately(ice, orig.ice) ? 0 : 1;
        dirtyValueCount += Mathf.Approximately(poison, orig.poison) ? 0 : 1;
        dirtyValueCount += Mathf.Approximately(light, orig.light) ? 0 : 1;
        dirtyValueCount += Mathf.Approximately(shadow, orig.shadow) ? 0 : 1;
        dirtyValueCount += Mathf.Approximately(lightning, orig.lightning) ? 0 : 1;
        dirtyValueCount += Mathf.Approximately(stun, orig.stun) ? 0 : 1;

        writer.Write((byte)dirtyValueCount);

        DEOverrideSettingWriter settingWriter = new DEOverrideSettingWriter(writer);
        
        settingWriter.WriteFloat((byte)ResistType.armor, orig.armor, armor);        
        settingWriter.WriteFloat((byte)ResistType.fire, orig.fire, fire);
        settingWriter.WriteFloat((byte)ResistType.ice, orig.ice, ice);
        settingWriter.WriteFloat((byte)ResistType.poison, orig.poison, poison);
        settingWriter.WriteFloat((byte)ResistType.light, orig.light, light);
        settingWriter.WriteFloat((byte)ResistType.shadow, orig.shadow, shadow);
        settingWriter.WriteFloat((byte)ResistType.lightning, orig.lightning, lightning);
        settingWriter.WriteFloat((byte)ResistType.stun, orig.stun, stun);
    }

    /// <summary>
    /// Starts from a full copy of orig and then overwrites only the listed fields, so absent fields
    /// keep orig's values.
    /// </summary>
    public void ReadOverride(BinaryReader reader, int version, ResistDef orig)
    {
        armor = orig.armor;
        fire = orig.fire;
        ice = orig.ice;
        poison = orig.poison;
        light = orig.light;
        shadow = orig.shadow;
        lightning = orig.lightning;
        stun = orig.stun;

        int dirtyValueCount = reader.ReadByte();

        for (int i = 0; i < dirtyValueCount; ++i)
        {
            ResistType setting = (ResistType)reader.ReadByte();
            float value = reader.ReadSingle();
            SetResetTypeValue(setting, value);
        }
    }
}

/// <summary>
/// A formula whose GetValue subtracts both level modifiers from the base, the opposite sign
/// convention to SkillSetting.
/// </summary>
[System.Serializable]
public class SkillCalcSetting
{    
	public float baseValue;
	public float skillLevelMod;
	public float unitLevelMod;

	public SkillCalcSetting() {}
    
    public SkillCalcSetting Clone()
    {
        return new SkillCalcSetting
        {
           baseValue = baseValue,
           skillLevelMod = skillLevelMod,
           unitLevelMod = unitLevelMod,
        };        
    }

	public bool IsZero()
	{
		return 
			    baseValue == 0
			 && skillLevelMod == 0
			 && unitLevelMod == 0;               
	}

    /// <summary>
    /// Example: baseValue 8, unitLevelMod 0.1 and skillLevelMod 1 at actor level 10 and skill level
    /// 2 give 8 - 1 - 2 = 5.
    /// </summary>
    public float GetValue(int actorLevel, int skillLevel)
    {
        return baseValue
            - ((actorLevel) * unitLevelMod)
            - ((skillLevel) * skillLevelMod);            
    }

    /// <summary>
    /// There is no random range here, so Roll, MinRoll and MaxRoll all return GetValue.
    /// </summary>
    public float Roll(int actorLevel, int skillLevel)
    {                
		return GetValue(actorLevel, skillLevel);
    }

    public float MinRoll(int actorLevel, int skillLevel)
    {            
        return GetValue(actorLevel, skillLevel);        
    }

    public float MaxRoll(int actorLevel, int skillLevel)
    {        
        return GetValue(actorLevel, skillLevel);        
    }

    public static SkillCalcSetting Parse(string data)
    {
        SkillCalcSetting set = new SkillCalcSetting();
        set.ParseData(data);
        return set;
    }

    /// <summary>
    /// Spaces are removed first. Regex.Split with a capture group keeps the sign delimiters as
    /// their own entries, so "10+2S-0.5L" becomes "10", "+", "2S", "-", "0.5L". That gives
    /// baseValue 10, skillLevelMod 2 and unitLevelMod -0.5. A minus sets the sign for the following
    /// parts until a plus resets it. A repeated kind overwrites the earlier one, and empty input
    /// changes nothing.
    /// </summary>
    public void ParseData(string data)
    {
        data = data.Replace(" ", string.Empty);
        if (data.Length == 0) return;

        string[] groups = System.Text.RegularExpressions.Regex.Split(data, @"([-+\[R])");

        float mod = 1.0f;

        for (int i = 0; i < groups.Length; ++i)
        {
            string part = groups[i];
            if (part.Contains("-"))
                mod = -1.0f;
            else
                if (part == "+")
                    mod = 1.0f;
                else if (part.Contains("S"))
                {
                    part = part.Replace("S", string.Empty);
                    skillLevelMod = mod * float.Parse(part, System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                    if (part.Contains("L"))
                    {
                        part = part.Replace("L", string.Empty);
                        unitLevelMod = mod * float.Parse(part, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else
                        baseValue = mod * float.Parse(part, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Writes base, skill modifier and unit modifier in that order; Read must match.
    /// </summary>
    public void Write(BinaryWriter writer)
    {
        writer.Write(baseValue);
        writer.Write(this.skillLevelMod);
        writer.Write(this.unitLevelMod);
    }

    public void Read(BinaryReader reader, int version)
    {
        baseValue = reader.ReadSingle();
        skillLevelMod = reader.ReadSingle();
        unitLevelMod = reader.ReadSingle();
    }    
}

/// <summary>
/// One level-scaled value: base plus unit-level and skill-level modifiers, optionally spread by a
/// percent range and divided by 100 when isPercent is set.
/// </summary>
[System.Serializable]
public class SkillSetting
{
    /// <summary>
    /// A global switch: when false, every instance's rolls ignore range and return the raw value.
    /// </summary>
    public static bool rangeEnabled = true;
    public SkillSettingType settingType;
    public float baseValue;
    public float skillLevelMod;
    public float unitLevelMod;
    public float range;
    public bool isPercent;
	public string formating = string.Empty;

    public SkillSetting() {}

	public SkillSetting Clone()
	{
		return new SkillSetting
		{			
			settingType = settingType,			
			baseValue = baseValue,
			skillLevelMod = skillLevelMod,
			unitLevelMod = unitLevelMod,
			range = range,
			isPercent = isPercent,
			formating = formating,
		};
	}

    /// <summary>
    /// Example: baseValue 10, unitLevelMod 0.5 and skillLevelMod 2 at actor level 4 and skill level
    /// 3 give 10 + 2 + 6 = 18.
    /// </summary>
    private float GetRawValue(int actorLevel, int skillLevel)
    {
        float val = baseValue
            + ((actorLevel) * unitLevelMod)
            + ((skillLevel) * skillLevelMod);

        return val;
    }

    /// <summary>
    /// range is a percentage on each side. With range 20 and a raw value of 10, the raw value is
    /// multiplied by 1 plus rand.Range(-0.2, 0.2). isPercent then divides the result by 100.
    /// </summary>
    public float Roll(DRandom rand, int actorLevel, int skillLevel)
    {        
        float val = 0;
        if (range == 0 || !rangeEnabled)
			val = GetRawValue(actorLevel, skillLevel);
        else
        {
            float halfRange = range / 100;
            val = GetRawValue(actorLevel, skillLevel) * (1 + rand.Range(-halfRange, halfRange));
        }

        return isPercent ? val / 100 : val;
    }

    /// <summary>
    /// The lower edge of Roll: the raw value times (1 - range/100), so 10 with range 20 gives 8.
    /// MaxRoll mirrors this with (1 + range/100), giving 12.
    /// </summary>
    public float MinRoll(int actorLevel, int skillLevel)
    {
        float val = 0;
        if (range == 0 || !rangeEnabled)
            val = GetRawValue(actorLevel, skillLevel);
        else
        {
            float halfRange = range / 100;
            val = GetRawValue(actorLevel, skillLevel) * (1 - halfRange);
        }

        return isPercent ? val / 100 : val;
    }

    /// <summary>
    /// Ignores range and returns the unspread value, logging a warning when a range would otherwise
    /// apply. SkillSettingSet.GetValue, and through it the stat bonuses, rely on this.
    /// </summary>
    public float GetFixedValue(int actorLevel, int skillLevel)
    {
        if (rangeEnabled && range != 0)
            Debug.LogWarning("Trying to get a fixed value in a range e.g 2-5 instead of just 4 (" + range + ")");
        float val = GetRawValue(actorLevel, skillLevel);        
        return isPercent ? val / 100 : val;        
    }

    public float MaxRoll(int actorLevel, int skillLevel)
    {
        float val = 0;
        if (range == 0 || !rangeEnabled)
            val = GetRawValue(actorLevel, skillLevel);
        else
        {
            float halfRange = range / 100;
            val = GetRawValue(actorLevel, skillLevel) * (1 + halfRange);
        }

        return isPercent ? val / 100 : val;
    }

    public static SkillSetting Parse(SkillSettingType settingType, string data)
    {
        SkillSetting set = new SkillSetting();
        set.settingType = settingType;
        set.ParseData(data);
        return set;
    }

    protected void ParseRange(string part)
    {
        range = float.Parse(part, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// A format containing "%" or "P" divides base and both modifiers by 100, but only the values
    /// parsed so far. For this reason the format must come after the numbers; e.g. "10+2S[P]" gives
    /// baseValue 0.1 and skillLevelMod 0.02. isPercent is not set here.
    /// </summary>
    protected void ParseFormat(string part)
    {
        formating = part.Replace("[", string.Empty).Replace("]", string.Empty);
        if (formating.Contains("%") || formating.Contains("P"))
        {
            baseValue /= 100.0f;
            unitLevelMod /= 100.0f;
            skillLevelMod /= 100.0f;
        }
    }

    /// <summary>
    /// Same grammar as SkillCalcSetting.ParseData, plus "[" and "R" tokens that consume the
    /// following entry as a format or a range and skip it with i++; "10R20" yields baseValue 10 and
    /// range 20. Because the split also breaks on "-", "+", "R" and "[", format text must avoid
    /// those characters.
    /// </summary>
    public void ParseData(string data)
    {
        data = data.Replace(" ", string.Empty);
        if (data.Length == 0) return;

        string[] groups = System.Text.RegularExpressions.Regex.Split(data, @"([-+\[R])");

        float mod = 1.0f;

        for (int i = 0; i < groups.Length; ++i)
        {
            string part = groups[i];
            if (part.Contains("-"))
                mod = -1.0f;
            else
                if (part == "+")
                    mod = 1.0f;
                else if (part == "[")
                {
                    ParseFormat(groups[i + 1]);
                    i++;
                } 
                else if (part == "R")
                {
                    ParseRange(groups[i + 1]);
                    i++;
                }
                else if (part.Contains("S"))
                {
                    part = part.Replace("S", string.Empty);
                    skillLevelMod = mod * float.Parse(part, System.Globalization.CultureInfo.InvariantCulture);                    
                }
                else
                    if (part.Contains("L"))
                    {
                        part = part.Replace("L", string.Empty);
                        unitLevelMod = mod * float.Parse(part, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else
                        baseValue = mod * float.Parse(part, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Field order must match Read exactly. settingType is stored as one byte and formating as a
    /// length-prefixed string.
    /// </summary>
    public void Write(BinaryWriter writer)
    {
        writer.Write((byte)settingType);
        writer.Write(baseValue);
        writer.Write(this.skillLevelMod);
        writer.Write(this.unitLevelMod);
        writer.Write(this.range);
        writer.Write(this.isPercent);
        writer.Write(this.formating);        
    }

    public void Read(BinaryReader reader, int version)
    {        
        settingType = (SkillSettingType)reader.ReadByte();
        baseValue = reader.ReadSingle();
        skillLevelMod = reader.ReadSingle();
        unitLevelMod = reader.ReadSingle();
        range = reader.ReadSingle();
        isPercent = reader.ReadBoolean();
        formating = reader.ReadString();
    }    

    /// <summary>
    /// Compares every stored field exactly; SkillSettingSet.WriteOverride uses this to pick the
    /// entries to store.
    /// </summary>
    public bool IsEqual(SkillSetting c)
    {
		return  
			   c.settingType == settingType					    
			&& c.baseValue == baseValue
			&& c.skillLevelMod == skillLevelMod
			&& c.unitLevelMod == unitLevelMod
			&& c.range == range
			&& c.isPercent == isPercent
			&& c.formating == formating;
    }
}

/// <summary>
/// An ordered list of SkillSetting. Lookups scan it linearly and return the first entry with the
/// requested type, so a duplicate type hides later entries.
/// </summary>
[System.Serializable]
public class SkillSettingSet
{
    public List<SkillSetting> settings;

	public SkillSettingSet() {}
    
    public SkillSettingSet Clone()
    {
        SkillSettingSet clone = new SkillSettingSet();
        clone.settings = new List<SkillSetting>();
        foreach (var cModifier in settings)
        {
            clone.settings.Add(cModifier.Clone());
        }
        return clone;
    }

	/// <summary>
	/// Must run, or settings must otherwise be assigned, before ParseAdd or Add append to the list.
	/// </summary>
	public void Init()
	{
        this.settings = new List<SkillSetting>();
	}

    /// <summary>
    /// The setting must exist, or changing its fields throws a NullReferenceException. FixedValue
    /// and IsPercent have the same precondition.
    /// </summary>
    public void ConvertToPercent(SkillSettingType type)
    {
        var setting = GetSkillSetting(type);
        setting.baseValue /= 100;
        setting.unitLevelMod /= 100;
        setting.skillLevelMod /= 100;
    }

	public SkillSetting GetSkillSetting(SkillSettingType type)
	{
		foreach (var setting in settings)
		{
			if (setting.settingType == type)
			{
				return setting;
			}
		}
	    return null;
	}

    /// <summary>
    /// Turns the setting into a constant by zeroing both level modifiers.
    /// </summary>
    public void FixedValue(SkillSettingType type, float value)
    {
        var setting = GetSkillSetting(type);
        setting.unitLevelMod = 0;
        setting.skillLevelMod = 0;
        setting.baseValue = value;
    }

	public void ParseAdd(SkillSettingType settingType, string data)
	{
		if (data.Length == 0)
			return;

		SkillSetting modifier = SkillSetting.Parse(settingType, data);
		this.settings.Add(modifier);
	}

	public void Add(SkillSettingType settingType, float baseValue, float actorLevelMod = 0, float skillLevelMod = 0)
	{
		SkillSetting modifier = new SkillSetting();
		modifier.settingType = settingType;
		modifier.baseValue = baseValue;
		modifier.unitLevelMod = actorLevelMod;
		modifier.skillLevelMod = skillLevelMod;
		this.settings.Add(modifier);
	}

	/// <summary>
	/// Falls back to "n0" when the setting is missing or has no format.
	/// </summary>
	public string GetFormating(SkillSettingType type)
	{
        SkillSetting mod = GetSkillSetting(type);
        if (mod == null || mod.formating == string.Empty)
            return "n0";
        return mod.formating;
    }

	/// <summary>
	/// Returns false when there is no format string, even if isPercent is set.
	/// </summary>
	public bool GetIsPercent(SkillSettingType type)
	{
        SkillSetting mod = GetSkillSetting(type);
        if (mod == null || mod.formating == string.Empty)
            return false;
        return mod.isPercent;
	}

    /// <summary>
    /// The Max type is a sentinel that returns float.MaxValue without a lookup, and a missing
    /// setting yields 0. Roll, MinRoll and MaxRoll below follow the same two rules.
    /// </summary>
    public float GetValue(SkillSettingType type, int actorLevel, int skillLevel)
    {
        if (type == SkillSettingType.Max)
            return float.MaxValue;

        SkillSetting set = GetSkillSetting(type);
        if (set == null)
            return 0;
        return set.GetFixedValue(actorLevel, skillLevel);        
    }

    public bool IsPercent(SkillSettingType type)
    {
        SkillSetting set = GetSkillSetting(type);
		return set.isPercent;        
    }

    public float Roll(DRandom rand, SkillSettingType type, int actorLevel, int skillLevel)
    {
        if (type == SkillSettingType.Max)
            return float.MaxValue;

        SkillSetting set = GetSkillSetting(type);
        if (set == null)
            return 0;
        return set.Roll(rand, actorLevel, skillLevel);
    }

    public float MinRoll(SkillSettingType type, int actorLevel, int skillLevel)
    {
        if (type == SkillSettingType.Max)
            return float.MaxValue;

        SkillSetting set = GetSkillSetting(type);
        if (set == null)
            return 0;
        return set.MinRoll(actorLevel, skillLevel);
    }

    public float MaxRoll(SkillSettingType type, int actorLevel, int skillLevel)
    {
        if (type == SkillSettingType.Max)
            return float.MaxValue;

        SkillSetting set = GetSkillSetting(type);
        if (set == null)
            return 0;
        return set.MaxRoll(actorLevel, skillLevel);
    }

    /// <summary>
    /// Writes the count as a 16-bit value, then each setting's full record; Read expects the same
    /// layout.
    /// </summary>
    public void Write(BinaryWriter writer)
    {
        writer.Write((short)settings.Count);
        foreach (SkillSetting modifier in settings)
        {
            modifier.Write(writer);
        }
    }

    public void Read(BinaryReader reader, int version)
    {
        int modifierCount = reader.ReadInt16();
        this.settings = new List<SkillSetting>();
        for (int i = 0; i < modifierCount; ++i)
        {
            SkillSetting modifier = new SkillSetting();
            modifier.Read(reader, version);
            this.settings.Add(modifier);
        }
    }

    /// <summary>
    /// Entries are compared index by index, so both lists must hold matching settings in the same
    /// order. The output is a byte count, then a byte index and a full record for each changed
    /// entry, which limits indexes to 255. If only entry 2 changed, it writes 1, then 2, then that
    /// setting.
    /// </summary>
    public void WriteOverride(BinaryWriter writer, SkillSettingSet orig)
    {
        List<int> writeIndexes = new List<int>();

        if (orig.settings.Count != this.settings.Count)
        {
            Debug.LogError("Diff settings count not supported");
        }

        for (int i = 0; i < this.settings.Count; ++i)
        {
            if (!this.settings[i].IsEqual(orig.settings[i]))
            {
                writeIndexes.Add(i);
            }
        }

        writer.Write((byte)writeIndexes.Count);
        foreach (int index in writeIndexes)
        {
            writer.Write((byte)index);
            this.settings[index].Write(writer);
        }        

    }

    /// <summary>
    /// Rebuilds the list from clones of orig so unchanged entries carry over. It then overwrites
    /// each stored index in place with the full record that follows.
    /// </summary>
    public void ReadOverride(BinaryReader reader, int version, SkillSettingSet orig)
    {
        this.settings = new List<SkillSetting>();

        foreach (SkillSetting s in orig.settings)
        {
            this.settings.Add(s.Clone());
        }

        int dirtySettingsCount = reader.ReadByte();

        for (int i = 0; i < dirtySettingsCount; ++i)
        {
            int settingIndex = reader.ReadByte();
            SkillSetting setting = this.settings[settingIndex];
            setting.Read(reader, version);
        }
    }
}
