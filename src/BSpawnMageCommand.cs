/*
 * Spawns a mage unit on the team opposite the target, using a team member definition whose skill
 * list holds a single level 3 skill. The new unit is added to that team, to the combat's unit list
 * and spawned in the combat, then told it was spawned by the target.
 */
using UnityEngine;
using System.Collections.Generic;

public class BSpawnMageCommand : BBaseCommand
{
	public TeamMemberDef teamMember;
	
	public BSpawnMageCommand ()
	{
	}
	
	public override BBaseCommand Clone(BCombatModel cloneCombat)
	{
		BSpawnMageCommand c = new BSpawnMageCommand();
		// The clone shares the same TeamMemberDef object instead of copying it.
		c.teamMember = teamMember;
		return c;
	}
	
	/// <summary>
	/// Builds a definition at the given cell with weapon and armor codes set to None.
	/// </summary>
	public TeamMemberDef BuildTeamMemberDef(int level, UnitCode unitCode, int row, int col)
	{
        TeamMemberDef t = new TeamMemberDef();
        t.unitCode = unitCode;
        t.level = level;
        t.row = row;
        t.column = col;
        t.weapon = new Weapon();
        t.weapon.weaponCode = WeaponCode.None;
        t.armorSet = new Armor();
        t.armorSet.armorSetCode = ArmorSetCode.None;
        return t;
	}
	
	public void Init(TeamMemberDef teamMember)
	{
        this.teamMember = teamMember;
        // Replaces any skills on the definition, so the spawned unit has only the Mage_Zap skill
        // from the unit's data.
        this.teamMember.skills = new List<SkillLevelDef>();
        int skillLevel = 3;
        UnitAsset m = DataAsset.Instance.def.GetUnit(teamMember.unitCode);
        var unitSkillAsset = m.GetSkillDef(SkillCode.Mage_Zap);
        this.teamMember.skills.Add(new SkillLevelDef(unitSkillAsset.skillAsset.skillCode, skillLevel, unitSkillAsset.skillAsset));
    }
	
	public override void Apply(BUnitModel target)
	{
		BUnitModel summoned = new BUnitModel();
		// The new unit belongs to the other team, not to the target's team.
		summoned.Init(teamMember, target.team.OtherTeam);
		target.team.OtherTeam.units.Add(summoned);
		target.CombatModel.allUnits.Add (summoned);
		target.CombatModel.SpawnUnit(summoned);
		
		target.TriggerProcessCommand(this);
		target.CombatModel.DebugCmdMessage (this, target, "############ Summon " + teamMember.unitCode, true);
		
		// Runs after the unit is added and spawned, with the target passed as the spawner.
		summoned.TriggerOnSpawnMage (target);
	}
}
