/*
 * One unit of a team in a battle stage: which unit, its level and cell (row 0 is the front row,
 * columns 0 to 2), its skills and gear, the hit points it starts with (-1 for full) and, for AI
 * teams, how likely it is to be picked for a soul skill. The unit asset comes from the unit code
 * unless one is set or overridden (dynamic editor units, mirror images). Write and Read carry a
 * member in replays and stage data in the same field order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using System.Xml.Serialization;

[Serializable]
public class TeamMemberDef
{
    const int ColumnCount = 3;

    public UnitCode unitCode;
    public int level;
    public int row;
    public int column;
    public int hp = -1;
    public UnitSkin skin;
    public float aiSoulSkillChance;
    public List<SkillLevelDef> skills = new List<SkillLevelDef>();
    public Weapon weapon;
    public Armor armorSet;

    [NonSerialized]
    [JsonIgnore]
    [XmlIgnore]
    UnitAsset _unitAsset;

    [JsonIgnore]
    [XmlIgnore]
    public UnitAsset unitAsset
    {
        get
        {
            if (_unitAsset == null)
            {
                _unitAsset = DataAsset.Instance.def.GetUnit(unitCode);
            }
            return _unitAsset;
        }
    }

    [JsonIgnore]
    [XmlIgnore]
    public string UnitName
    {
        get { return unitAsset.UnitName; }
    }

    /// <summary>
    /// Attack and defence at the member's level plus those of its gear; hit points at its level.
    /// </summary>
    [JsonIgnore]
    [XmlIgnore]
    public float Attack
    {
        get { return unitAsset.GetAttack(level) + (HasWeapon() ? weapon.GetAttackTotal() : 0) + (HasArmorSet() ? armorSet.GetAttackTotal() : 0); }
    }

    [JsonIgnore]
    [XmlIgnore]
    public float Defense
    {
        get { return unitAsset.GetDefense(level) + (HasWeapon() ? weapon.GetDefenceTotal() : 0) + (HasArmorSet() ? armorSet.GetDefenceTotal() : 0); }
    }

    [JsonIgnore]
    [XmlIgnore]
    public int MaxHP
    {
        get { return unitAsset.GetMaxHP(level); }
    }

    public void SetUnitAsset(UnitAsset asset)
    {
        _unitAsset = asset;
    }

    /// <summary>
    /// Takes the asset of another unit code while keeping this member's own unit code.
    /// </summary>
    public void OverrideUnitAsset(UnitCode assetUnitCode)
    {
        _unitAsset = DataAsset.Instance.def.GetUnit(assetUnitCode);
    }

    public bool HasWeapon()
    {
        return weapon != null && weapon.weaponCode != WeaponCode.None;
    }

    public bool HasArmorSet()
    {
        return armorSet != null && armorSet.armorSetCode != ArmorSetCode.None;
    }

    public void AddSkill(SkillCode skillCode, int skillLevel)
    {
        SkillLevelDef skill = new SkillLevelDef(skillCode, skillLevel, null);
        skill.unitCode = unitCode;
        skills.Add(skill);
    }

    public void AddSkills(List<SkillCode> skillCodes, int skillLevel)
    {
        foreach (SkillCode skillCode in skillCodes)
        {
            AddSkill(skillCode, skillLevel);
        }
    }

    /// <summary>
    /// A copy with its own skill list and its own copies of the gear.
    /// </summary>
    public TeamMemberDef Clone()
    {
        TeamMemberDef clone = (TeamMemberDef)MemberwiseClone();
        clone.skills = new List<SkillLevelDef>(skills);
        clone.weapon = weapon == null ? null : weapon.Clone();
        clone.armorSet = armorSet == null ? null : armorSet.Clone();
        return clone;
    }

    public static List<TeamMemberDef> CloneTeam(List<TeamMemberDef> team)
    {
        List<TeamMemberDef> clone = new List<TeamMemberDef>();
        foreach (TeamMemberDef member in team)
        {
            clone.Add(member.Clone());
        }
        return clone;
    }

    /// <summary>
    /// A member with full hit points, no skills set (the unit's own are used) and no gear.
    /// </summary>
    public static TeamMemberDef CreateTeamMember(UnitCode unitCode, int row, int column, int level)
    {
        TeamMemberDef member = new TeamMemberDef();
        member.unitCode = unitCode;
        member.row = row;
        member.column = column;
        member.level = level;
        member.weapon = new Weapon();
        member.weapon.weaponCode = WeaponCode.None;
        member.armorSet = new Armor();
        member.armorSet.armorSetCode = ArmorSetCode.None;
        return member;
    }

    public static TeamMemberDef CreateTestUnit(UnitCode unitCode, int level, SkillCode[] skillCodes, int row = 0, int column = 0)
    {
        TeamMemberDef member = CreateTeamMember(unitCode, row, column, level);
        member.AddSkills(new List<SkillCode>(skillCodes), 1);
        return member;
    }

    static bool IsCellTaken(List<TeamMemberDef> team, int row, int column)
    {
        return team.Exists((m) => { return m.row == row && m.column == column; });
    }

    /// <summary>
    /// Adds the unit at the first free column of the row; null when the row is full.
    /// </summary>
    public static TeamMemberDef AddUnitFreeColumnAtRow(List<TeamMemberDef> team, int level, UnitCode unitCode, int row)
    {
        for (int column = 0; column < ColumnCount; column++)
        {
            if (!IsCellTaken(team, row, column))
            {
                TeamMemberDef member = CreateTeamMember(unitCode, row, column, level);
                team.Add(member);
                return member;
            }
        }
        return null;
    }

    /// <summary>
    /// Adds the unit at the first free cell of the first rowCount rows, front row first; null when
    /// they are full.
    /// </summary>
    public static TeamMemberDef AddUnitFreeCell(List<TeamMemberDef> team, int level, UnitCode unitCode, int rowCount)
    {
        for (int row = 0; row < rowCount; row++)
        {
            TeamMemberDef member = AddUnitFreeColumnAtRow(team, level, unitCode, row);
            if (member != null)
            {
                return member;
            }
        }
        return null;
    }

    public void Write(BinaryWriter writer)
    {
        writer.Write((Int32)unitCode);
        writer.Write((Int32)level);
        writer.Write((byte)row);
        writer.Write((byte)column);
        writer.Write((Int32)hp);
        writer.Write((Int32)skin);
        writer.Write(aiSoulSkillChance);
        writer.Write((byte)skills.Count);
        foreach (SkillLevelDef skill in skills)
        {
            skill.Write(writer);
        }
        writer.Write(weapon != null);
        if (weapon != null)
        {
            weapon.Write(writer);
        }
        writer.Write(armorSet != null);
        if (armorSet != null)
        {
            armorSet.Write(writer);
        }
    }

    public static TeamMemberDef Read(BinaryReader reader)
    {
        TeamMemberDef member = new TeamMemberDef();
        member.unitCode = (UnitCode)reader.ReadInt32();
        member.level = reader.ReadInt32();
        member.row = reader.ReadByte();
        member.column = reader.ReadByte();
        member.hp = reader.ReadInt32();
        member.skin = (UnitSkin)reader.ReadInt32();
        member.aiSoulSkillChance = reader.ReadSingle();
        int skillCount = reader.ReadByte();
        for (int i = 0; i < skillCount; i++)
        {
            member.skills.Add(SkillLevelDef.Read(reader));
        }
        member.weapon = reader.ReadBoolean() ? Weapon.Create(reader) : null;
        member.armorSet = reader.ReadBoolean() ? Armor.Create(reader) : null;
        return member;
    }

    public override string ToString()
    {
        return unitCode + " L" + level + " (" + row + ":" + column + ")";
    }
}
