/*
 * Turns the team's soul points into true damage to each visible, living unit of that team. The
 * command may be applied to every unit of a team, so only the first non-hidden unit carries it
 * out; this makes the damage happen once. The soul points are zeroed in the process, and the
 * damage each unit actually takes is recorded.
 */
using UnityEngine;
using System.Collections.Generic;

public class BSoulPointsDamageCommand : BBaseCommand
{
    BSkillModel skill;
    public Dictionary<BUnitModel, int> appliedUnitDamage;
    public BSoulPointsDamageCommand()
	{
	}
		
	public void Init(BSkillModel skill)
	{
		this.skill = skill;
	}
	
	public override void Apply(BUnitModel target)
	{
		BUnitModel testTarget = null;
		// Finds the first non-hidden unit of the target's team; every other target returns without
		// effect.
		foreach (var t in target.team.units)
		{
			if (!t.hiddenUnit)
			{
				testTarget = t;
				break;
			}
		}
		
		if (target != testTarget)
		{
			return;
		}
		
		appliedUnitDamage = new Dictionary<BUnitModel, int>();
		// The amount of damage is whatever ZeroSoulPoints returns, and the points are reset at the
		// same time.
		int damage = target.team.soulSkillCharge.ZeroSoulPoints ();
		foreach (BUnitModel t in target.team.units)
		{
			if (!t.hiddenUnit && t.IsAlive())
			{
				int received = t.ApplyDamage(skill.owner, skill, DamageType.TrueDamage, damage, BApplyDamageType.Main);
				// Keeps the amount reported by ApplyDamage for each unit hit.
				appliedUnitDamage[t] = received;
				t.TriggerProcessCommand(this);
			}
		}
	}
	
	public override void Undo(BUnitModel target)
	{
    }


    public override void UpdateDebugInfo()
	{
		debugInfo = "BSoulPointsDamageCommand";
	}

    /// <summary>
    /// Only the skill is carried over, mapped into the cloned combat.
    /// </summary>
    public override BBaseCommand Clone(BCombatModel cloneCombat)
    {
        BSoulPointsDamageCommand c = new BSoulPointsDamageCommand();
        c.skill = cloneCombat.GetConvertSkill(skill);
        return c;
    }
}
