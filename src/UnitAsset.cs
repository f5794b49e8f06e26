/*
 * Holds one unit's editor-authored definition: identity codes, combat stats scaled by level, skill
 * definitions, view data and the animation clips the skills reference. Resource paths for icons
 * and stills and localization keys are all built from locCode, with special cases for some monster
 * families. Skill lookups walk skillDefs, passiveSkillDefs and soulSkillDef, and the skills
 * property caches the assets those entries point to. The animation helpers collect the clips of
 * every non-passive skill's controller and pick override candidates, either by a fixed name
 * mapping or by matching counts of animation events.
 */
#region Using

using System.Collections.Generic;
using UnityEngine;

#endregion

public class UnitAsset : ScriptableObject
{
    /// <summary>
    /// Static, so it is built once and shared by every UnitAsset instance.
    /// </summary>
    private static List<string> ignoredNames = null;

    #region Private Methods

    /// <summary>
    /// Builds the name list on first use; the check is by clip name only, so any clip named like
    /// one of these four counts, whichever asset it came from.
    /// </summary>
    public bool IsIgnoredClipOverride(AnimationClip clip)
    {
        if (ignoredNames == null)
        {
            ignoredNames = new List<string>();
                ignoredNames.AddRange(new string[] {
                    "BaseMonster_MoveTo",
                    "BaseMonster_MoveBack",
                    "MoveTo",
                    "MoveBack"
                });
           
        }
        
        return ignoredNames.Contains(clip.name);
    }

    #endregion

    #region Properties

    public string locCode;
    public UnitCode unitCode;
    public UnitType unitType;
    public UnitRoleType roleType;
    public UnitPlacing placing;
    public Rect bounds = new Rect(-1, 0, 2, 4);
    public float movement = 1;
    public bool isBoss;
    public bool supportsUpgradeSkins;
    public bool hiddenUnit;
    public bool questExclusive;
    public bool canUseSoulSkillWhenStunned;
    public int soulSkillCooldown = 10;
    public float height = 2;
    public bool soulSkillCheckTargeting;
    #endregion

    #region Properties
    
    public bool IsMainBoss()
    {
        // A range check on the enum's underlying values, so it depends on every main boss being
        // declared between these two members and on nothing else sitting between them.
        return unitCode >= UnitCode.BossShikar && unitCode <= UnitCode.BossSatmagarnash;
    }

    /// <summary>
    /// Read from the view definition, so view must be assigned before this or the other view-backed
    /// members are used.
    /// </summary>
    public string DBArmatureName
    {
        get
        {
            return view.armatureName;
        }
    }

    public string DBSkeletonName
    {
        get
        {
            return view.skeletonName;
        }
    }

    public string GetDBArmatureName(UnitSkin skin)
    {
        return view.GetArmatureName(skin);
    }


    public string GetDBSkeletonName(UnitSkin skin)
    {
        return view.GetSkeletonName(skin);
    }

    /// <summary>
    /// Paths are built from locCode, so the sprites must sit in the resource folders under exactly
    /// that name plus "Icon".
    /// </summary>
    public Sprite icon
    {
        get
        {
            switch (unitType)
            {
                case UnitType.Hero:
                    return ResourcesHelper.Load<Sprite>("Heroes/" + locCode + "Icon");
                case UnitType.Monster:
                    // The WizardBoss prefix is checked before Zaluss, and either one replaces the
                    // per-locCode sprite with a shared one.
                    if (locCode.StartsWith("WizardBoss"))
                    {
                        return ResourcesHelper.Load<Sprite>("Monsters/BastianDemonologistIcon");
                    }
                    else if (locCode.StartsWith("Zaluss"))
                    {
                        // The text after "Zaluss" must be a whole number or int.Parse throws; for
                        // example "Zaluss3" gives 3 and the plain icon, while "Zaluss7" gives 7
                        // and the undead icon.
                        string tmp = ((object)locCode).ToString().Substring("Zaluss".Length);
                        int res = int.Parse(tmp);
                        if (res <= 5)
                        {
                            return ResourcesHelper.Load<Sprite>("Monsters/ZalussIcon");
                        }
                        else
                        {
                            return ResourcesHelper.Load<Sprite>("Monsters/ZalussUndeadIcon");
                        }
                    }
                    else
                    {
                        return ResourcesHelper.Load<Sprite>("Monsters/" + locCode + "Icon");
                    }
                    
                case UnitType.Defense:
                    return ResourcesHelper.Load<Sprite>("Defenses/" + locCode + "Icon");
                default:
					Debug.LogError("Invalid type");
                    return null;
            }
        }
    }

