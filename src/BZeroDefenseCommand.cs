/*
 * Sets the target's defense to zero through a counter in its stats, raised on Apply and lowered on
 * Undo, so overlapping commands each hold one count.
 */
using UnityEngine;

public class BZeroDefenseCommand : BBaseCommand
{
	public BZeroDefenseCommand ()
	{
	}
	
	public override BBaseCommand Clone(BCombatModel cloneCombat)
	{
		BZeroDefenseCommand c = new BZeroDefenseCommand();
		return c;
	}
	
	public void Init()
	{
	}
	
	public override void Apply(BUnitModel target)
	{
		// Reads the count before the change so the log shows the transition, e.g. 0 => 1.
		var prev = (float)target.stats.zeroDefenseCount;
		target.stats.zeroDefenseCount++;
		target.TriggerProcessCommand(this);
		target.CombatModel.DebugCmdMessage(this, target, "Start Zero Defense " + prev.ToString("0") + " => " + target.stats.zeroDefenseCount.ToString("0"), true);
	}

	public override void Undo(BUnitModel target)
	{
		// Reads the count before the decrement, so ending the last one logs 1 => 0.
		var prev = (float)target.stats.zeroDefenseCount;
		target.stats.zeroDefenseCount--;
		target.TriggerUndoCommand(this);
		target.CombatModel.DebugCmdMessage(this, target, "End Zero Defense " + prev.ToString("0") + " => " + target.stats.zeroDefenseCount.ToString("0"), false);
	}
	
	public override bool IsDebuff { get { return true; } }
	public override CommandBuffType BuffType { get { return CommandBuffType.Defense; } }

	public override void UpdateDebugInfo()
	{
		debugInfo = "Zero Defense";
	}
}
