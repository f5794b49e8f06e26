/*
 * Strips the target's buffs and, when a damage setting is given, deals physical damage scaled by
 * how many buffs were removed. The per-buff damage comes from the skill's setting and is run once
 * through the target's damage calculation with the skill owner's attack and penetration against
 * the target's defense.
 */
using UnityEngine;

public class BRemoveBuffsCommand : BBaseCommand
{
	public BSkillModel skill;
	public SkillSettingType applyDamagePerBuffRemoved;
	public int totalDamageApplied;
	
	public BRemoveBuffsCommand ()
	{
	}
	
	public override BBaseCommand Clone(BCombatModel cloneCombat)
	{
		BRemoveBuffsCommand c = new BRemoveBuffsCommand();
		// GetConvertSkill maps the skill to the matching skill in the cloned combat, so the copy
		// does not point into the original combat.
		c.skill = cloneCombat.GetConvertSkill (skill);
		c.applyDamagePerBuffRemoved = applyDamagePerBuffRemoved;
		c.totalDamageApplied = totalDamageApplied;
		return c;
	}
	
	public void Init(BSkillModel skill, SkillSettingType applyDamagePerBuffRemoved)
	{
		this.skill = skill;
		this.applyDamagePerBuffRemoved = applyDamagePerBuffRemoved;
	}

	public override void Apply(BUnitModel target)
	{
		int removedCount = target.RemoveBuffs ();
		
		// With None the buffs are still removed but no damage is dealt and totalDamageApplied
		// keeps its previous value.
		if (applyDamagePerBuffRemoved != SkillSettingType.None)
		{
			float damage = skill.CalcFieldValue  (applyDamagePerBuffRemoved);
			bool crit;
			float pen = skill.owner.stats.penetration.GetRes (DamageType.Physical);
			damage = target.CalcDamage (damage, skill.owner.level, target.level, skill.owner.stats.attack, target.stats.defense, 
                DamageType.Physical, out crit, pen);
			// The calculated damage is multiplied by the buff count and rounded up, e.g. 12.3 per
			// buff with 3 buffs removed gives 36.9 and then 37; with no buffs removed this is 0.
			int damages = Mathf.CeilToInt (damage * removedCount);
			totalDamageApplied = damages;
			target.ApplyDamage(skill.owner, skill, DamageType.Physical, damages, BApplyDamageType.RemovedBuffs);
		}
		
		target.TriggerProcessCommand(this);
		target.CombatModel.DebugCmdMessage (this, target, "RemoveBuffsCommand ", true);
	}
}
