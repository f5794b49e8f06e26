/*
 * Builds two stat snapshots of a unit, full and base, from a TeamMemberDef and formats them for
 * display as rich text. Both constructors call Init, then AddSkill for each qualifying skill, and
 * then Build. Build must come last because it reads unitDef into unit and baseUnit. Each stat is
 * exposed as Base, read from baseUnit, and Bonus, the difference between unit and baseUnit. Most
 * stats also have a Total. Each Format method prints the base value followed by a signed, colored
 * bonus.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UnitStatsBuilder
{
    public TeamMemberDef unitDef;
    public BUnitModel baseUnit;
    public BUnitModel unit;
    /// <summary>
    /// bonusColor tints the bonus part whatever its sign. darkenColor wraps a base value that is
    /// exactly zero.
    /// </summary>
    public string bonusColor = "#78DF5A";
    public string darkenColor = "#333333";

    /// <summary>
    /// Adds every passive skill of the unit's asset, each at one skill level that GameConstantsDef
    /// derives from the unit level.
    /// </summary>
    public UnitStatsBuilder(UnitCode unitCode, int level)
    {
        Init(unitCode, level);
        UnitAsset unitAsset = DataAsset.Instance.def.GetUnit(unitCode);
        int skillLevel = GameConstantsDef.Instance.GetMonsterSkillLevel(level);
        foreach (var skillDef in unitAsset.passiveSkillDefs)
        {
            AddSkill(skillDef.skillAsset.skillCode, skillLevel);
        }
        Build();
    }

    /// <summary>
    /// Weapon and armor are assigned from Clone() only when equipped. Skills are added only if
    /// switched on and not of TRIGGER type.
    /// </summary>
    public UnitStatsBuilder(Hero hero)
    {
        Init(hero.unitCode, (int)hero.level);

        if (hero.equipedWeapon != null)
        {
            unitDef.weapon = hero.equipedWeapon.Clone();
        }
        if (hero.equipedArmor != null)
        {
            unitDef.armorSet = hero.equipedArmor.Clone();
        }
        foreach (Skill skill in hero.skills)
        {
            if ((skill.isOn) && (skill.skillDef.skillType != SkillType.TRIGGER))
            {
                AddSkill(skill.skillCode, (int)skill.level);
            }
        }
        Build();
    }


    /// <summary>
    /// Replaces unitDef with a fresh one that has an empty skill list, so calling it again drops
    /// earlier AddSkill entries and equipment.
    /// </summary>
    public void Init(UnitCode unitCode, int level)
    {
        unitDef = new TeamMemberDef();
        unitDef.unitCode = unitCode;
        unitDef.level = level;
        unitDef.skills = new List<SkillLevelDef>();
    }

    public void AddSkill(SkillCode skillCode, int skillLevel)
    {
        SkillLevelDef sld = new SkillLevelDef();
        sld.skillCode = skillCode;
        sld.level = skillLevel;
        unitDef.skills.Add(sld);
    }

    /// <summary>
    /// Recomputes both snapshots from the current unitDef. Call it again after changing unitDef, or
    /// the properties keep returning the old values.
    /// </summary>
    public void Build()
    {
        unit = BCombatModel.GetUnitStats(unitDef);
        baseUnit = BCombatModel.GetBaseUnitStats(unitDef);
    }

    /// <summary>
    /// For example, base 120, bonus -15 and "N0" produce "120&lt;color=#78DF5A&gt; -
    /// 15&lt;/color&gt;". A bonus of 0 adds nothing, and a base of 0 is wrapped in the darken
    /// color.
    /// </summary>
    private string Format(int baseAmount, int bonusAmount, string format)
    {
        string str = string.Empty;
        if (baseAmount == 0)
        {
            str = "<color=" + darkenColor + ">" + baseAmount.ToString(format) + "</color>";
        }
        else
        {
            str = baseAmount.ToString(format);
        }

        if (bonusAmount == 0)
            return str;
        else if (bonusAmount < 0)
            return str + "<color=" + bonusColor + "> - " + System.Math.Abs(bonusAmount).ToString(format) + "</color>";
        else
            return str + "<color=" + bonusColor + "> + " + bonusAmount.ToString(format) + "</color>";
    }

    /// <summary>
    /// bonusFormat falls back to baseFormat. For example, armor base 0.25 and bonus 0.05 with
    /// "0.0%" produce "25.0%&lt;color=#78DF5A&gt; + 5.0%&lt;/color&gt;".
    /// </summary>
    private string FormatFloat(float baseAmount, float bonusAmount, string baseFormat, string bonusFormat = null)
    {
        string str = string.Empty;
        if (baseAmount == 0)
        {
            str = "<color=" + darkenColor + ">" + baseAmount.ToString(baseFormat) + "</color>";
        }
        else
        {
            str = baseAmount.ToString(baseFormat);
        }

        if (bonusFormat == null)
        {
            bonusFormat = baseFormat;
        }

        if (bonusAmount == 0)
            return str;
        else if (bonusAmount < 0)
            return str + "<color=" + bonusColor + "> - " + System.Math.Abs(bonusAmount).ToString(bonusFormat) + "</color>";
        else
            return str + "<color=" + bonusColor + "> + " + bonusAmount.ToString(bonusFormat) + "</color>";
    }

    public int BaseMaxHP
    {
        get
        {
            return baseUnit.maxHP;
        }
    }
    public int TotalMaxHP
    {
        get
        {
            return unit.maxHP;
        }
    }
    /// <summary>
    /// Negative when the full stats have less HP than the base stats, which Format shows as " - ".
    /// </summary>
    public int BonusMaxHP
    {
        get
        {
            return unit.maxHP - baseUnit.maxHP;
        }
    }
    public string FormatMaxHP()
    {
        return Format(BaseMaxHP, BonusMaxHP, "N0");
    }
    public float BaseAttack
    {
        get
        {
            return baseUnit.stats.attack;
        }
    }
    public float TotalAttack
    {
        get
        {
            return unit.stats.attack;
        }
    }
    public float BonusAttack
    {
        get
        {
            return unit.stats.attack - baseUnit.stats.attack;
        }
    }

    /// <summary>
    /// The base is printed without decimals and the bonus with one. For example, 12 and 2.5 give
    /// "12&lt;color=#78DF5A&gt; + 2.5&lt;/color&gt;".
    /// </summary>
    public string FormatAttack()
    {
        return FormatFloat(BaseAttack, BonusAttack, "N0", "N1");
    }

    public float BaseDefense
    {
        get
        {
            return baseUnit.stats.defense;
        }
    }
    public float TotalDefense
    {
        get
        {
            return unit.stats.defense;
        }
    }

    public float BonusDefense
    {
        get
        {
            return unit.stats.defense - baseUnit.stats.defense;
        }
    }

    public string FormatDefense()
    {
        return FormatFloat(BaseDefense, BonusDefense, "N0", "N1");
    }

    /// <summary>
    /// Both snapshots go through CalcTotalDamage, and the bonus is the difference of the two
    /// totals.
    /// </summary>
    public float BaseDamage
    {
        get
        {
            return baseUnit.stats.CalcTotalDamage();
        }
    }
    public float TotalDamage
    {
        get
        {
            return unit.stats.CalcTotalDamage();
        }
    }
    public float BonusDamage
    {
        get
        {
            return unit.stats.CalcTotalDamage() - baseUnit.stats.CalcTotalDamage();
        }
    }
    public string FormatDamage()
    {
        return FormatFloat(BaseDamage, BonusDamage, "N0");
    }

    public float BaseArmor
    {
        get
        {
            return baseUnit.stats.armor;
        }
    }
    public float TotalArmor
    {
        get
        {
            return unit.stats.armor;

        }
    }
    public float BonusArmor
    {
        get
        {
            return unit.stats.armor - baseUnit.stats.armor;
        }
    }
    /// <summary>
    /// Armor is a fraction shown as a percentage, so 0.125 prints as "12.5%".
    /// </summary>
    public string FormatArmor()
    {
        return FormatFloat(BaseArmor, BonusArmor, "0.0%");
    }


    /// <summary>
    /// Resistances are looked up per damage type in each snapshot's resistance set.
    /// </summary>
    public float BaseRes(DamageType dt)
    {
        return baseUnit.stats.resistance.GetRes(dt);
    }
    public float TotalRes(DamageType dt)
    {
        return unit.stats.resistance.GetRes(dt);
    }
    public float BonusRes(DamageType dt)
    {
        return unit.stats.resistance.GetRes(dt) - baseUnit.stats.resistance.GetRes(dt);
    }
    public string FormatRes(DamageType dt)
    {
        return FormatFloat(BaseRes(dt), BonusRes(dt), "0.0%");
    }

    public float BaseDodgeChance
    {
        get
        {
            return baseUnit.stats.dodgeChance;
        }
    }
    public float TotalDodgeChance
    {
        get
        {
            return unit.stats.dodgeChance;
        }
    }
    public float BonusDodgeChance
    {
        get
        {
            return unit.stats.dodgeChance - baseUnit.stats.dodgeChance;
        }
    }
    public string FormatDodgeChance()
    {
        return FormatFloat(BaseDodgeChance, BonusDodgeChance, "0.0%");
    }

    public float BaseCritChance
    {
        get
        {
            return baseUnit.stats.critChance;
        }
    }
    public float TotalCritChance
    {
        get
        {
            return unit.stats.critChance;
        }
    }
    public float BonusCritChance
    {
        get
        {
            return unit.stats.critChance - baseUnit.stats.critChance;
        }
    }
    public string FormatCritChance()
    {
        return FormatFloat(BaseCritChance, BonusCritChance, "0.0%");
    }

    public float BaseInitiative
    {
        get
        {
            return baseUnit.stats.initiative;
        }
    }
    /// <summary>
    /// Negates reduceInitiative, so a reduction of 0.5 with base 10 formats as
    /// "10.0&lt;color=#78DF5A&gt; - 0.5&lt;/color&gt;". There is no Total property for initiative.
    /// </summary>
    public float BonusInitiative
    {
        get
        {
            return -unit.stats.reduceInitiative;
        }
    }
    public string FormatInitiative()
    {
        return FormatFloat(BaseInitiative, BonusInitiative, "N1", "N1");
    }
}
