/*
 * Raises the target's stat for reducing its attack targets' defence, and lowers it again by the
 * same amount on Undo. The change is additive, so several of these commands stack, and each Undo
 * removes only its own share.
 */
using UnityEngine;

public class BReduceTargetsDefenseOnAttackPercentCommand : BBaseCommand
{	
	public float reduceTargetsDefenseOnAttackPercent;
	
	public BReduceTargetsDefenseOnAttackPercentCommand ()
	{
	}
	
	public override BBaseCommand Clone(BCombatModel cloneCombat)
	{
		BReduceTargetsDefenseOnAttackPercentCommand c = new BReduceTargetsDefenseOnAttackPercentCommand();
		c.reduceTargetsDefenseOnAttackPercent = reduceTargetsDefenseOnAttackPercent;
		return c;
	}
	
	/// <summary>
	/// The value is a fraction; 0.25 prints as 25% in the debug text.
	/// </summary>
	public void Init(float reduceTargetsDefenseOnAttackPercent)
	{
		this.reduceTargetsDefenseOnAttackPercent = reduceTargetsDefenseOnAttackPercent;
	}

	public override void Apply(BUnitModel target)
	{
        // Adds rather than assigns, so a second active command of the same kind takes the stat
        // from 0.25 to 0.5, and each Undo subtracts its own 0.25.
        target.stats.reduceTargetsDefenceOnAttackPercent += this.reduceTargetsDefenseOnAttackPercent;
        target.TriggerProcessCommand(this);
        target.CombatModel.DebugCmdMessage(this, target, "Start reducedDefenseFromAttacker" + reduceTargetsDefenseOnAttackPercent.ToString("0%"), true);
	}
	
	public override void Undo(BUnitModel target)
	{	
		target.stats.reduceTargetsDefenceOnAttackPercent -= this.reduceTargetsDefenseOnAttackPercent;
		target.TriggerUndoCommand(this);
		target.CombatModel.DebugCmdMessage(this, target, "End reducedDefenseFromAttacker " + reduceTargetsDefenseOnAttackPercent.ToString("0%"), true);
	}

	public override bool IsBuff { get { return true; } }
	
	public override CommandBuffType BuffType { get { return CommandBuffType.Attack; } }
	
	public override void UpdateDebugInfo()
	{
		debugInfo = "reducedDefenseFromAttacker " + reduceTargetsDefenseOnAttackPercent.ToString("0%");
	}
}