    /// <summary>
    /// Only Zaluss units get a menu icon, split at the same number 5 as icon; every other unit gets
    /// null.
    /// </summary>
    public Sprite GetBossMenuIcon()
    {
        if (locCode.StartsWith("Zaluss"))
        {
            string tmp = ((object)locCode).ToString().Substring("Zaluss".Length);
            int res = int.Parse(tmp);
            if (res <= 5)
            {
                return ResourcesHelper.Load<Sprite>("Monsters/ZalussMenuIcon");
            }
            else
            {
                return ResourcesHelper.Load<Sprite>("Monsters/ZalussUndeadMenuIcon");
            }
        }

        return null;
    }
    public Sprite GetIcon(UnitSkin skin)
    {
        // Only heroes with a skin other than None or Normal use the upgrade folder; all other
        // cases fall back to the plain icon property.
        if (unitType == UnitType.Hero && skin != UnitSkin.None && skin != UnitSkin.Normal)
        {
            // Skin1 maps to "01" and Skin2 to "02"; any other skin keeps the empty suffix and
            // loads the base name from the Upgrades folder.
            string skinSuffix = string.Empty; 
            if (skin == UnitSkin.Skin1)
                skinSuffix = "01";
            else if (skin == UnitSkin.Skin2)
                skinSuffix = "02";

            return ResourcesHelper.Load<Sprite>("Heroes/Upgrades/" + locCode + "Icon" + skinSuffix);
        }
        else
        {
            return icon;
        }
    }

    /// <summary>
    /// Does not check unitType, so it always looks in the hero stills folder; for example Skin2
    /// loads "&lt;locCode&gt;Still_2", and None or Normal load "&lt;locCode&gt;Still".
    /// </summary>
    public Sprite GetStillSprite(UnitSkin skin)
    {
        string skinSuffix = string.Empty;
        if (skin == UnitSkin.Skin1)
            skinSuffix = "_1";
        else if (skin == UnitSkin.Skin2)
            skinSuffix = "_2";

        return ResourcesHelper.Load<Sprite>("Heroes/HeroStills/" + locCode + "Still" + skinSuffix);
    }

    public Sprite smallIcon
    {
        get
        {
            switch (unitType)
            {
                case UnitType.Hero:
                    return ResourcesHelper.Load<Sprite>("Heroes/SmallIcons/" + locCode + "IconSmall");
                case UnitType.Monster:
                    // This branch is chosen from the unitCode name, but the number is still parsed
                    // from locCode, so for these units locCode must be "Zaluss" followed by
                    // digits.
                    if (unitCode.ToString().Contains("Zaluss"))
                    {
                        string tmp = ((object)locCode).ToString().Substring("Zaluss".Length);
                        int res = int.Parse(tmp);
                        if (res <= 5)
                        {
                            return ResourcesHelper.Load<Sprite>("Monsters/ZalussIconSmall");
                        }
                        else
                        {
                            return ResourcesHelper.Load<Sprite>("Monsters/ZalussUndeadIconSmall");
                        }
                    }
                    else
                    {
                        return ResourcesHelper.Load<Sprite>("Monsters/SmallIcons/" + locCode + "IconSmall");
                    }
                case UnitType.Defense:
                    return ResourcesHelper.Load<Sprite>("Defenses/SmallIcons/" + locCode + "IconSmall");
                default:
                    Debug.LogError("Invalid type");
                    return null;
            }
        }
    }

	public string UnitNameLoc
	{
		get
		{
			return "Unit." + locCode + ".HeroName";
		}
	}
	
	public string UnitName
	{
		get
		{
            return Localization.Instance.GetText(UnitNameLoc);
		}
	}
	
	public string GetHeroSkinNameLoc(UnitSkin skin)
	{
		// None and Normal share the base skin key; any other skin uses its enum name, for example
		// "Unit.<locCode>.Skin1".
		if(skin == UnitSkin.None || skin == UnitSkin.Normal)
		{
			return "Enum.UnitSkin.Base";
		}

		return "Unit." + locCode + "." + skin;
	}

	public string DescriptionLoc
	{
		get
		{
			return "Unit." + locCode + ".Description";
		}
	}
	
	public string Description
	{
		get
		{
            return Localization.Instance.GetText(DescriptionLoc);
		}
	}

	public string FlavorTextLoc
	{
		get
		{
			return "Unit." + locCode + ".FlavorText";
		}
	}

	public string FlavorText
	{
		get
		{
            return Localization.Instance.GetText(FlavorTextLoc);
		}
    }

    public float goldMult = 1f;    
    public int minLevel = 1;
    public int maxLevel = 50;


