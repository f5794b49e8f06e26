/// <summary>
/// Lets a unit cover its allies by setting the percent of damage it takes over and counting the
/// active cover effects, so several can overlap. It counts as a defense buff.
/// </summary>
public class BCoverAlliesCommand : BBaseCommand
{
	public float coverDamagePercent;
	
	public BCoverAlliesCommand ()
	{
	}
	
	public void Init(float coverDamagePercent)
	{
		this.coverDamagePercent = coverDamagePercent;
	}
	
	public override void Apply (BUnitModel target)
	{
		target.stats.coverDamagePercent = coverDamagePercent;
		target.stats.coverDamageCount++;
		target.TriggerProcessCommand(this);
		target.CombatModel.DebugCmdMessage(this, target, "Start CoverAllies ("+target.stats.coverDamageCount+", "+target.stats.coverDamagePercent.ToString("0%") +")", true);
	}
	
	public override void Undo (BUnitModel target)
	{
		target.stats.coverDamageCount--;
		// The percent is cleared only when the last cover ends. Applying 0.3 then 0.5 gives count
		// 2 at 50%; one Undo leaves count 1, still at 50%; the second Undo resets the percent to
		// 0.
		if(target.stats.coverDamageCount <= 0)
		{
			target.stats.coverDamagePercent = 0f;
		}
		target.TriggerUndoCommand(this);
		target.CombatModel.DebugCmdMessage(this, target, "End CoverAllies ("+target.stats.coverDamageCount+", "+target.stats.coverDamagePercent.ToString("0%") +")", true);
	}
	
	public override void UpdateDebugInfo()
	{
		base.debugInfo = "CoverAllies "+coverDamagePercent;
	}
	
	public override bool IsBuff 
	{
		get{return true;}
	}
	
	public override CommandBuffType BuffType
	{
		get{return CommandBuffType.Defense;}
	}
	
	public override BBaseCommand Clone (BCombatModel cloneCombat)
	{
		BCoverAlliesCommand cmd = new BCoverAlliesCommand();
		cmd.coverDamagePercent = this.coverDamagePercent;
		return cmd;
	}
}
