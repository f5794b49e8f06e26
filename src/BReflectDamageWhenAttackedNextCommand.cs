/*
 * Adds a reflect percentage for the next attack against the target to its stats; only Apply is
 * overridden here.
 */
using UnityEngine;

public class BReflectDamageWhenAttackedNextCommand : BBaseCommand
{
	public float nextAttackReflectDamagePercent;
	
	public BReflectDamageWhenAttackedNextCommand ()
	{
	}
	
	public override BBaseCommand Clone(BCombatModel cloneCombat)
	{
		BReflectDamageWhenAttackedNextCommand c = new BReflectDamageWhenAttackedNextCommand();
		c.nextAttackReflectDamagePercent = nextAttackReflectDamagePercent;
		return c;
	}
	
	public void Init(float nextAttackReflectDamagePercent)
	{
		this.nextAttackReflectDamagePercent = nextAttackReflectDamagePercent;
	}

	public override void Apply(BUnitModel target)
	{
		// Adds to the existing value, so two commands of 0.3 give 0.6 in the stat.
		target.stats.nextAttackReflectDamagePercent += nextAttackReflectDamagePercent;
		target.TriggerProcessCommand(this);
		target.CombatModel.DebugCmdMessage(this, target, "nextAttackReflectDamagePercent " + nextAttackReflectDamagePercent.ToString("0%"), true);
	}
}