    /// <summary>
    /// Main bosses scale the level value by the boss portal percentage; for example BossLifePercent
    /// 150 gives 1.5, and a base of 1001 HP becomes 1501.5, rounded up to 1502. Without a portal
    /// config the factor is 1.
    /// </summary>
    public int GetMaxHP(int unitLevel)
    {
        if (IsMainBoss())
        {
            float scalingFactor = SKUSettings.Instance.bossPortalConfig == null ? 1f : ((int)SKUSettings.Instance.bossPortalConfig.BossLifePercent) / 100f;
            int value = maxHP.GetValue(unitLevel);
            return Mathf.CeilToInt(value * scalingFactor);
        }
        return maxHP.GetValue(unitLevel);
    }

    public float GetAttack(int unitLevel)
    {
        return this.attack.GetValue(unitLevel);
    }

    public float GetDefense(int unitLevel)
    {
        return this.defense.GetValue(unitLevel);
    }

    public Rarity rarity;
    public WeaponClassType weaponClassType;
    public ArmorClassType armorClassType;
    public AIType aiType;
    public CraftingRecipeDef craftingRecipe;
    public float initiative;

    public LevelValue maxHP;

    public LevelValue attack;
    public LevelValue defense;

    public float dodgeChance;

    /// <summary>
    /// Collects passives first, then actives, then the soul skill, skipping entries with no asset;
    /// the skills property uses a different order, with actives before passives.
    /// </summary>
    public List<SkillCode> GetSkillCodes()
    {
        List<SkillCode> list = new List<SkillCode>();

        foreach (UnitSkillDef skillDef in passiveSkillDefs)
        {
            if (skillDef.skillAsset != null)
            {
                list.Add(skillDef.skillAsset.skillCode);
            }
        }

        foreach (UnitSkillDef skillDef in skillDefs)
        {
            if (skillDef.skillAsset != null)
            {
                list.Add(skillDef.skillAsset.skillCode);
            }
        }

        if (soulSkillDef.skillAsset != null)
        {
            list.Add(soulSkillDef.skillAsset.skillCode);
        }

        return list;
    }

    public bool droppable;
    public bool craftable;

    /// <summary>
    /// Cache for the skills property; an empty list counts as not built and is filled again on the
    /// next read.
    /// </summary>
    private List<SkillAsset> _skillAssets;

    public List<SkillAsset> skills
    {
        get
        {
            // When skillDefs is null nothing is built, and whatever the cache already holds, null
            // or an empty list, is returned.
            if (_skillAssets == null || _skillAssets.Count == 0)
            {
                if (skillDefs != null)
                {
                    _skillAssets = new List<SkillAsset>();
                    foreach (UnitSkillDef skillDef in skillDefs)
                    {
                        if (skillDef.skillAsset != null) _skillAssets.Add(skillDef.skillAsset);
                    }
                    foreach (UnitSkillDef skillDef in passiveSkillDefs)
                    {
                        if (skillDef.skillAsset != null) _skillAssets.Add(skillDef.skillAsset);
                    }
                    if (soulSkillDef.skillAsset != null)
                    {
                        _skillAssets.Add(soulSkillDef.skillAsset);
                    }
                }
            }

            return _skillAssets;
        }
    }

    /// <summary>
    /// Clearing the list leaves Count at zero, so the following read of skills rebuilds it from the
    /// current definitions.
    /// </summary>
    public void ResetSkillAssets()
    {
        if (_skillAssets == null)
        {
            _skillAssets = new List<SkillAsset>();
        }

        _skillAssets.Clear();
        _skillAssets = skills;
    }

    public List<UnitSkillDef> skillDefs;
    public List<UnitSkillDef> passiveSkillDefs;
    public UnitSkillDef soulSkillDef;
    public bool enableInRandomCombat = true;
    public int soulSkillCost = 100;
    public ResistDef resist;

    public List<SkillAsset> starSkillDefs;

    /// <summary>
    /// Passive and active entries are copied as they are, even ones with no asset; the soul entry
    /// is added only when it has an asset.
    /// </summary>
    public List<UnitSkillDef> GetAllSkillDefs()
    {
        List<UnitSkillDef> list = new List<UnitSkillDef>();

        list.AddRange(this.skillDefs);
        list.AddRange(this.passiveSkillDefs);

        if (this.soulSkillDef.skillAsset != null)
        {
            list.Add(this.soulSkillDef);
        }

        return list;
    }

