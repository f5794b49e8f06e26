/*
 * Defines a skill as a Unity ScriptableObject, together with small serializable helper records,
 * and turns its data into localized text and stat numbers. Localization keys are built from
 * locCode. Description templates then have bracketed setting names replaced with values computed
 * by the SkillSettingSet in settings. Stat and resistance bonuses are summed from the stats list,
 * where each entry names the setting that supplies its value. Clone copies the nested settings and
 * groups so that edits to the copy leave the source asset unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AudioClipSet
{
	public string name;
	public System.Collections.Generic.List<AudioClip> audioClips;	
}

[System.Serializable]
public class SkillStatsDef
{
    public bool applyToParty;
    public SkillStatsType statsType;
    public SkillSettingType settingType;    
    public List<SkillCode> applyToSkills;

    public SkillStatsDef() { }
    /// <summary>
    /// Builds a new applyToSkills list, so the clone's list can change without touching this one.
    /// applyToSkills must not be null.
    /// </summary>
    public SkillStatsDef Clone()
    {
        var clone = new SkillStatsDef();
        clone.applyToParty = applyToParty;
        clone.statsType = statsType;
        clone.settingType = settingType;
        clone.applyToSkills = new List<SkillCode>();
        clone.applyToSkills.AddRange(applyToSkills);
        return clone;
    }
}

[System.Serializable]
public class UnitClips
{
    public AnimationClip moveTo;
    public AnimationClip moveBack;
    public List<AnimationClip> attack;
    public List<AnimationClip> utility;
}


public class SkillAsset : ScriptableObject
{
	public string locCode;
	public SkillCode skillCode;
	public AttackType attackType;	
	public TargetingType targetingType;
	public SkillTrigger skillTrigger;
	public string skillIconName;
	public SkillType skillType;

    public int starLevel;
    
	public int activationLimitPerBattle;
	public SkillSettingSet settings;
	public List<SkillApplyToGroup> applyTo;
    public List<SkillStatsDef> stats;
	public List<DamageType> damageTypes;
	public SkillCalcSetting initialCooldown;
	public SkillCalcSetting recovery;
	public List<AudioClipSet> audioClipSets;		
	
	public PotionType potionType;
	public Rarity potionRarity;

    /// <summary>
    /// Returns true as soon as any applyTo group reports the op; an empty applyTo gives false.
    /// </summary>
    public bool HasOp(EffectModelOp op)
    {
        foreach (SkillApplyToGroup s in applyTo)
        {
            if (s.HasOp(op))
                return true;
        }
        return false;
    }

	/// <summary>
	/// Deep-copies settings, each applyTo group, each stats entry and both cooldown formulas.
	/// damageTypes and audioClipSets get new lists, but the AudioClipSet objects inside them are
	/// the same instances as in the source. Every list and nested formula must be non-null, or the
	/// copy throws.
	/// </summary>
	public SkillAsset Clone()
	{
		var clone = ScriptableObject.CreateInstance<SkillAsset>();
		clone.locCode = locCode;
		clone.skillCode = skillCode;
		clone.attackType = attackType;
		clone.targetingType = targetingType;
		clone.skillTrigger = skillTrigger;
		clone.skillIconName = skillIconName;
		clone.skillType = skillType;
        clone.starLevel = starLevel;
		clone.activationLimitPerBattle = activationLimitPerBattle;
		clone.settings = settings.Clone();
		clone.applyTo = new List<SkillApplyToGroup>();
        foreach (SkillApplyToGroup group in applyTo)
		{
			clone.applyTo.Add(group.Clone());
		}
        clone.stats = new List<SkillStatsDef>();
        foreach (SkillStatsDef group in stats)
        {
            clone.stats.Add(group.Clone());
        }
		clone.damageTypes = new List<DamageType>();
		clone.damageTypes.AddRange(damageTypes);
		clone.initialCooldown = initialCooldown.Clone();
		clone.recovery = recovery.Clone();
		clone.audioClipSets = new List<AudioClipSet>();
		clone.audioClipSets.AddRange(audioClipSets);
		
		clone.potionRarity = potionRarity;
		clone.potionType = potionType;
		return clone;
	}

	/// <summary>
	/// Only these four multi-target types count as area attacks; any other targeting type returns
	/// false.
	/// </summary>
	public bool IsAOEAttack()
	{
		return 
			   targetingType == TargetingType.All
			|| targetingType == TargetingType.Column
			|| targetingType == TargetingType.Enemies
			|| targetingType == TargetingType.Row;
	}

	/// <summary>
	/// Loads the sprite from the Skills resource path on every access; nothing is cached here.
	/// </summary>
	public Sprite icon
	{
		get { return ResourcesHelper.Load<Sprite>("Skills/" + skillIconName); }
	}

	/// <summary>
	/// The key is built from locCode, e.g. "Fireball" gives "Skill.Fireball.Name". The Description
	/// and LevelUpDescription keys below follow the same pattern.
	/// </summary>
	public string SkillNameLoc
	{
		get { return "Skill." + this.locCode + ".Name"; }
	}

	public string SkillName
	{
		get { return Localization.Instance.GetText(this.SkillNameLoc); }
	}

	public string SkillDescLoc
	{
		get { return "Skill." + this.locCode + ".Description"; }
	}

	public string SkillDescTemplate
	{
		get { return Localization.Instance.GetText(this.SkillDescLoc); }
	}
	
    public string SkillLevelUpDescLoc
    {
        get { return "Skill." + this.locCode + ".LevelUpDescription"; }
    }

    public string SkillLevelUpDescTemplate
    {
        get { return Localization.Instance.GetText(this.SkillLevelUpDescLoc); }
    }

    public string GetSkillDesc(int characterLevel, int skillLevel)
	{		
		string template = Localization.Instance.GetText(this.SkillDescLoc);
		string desc = ReplaceKeyWordsWithValues(template, characterLevel, skillLevel);
		return desc;
	}

    /// <summary>
    /// The level is raised by one before substitution, so the text shows next-level numbers; e.g.
    /// skillLevel 3 is formatted with level 4 values.
    /// </summary>
    public string GetSkillLevelUpDesc(int characterLevel, int skillLevel)
    {
        skillLevel++;
        string template = Localization.Instance.GetText(this.SkillLevelUpDescLoc);
        string desc = ReplaceKeyWordsWithValues(template, characterLevel, skillLevel);
        return desc;
    }

    /// <summary>
    /// Passive skills report no cooldown. Otherwise initialCooldown is bucketed: 4 or less is
    /// Short, above 4 up to 6 is Medium, and above 6 is Long; e.g. 5 gives Medium.
    /// </summary>
    public string GetCoolDownDesc(int characterLevel, int skillLevel)
    {
        if (skillType == SkillType.Passive)
            return Localization.Instance.GetText("Enum.Cooldown.None");
        float cooldown = initialCooldown.GetValue(characterLevel, skillLevel);
        if (cooldown <= 4) return Localization.Instance.GetText("Enum.Cooldown.Short");
        if (cooldown <= 6) return Localization.Instance.GetText("Enum.Cooldown.Medium");
        return Localization.Instance.GetText("Enum.Cooldown.Long");
    }

    /// <summary>
    /// The special format "Floor" rounds down and prints with no decimals, so 7.9 becomes "7". Any
    /// other string is passed straight to float.ToString.
    /// </summary>
    string FormatValue(float value, string format)
    {
        if (format == "Floor")
        {
            format = "n0";
            value = Mathf.Floor(value);
        }
        return value.ToString(format);
    }

	/// <summary>
	/// For each setting, "[Name]" gets a random roll, and "[NameMin]" and "[NameMax]" get the range
	/// bounds, where Name is the settingType enum name. Replace swaps every occurrence, so repeated
	/// placeholders share one roll. "[Name]" cannot match inside "[NameMin]" because the closing
	/// bracket differs. Placeholders without a matching setting stay in the text.
	/// </summary>
	string ReplaceKeyWordsWithValues(string template, int characterLevel, int skillLevel)
	{
        DRandom rand = new DRandom();
        foreach (SkillSetting mod in settings.settings)
		{
            
            string key = "[" + mod.settingType.ToString() + "]";
            if (template.Contains(key))
            {
                template = template.Replace(key, FormatValue(mod.Roll(rand, characterLevel, skillLevel), mod.formating));
            }

            key = "[" + mod.settingType.ToString() + "Min]";
            if (template.Contains(key))
            {
                template = template.Replace(key, FormatValue(mod.MinRoll(characterLevel, skillLevel), mod.formating));
            }            

            key = "[" + mod.settingType.ToString() + "Max]";
            if (template.Contains(key))
            {
                template = template.Replace(key, FormatValue(mod.MaxRoll(characterLevel, skillLevel), mod.formating));
            }
		}

		return template;
	}
    
    /// <summary>
    /// True if any applyTo group lists at least one skill.
    /// </summary>
    public bool HasApplyToSkills()
    {
        foreach (SkillApplyToGroup group in applyTo)
        {
            if (group.skills.Count > 0)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Sums the fixed value of the referenced setting for each stats entry whose statsType matches.
    /// With isElementRes, IncRes entries also match, and partyOnly drops entries without
    /// applyToParty. Example: matching entries evaluating to 5 and 3 give 8. A missing setting adds
    /// 0, and a settingType of Max adds float.MaxValue.
    /// </summary>
    public float GetStatBonus(int unitLevel, int skillLevel, SkillStatsType statsType, bool partyOnly = false, bool isElementRes = false)
    {
        float total = 0;
        foreach (var statsDef in stats)
        {
            bool isStatMatch = statsDef.statsType == statsType;
            if (!isStatMatch && isElementRes && statsDef.statsType == SkillStatsType.IncRes)
                isStatMatch = true;
                
            
            if (isStatMatch)
            {                
                if (partyOnly && !statsDef.applyToParty)
                    continue;
                total += settings.GetValue(statsDef.settingType, unitLevel, skillLevel);
            }
        }
        return total;
    }

    /// <summary>
    /// Elemental damage types and Stun also pull in generic IncRes entries, alongside the
    /// type-specific stat.
    /// </summary>
    public float GetResistanceBonus(int unitLevel, int skillLevel, DamageType damageType, bool partyOnly = false)
    {
        bool isElementRes = DamageTypeUtil.IsElementType(damageType);
        if (damageType == DamageType.Stun)
            isElementRes = true;
        return GetStatBonus(unitLevel, skillLevel, DamageTypeUtil.ConvertToSkillStatsTypeRes(damageType), partyOnly, isElementRes);        
    }

    public const float minXRange = -0.25f;
    public const float maxXRange = 0.25f;

    public override string ToString()
    {
        return SkillName;
    }
}
