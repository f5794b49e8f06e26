/// <summary>
/// Marks a unit as drawing aggro by raising a counter in its stats, so overlapping aggro effects
/// stack and each Undo releases one. It counts as a buff but has no buff category.
/// </summary>
public class BAgroCommand : BBaseCommand
{
	public BAgroCommand ()
	{
	}
	
	public override void Apply(BUnitModel target)
	{
		target.stats.agroCount++;
		target.TriggerProcessCommand(this);
		target.CombatModel.DebugCmdMessage(this, target, "Start Agro (" + target.stats.agroCount + ")", true);
	}
	
	public override void Undo(BUnitModel target)
	{
		// Each Undo must pair with one earlier Apply, or the counter stops matching the number of
		// active aggro effects.
		target.stats.agroCount--;
		target.TriggerUndoCommand(this);
		target.CombatModel.DebugCmdMessage(this, target, "End Agro(" + target.stats.agroCount + ")", true);
	}
	
	public override void UpdateDebugInfo()
	{
		base.debugInfo = "Agro";
	}
	
	public override bool IsBuff 
	{
		get{return true;}
	}
	
	public override CommandBuffType BuffType 
	{
		get{return CommandBuffType.None;}
	}
	
	public override BBaseCommand Clone (BCombatModel cloneCombat)
	{
		BAgroCommand cmd = new BAgroCommand();
		return cmd;
	}
}