    /// <summary>
    /// Searches actives, then passives, then the soul skill, and returns the first match; it reads
    /// skillAsset on every list entry without a null check.
    /// </summary>
    public UnitSkillDef GetSkillDef(SkillCode skillCode)
    {
        foreach (UnitSkillDef skillDef in this.skillDefs)
        {
            if (skillDef.skillAsset.skillCode == skillCode)
            {
                return skillDef;
            }
        }

        foreach (UnitSkillDef skillDef in this.passiveSkillDefs)
        {
            if (skillDef.skillAsset.skillCode == skillCode)
            {
                return skillDef;
            }
        }

        if (this.soulSkillDef.skillAsset != null && this.soulSkillDef.skillAsset.skillCode == skillCode)
        {
            return this.soulSkillDef;
        }

        return null;
    }

    /// <summary>
    /// Goes through the cached skills list, so it sees the definitions as they were when that cache
    /// was last built.
    /// </summary>
    public SkillAsset GetSkill(SkillCode skillCode)
    {
        foreach (SkillAsset skillAsset in this.skills)
        {
            if (skillAsset.skillCode == skillCode)
            {
                return skillAsset;
            }
        }

        return null;
    }

    public UnitViewDef view;

    public UnitPreviewSettings unitPreviewSettings;

    public override string ToString()
    {
        return unitCode.ToString();
    }

    public string GetSkinName(UnitSkin skin)
    {
        return Localization.Instance.GetText(GetHeroSkinNameLoc(skin));
    }    

    public RuntimeAnimatorController LoadAnimatorController()
    {
        return view.animator;
    }

    public string GetWeaponSkinAtlasTheme()
    {
        return weaponClassType.ToString();
    }

    /// <summary>
    /// Level values, resistances and view are copied with their own Clone methods, while
    /// craftingRecipe and unitPreviewSettings are assigned directly.
    /// </summary>
    public UnitAsset CloneWithoutSkills()
    {
        UnitAsset asset = ScriptableObject.CreateInstance<UnitAsset>();

        asset.locCode = this.locCode;
        asset.unitCode = this.unitCode;
        asset.unitType = this.unitType;
        asset.roleType = this.roleType;
        asset.placing = this.placing;
        asset.bounds = this.bounds;
        asset.movement = this.movement;
        asset.isBoss = this.isBoss;
        asset.supportsUpgradeSkins = this.supportsUpgradeSkins;
        asset.hiddenUnit = this.hiddenUnit;
        asset.questExclusive = this.questExclusive;
        asset.canUseSoulSkillWhenStunned = this.canUseSoulSkillWhenStunned;
        asset.soulSkillCooldown = this.soulSkillCooldown;
        asset.height = this.height ;
        asset.soulSkillCheckTargeting = this.soulSkillCheckTargeting ;
        asset.rarity = this.rarity;
        asset.weaponClassType = this.weaponClassType;
        asset.armorClassType = this.armorClassType;
        asset.aiType = this.aiType;
        asset.craftingRecipe = this.craftingRecipe ;
        asset.initiative = this.initiative;
        asset.goldMult= this.goldMult;
        asset.minLevel = this.minLevel;
        asset.maxLevel = this.maxLevel;
        asset.maxHP = this.maxHP.Clone();
        asset.attack = this.attack.Clone();
        asset.defense = this.defense.Clone();
        asset.dodgeChance = this.dodgeChance ;
        asset.droppable = this.droppable;
        asset.craftable = this.craftable;
        // These two are set to their field defaults, true and 100, and are not copied from the
        // source.
        asset.enableInRandomCombat = true;
        asset.soulSkillCost = 100 ;
        asset.resist = this.resist.Clone();
        asset.view = this.view.Clone();
        asset.unitPreviewSettings = this.unitPreviewSettings;

        // The clone has empty skill lists and a soul entry with no asset, so GetAllSkillDefs on it
        // returns nothing and its skills property returns an empty list.
        asset.skillDefs = new List<UnitSkillDef>();
        asset.passiveSkillDefs = new List<UnitSkillDef>();
        asset.soulSkillDef = new UnitSkillDef();

        asset.soulSkillDef.skillAsset = null;

        asset.starSkillDefs = new List<SkillAsset>();

        return asset;
    }

