/*
 * Buff command that adds hpPercent to the unit's increaseMirrorImageHPPercent stat and fires the
 * process trigger.
 */
using UnityEngine;

public class BIncreaseMirrorImageHPPercentCommand : BBaseCommand
{
	public float hpPercent;

	public BIncreaseMirrorImageHPPercentCommand() : base()
	{

	}

	override public BBaseCommand Clone(BCombatModel cloneCombat)
	{
		var undo = new BIncreaseMirrorImageHPPercentCommand();
		undo.hpPercent = hpPercent;
		return undo;
	}

	public void Init(float hpPercent)
	{
		this.hpPercent = hpPercent;
	}

	public override void Apply(BUnitModel target)
	{
		target.stats.increaseMirrorImageHPPercent += hpPercent;
		target.TriggerProcessCommand(this);
		// The raw value is logged without percent formatting, so 0.3 appears as "+0.3 hp".
		target.CombatModel.DebugCmdMessage(this, target, "Increase miror image hp +" + hpPercent + " hp");
		
	}
}
