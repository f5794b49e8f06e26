/*
 * Holds a stack of skill scrolls, keyed by skill code and scroll type, with a quantity. Only the
 * codes, the quantity and the inherited state are saved. The unit code, skill definition and data
 * reference are rebuilt by Init on creation or by InitDataDef after loading, and they must be set
 * before GetName or GetXPValue is called.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
using Newtonsoft.Json;

[System.Serializable]
public class SkillScroll : Collectable
{
    public SkillCode skillCode;
    public SkillScrollType skillScrollType;
    public int quantity;

    [NonSerialized]
    [JsonIgnore]
    [XmlIgnore]
    public UnitCode unitCode;

    [NonSerialized]
    [XmlIgnore]
    [JsonIgnore]
    public SkillAsset skillDef;

    [NonSerialized]
    [JsonIgnore]
    [XmlIgnore]
    DataAsset data;

    public SkillScroll() { }

    public void Init(SkillCode skillCode, SkillScrollType skillScrollType, DataAsset data)
    {
        this.skillCode = skillCode;
        this.skillScrollType = skillScrollType;
        InitDataDef(data);
    }

    public void InitDataDef(DataAsset data)
    {
        this.data = data;
        UnitAsset tempHeroDef = data.def.GetUnitWithSkill(skillCode);

        if (tempHeroDef == null)
        {
            Debug.LogWarning("SkillScroll: InitDataDef(): skill scroll (" + skillCode + ") data did not find a matching heroDef, did you remove a skill recently?");
        }
        skillDef = tempHeroDef != null ? tempHeroDef.GetSkill(skillCode) : null;
        unitCode = tempHeroDef != null ? tempHeroDef.unitCode : default(UnitCode);

        // A scroll flagged as new but with no quantity left has the flag cleared, so empty stacks
        // do not stay marked as new.
        if (isNew && quantity <= 0)
        {
            isNew = false;
        }

        if (skillDef == null)
        {
            Debug.LogWarning("SkillScroll: InitDataDef(): skill scroll (" + skillCode + ") data did not find a matching skillDef, did you remove a skill recently?");
        }
    }

    public string GetName()
    {
        return skillDef.SkillName;         
    }

    public int GetXPValue()
    {
        // The XP depends only on the scroll type, not on the skill.
        return data.def.formulas.skillScroll.GetScrollXP(skillScrollType);
    }
}