    /// <summary>
    /// Gathers the clips of each non-passive skill's controller in GetAllSkillDefs order, adding
    /// each clip only once when several controllers share it.
    /// </summary>
    public List<AnimationClip> GetClips()
    {
        List<AnimationClip> res = new List<AnimationClip>();
        foreach (UnitSkillDef skillDef in GetAllSkillDefs())
        {
            if (skillDef.skillAsset.skillType == SkillType.Passive) continue;
            RuntimeAnimatorController ac = skillDef.skillAC;
            foreach (AnimationClip animationClip in ac.animationClips)
            {
                if (!res.Contains(animationClip))
                {
                    res.Add(animationClip);
                }
            }
        }

        return res;
    }
    /// <summary>
    /// Counts the animation events that matter for matching override clips; PlayAudio events are
    /// not counted, and any other unknown name is logged but not counted.
    /// </summary>
    private void GetEventCount(AnimationClip clip, out int actionCount, out int hitEffectCount, out int castEffectCount)
    {
        actionCount = 0;
        hitEffectCount = 0;
        castEffectCount = 0;
        foreach (AnimationEvent clipEvent in clip.events)
        {
            if (clipEvent.functionName == "TriggerHitEffect")
            {
                hitEffectCount++;
            }
            else if (clipEvent.functionName == "TriggerCastEffect")
            {
                castEffectCount++;
            }
            else if (clipEvent.functionName == "TriggerAction")
            {
                actionCount++;
            }            
            else if (clipEvent.functionName == "PlayAudio")
            {
                //Ignore
            }
            else if (clipEvent.functionName == "Trigger")
            {
                // A Trigger event adds 100, so for example one Trigger plus two TriggerAction
                // events counts as 102 and only matches clips with the same combination.
                actionCount += 100;
            }
            else
            {
                Debug.LogError("Unknown functionName in event: " + clip.name + ":" + clipEvent.functionName );
            }
        }
    }

    private AnimationClip GetClipByName(List<AnimationClip> clips, string name)
    {
        foreach (AnimationClip animationClip in clips)
        {
            if (animationClip.name == name)
            {
                return animationClip;
            }
        }

        return null;   
    }

    /// <summary>
    /// Swaps one name of a pair for the other and looks up the result through
    /// GetClipByName(string), which searches all skill controllers; a clip outside the pair gives
    /// null.
    /// </summary>
    private AnimationClip GetMappedClip(AnimationClip baseClip, List<AnimationClip> allClips, string nameA, string nameB)
    {
        if (baseClip.name == nameA)
        {
            return GetClipByName(nameB);
        }
        else if (baseClip.name == nameB)
        {
            return GetClipByName(nameA);
        }
        return null;
    }

    /// <summary>
    /// Returns the clips this unit can use in place of baseClip: the move clips go through the
    /// fixed name pairs, and every other clip is matched by equal event counts.
    /// </summary>
    public List<AnimationClip> GetValidOverrideClips(AnimationClip baseClip)
    {
        List<AnimationClip> res = new List<AnimationClip>();

        List<AnimationClip> allClips = GetClips();
        // For the ignored move clips, the clip itself is used if the unit has it, otherwise its
        // paired name; if neither is found, an error is logged and the list comes back empty.
        if (IsIgnoredClipOverride(baseClip))
        {
            if (allClips.Contains(baseClip))
            {
                res.Add(baseClip);
            }
            else
            {
                AnimationClip newRef = null;
                newRef = GetMappedClip(baseClip, allClips, "BaseMonster_MoveTo", "MoveTo");
                if (newRef == null)
                {
                    newRef = GetMappedClip(baseClip, allClips, "BaseMonster_MoveBack", "MoveBack");
                }
                if (newRef == null)
                {
                    Debug.LogError("Clip not found " + baseClip.name);
                }
                if (newRef != null) res.Add(newRef);
            }
            return res;
        }

        int actionCount;
        int hitEffectCount;
        int castEffectCount;

        GetEventCount(baseClip, out actionCount, out hitEffectCount, out castEffectCount);

        int actionCount2;
        int hitEffectCount2;
        int castEffectCount2;

        // Every clip of the unit with the same three counts is a candidate, including baseClip
        // itself when the unit owns it.
        foreach (AnimationClip clip in allClips)
        {
            GetEventCount(clip, out actionCount2, out hitEffectCount2, out castEffectCount2);

            if (actionCount == actionCount2 && hitEffectCount == hitEffectCount2 && castEffectCount == castEffectCount2)
            {
                res.Add(clip);
            }
        }

        return res;
    }
    /// <summary>
    /// Returns the first clip with this name across non-passive skill controllers, in
    /// GetAllSkillDefs order.
    /// </summary>
    public AnimationClip GetClipByName(string clipName)
    {
        foreach (UnitSkillDef skillDef in GetAllSkillDefs())
        {
            if (skillDef.skillAsset.skillType == SkillType.Passive) continue;
            RuntimeAnimatorController ac = skillDef.skillAC;
            foreach (AnimationClip animationClip in ac.animationClips)
            {
                if (animationClip.name == clipName)
                {
                    return animationClip;
                }
            }
        }

        return null;
    }

    #endregion
}
