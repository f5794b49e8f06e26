/*
 * Builds and spawns summoned units on the target's own team. Summon definitions either take a free
 * summon cell, sending whatever was there to the graveyard, or take the cell of the team's dead
 * summoned zombie. Init gives the summon all of its unit's passive and active skills at a level
 * derived from its own level.
 */
using UnityEngine;
using System.Collections.Generic;

public class BSummonCommand : BBaseCommand
{
	public TeamMemberDef teamMember;
	public Transform summonParticlesPrefab;

	public BSummonCommand ()
	{
	}
	
	public override BBaseCommand Clone(BCombatModel cloneCombat)
	{
		BSummonCommand c = new BSummonCommand();
		// The team member definition is cloned, so the copy does not share its skill list.
		c.teamMember = teamMember.Clone();
		return c;
	}
	
	public TeamMemberDef BuildTeamMemberDef(int level, UnitCode unitCode, BUnitModel skillOwner)
	{
		int row, col;
		// Whatever units are at the chosen cell are sent to the graveyard, so the summon can take
		// that cell.
		skillOwner.team.GetEmptySummonSlot(out row, out col, false);
		var def = new TeamMemberDef();
		def.unitCode = unitCode;
		def.level = level;
		def.row = row;
		def.column = col;
		
		skillOwner.team.SendUnitsAtCellToGraveyard(row, col);
		return def;
	}
    
    public TeamMemberDef BuildTombstoneTeamMemberDef(int level, UnitCode unitCode, BUnitModel skillOwner)
    {
        // Reuses the dead zombie's row and column, then sends it to the graveyard.
        BUnitModel deadZombie = skillOwner.team.GetDeadSummonZombieUnit();
        var def = new TeamMemberDef();
        def.unitCode = unitCode;
        def.level = level;
        def.row = deadZombie.row;
        def.column = deadZombie.col;
        
        deadZombie.SendToGraveyard();
        
        // Clears the team's ally selection if it pointed at the removed zombie.
        if (skillOwner.team.SelectedAllyUnit == deadZombie)
        {
            skillOwner.team.SelectedAllyUnit = null;
        }
        return def;
    }

    public void Init(TeamMemberDef teamMember)
	{
		this.teamMember = teamMember;
		this.teamMember.skills = new List<SkillLevelDef>();
		// Skill level is the unit level times a configured ratio rounded up, with a minimum of 1;
		// level 5 with a ratio of 0.5 gives 2.5, rounded to 3.
		int skillLevel = Mathf.CeilToInt(teamMember.level * GameConstantsDef.Instance.monsterLevelToSkillLevelRatio);
		if (skillLevel < 1)
		{
			skillLevel = 1;
		}
		UnitAsset m = DataAsset.Instance.def.GetUnit (teamMember.unitCode);
		// Passive skills are added before active skills, and both use the same level.
		foreach (var unitSkillAsset in m.passiveSkillDefs)
		{
			this.teamMember.skills.Add(new SkillLevelDef(unitSkillAsset.skillAsset.skillCode, skillLevel, unitSkillAsset.skillAsset));
		}
		
		foreach (var unitSkillAsset in m.skillDefs)
		{
			this.teamMember.skills.Add(new SkillLevelDef(unitSkillAsset.skillAsset.skillCode, skillLevel, unitSkillAsset.skillAsset));
		}
	}
	
	public override void Apply(BUnitModel target)
	{
		BUnitModel summoned = new BUnitModel();
		summoned.Init(teamMember, target.team);
		// Marks the unit as summoned before it is added and spawned.
		summoned.summoned = true;
		target.team.units.Add(summoned);
		target.CombatModel.allUnits.Add (summoned);
		target.CombatModel.SpawnUnit(summoned);

		target.TriggerProcessCommand(this);
		target.CombatModel.DebugCmdMessage (this, target, "############ Summon " + teamMember.unitCode, true);
	}
}
