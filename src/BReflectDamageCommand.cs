/*
 * Adds a reflect entry to the target's stats on Apply and removes that same entry on Undo. The
 * entry returned by AddReflectAttack is kept in reflect so the right one can be removed even when
 * several reflects are active.
 */
using UnityEngine;

public class BReflectDamageCommand : BBaseCommand
{
	public BUnitModelStatsReflect reflect;
	public float amount;
	public bool isPercent;
	public DamageType damageType;
	
	public BReflectDamageCommand ()
	{
	}
	
	public override BBaseCommand Clone (BCombatModel cloneCombat)
	{
		BReflectDamageCommand c = new BReflectDamageCommand ();
		// The reflect entry is cloned as well, so the copy refers to its own entry rather than to
		// the one in this combat.
		c.reflect = reflect.Clone ();
		c.amount = amount;
		c.isPercent = isPercent;
		c.damageType = damageType;
		return c;
	}
	
	public void Init (float amount, DamageType damageType, bool isPercent)
	{
		this.amount = amount;
		this.isPercent = isPercent;
		this.damageType = damageType;
	}
	
	public override void Apply (BUnitModel target)
	{
		// The returned entry is stored because RemoveReflectAttack in Undo needs that exact
		// object.
		reflect = target.stats.AddReflectAttack (isPercent, damageType, amount);
		target.TriggerProcessCommand(this);
		target.CombatModel.DebugCmdMessage (this, target, "Start reflect", true);
	}
	
	public override void Undo (BUnitModel target)
	{
		target.stats.RemoveReflectAttack (reflect);
		target.TriggerUndoCommand(this);
		target.CombatModel.DebugCmdMessage (this, target, "End reflect", true);
    }

    public override bool IsBuff { get { return true; } }
	public override CommandBuffType BuffType { get { return CommandBuffType.Attack; } }
	
	public override void UpdateDebugInfo ()
	{
		debugInfo = "Reflect melee attack " + (isPercent ? amount.ToString ("0%") : amount.ToString ("0"));
	}
}
