/*
 * Adds a melee reflect entry to the target's stats on Apply and removes that same entry on Undo.
 * AddReflectMeleeAttack returns the entry, which is kept in reflect so RemoveReflectMeleeAttack
 * can remove this command's entry and not another one.
 */
using UnityEngine;

public class BReflectMeleeDamageCommand : BBaseCommand
{
	public BUnitModelStatsReflect reflect;
	public float amount;
	public bool isPercent;
	public DamageType damageType;
	
	public BReflectMeleeDamageCommand ()
	{
	}
	
	public override BBaseCommand Clone (BCombatModel cloneCombat)
	{
		BReflectMeleeDamageCommand c = new BReflectMeleeDamageCommand ();
		// The entry is cloned too, so the copy holds its own entry instead of the original's.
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
		// Stored for Undo; removal is done by this object and not by amount or damage type.
		reflect = target.stats.AddReflectMeleeAttack (isPercent, damageType, amount);
		target.TriggerProcessCommand(this);
		target.CombatModel.DebugCmdMessage (this, target, "Start melee reflect", true);
	}
	
	public override void Undo (BUnitModel target)
	{
		target.stats.RemoveReflectMeleeAttack (reflect);
		target.TriggerUndoCommand(this);
		target.CombatModel.DebugCmdMessage (this, target, "End melee reflect", true);
    }


    public override bool IsBuff { get { return true; } }
	public override CommandBuffType BuffType { get { return CommandBuffType.Attack; } }
	
	public override void UpdateDebugInfo ()
	{
		debugInfo = "Reflect melee attack " + (isPercent ? amount.ToString ("0%") : amount.ToString ("0"));
	}
}
