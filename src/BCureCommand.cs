/// <summary>
/// Cures the target through its own Cure method, then notifies the target's command processing and
/// logs the cure.
/// </summary>
public class BCureCommand : BBaseCommand
{
	public BCureCommand ()
	{
	}
	
	public override void Apply(BUnitModel target)
	{
		target.Cure();
		target.TriggerProcessCommand(this);
		target.CombatModel.DebugCmdMessage(this, target, "Cure ", true);
	}
	
	public override BBaseCommand Clone (BCombatModel cloneCombat)
	{
		BCureCommand cmd = new BCureCommand();
		return cmd;
	}
}
