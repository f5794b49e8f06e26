/// <summary>
/// Arms a one-time revive on the target by setting the auto-revive flag and the HP to revive with.
/// There is no Undo override, so the base no-op Undo leaves the flag set.
/// </summary>
public class BAutoReviveOnceCommand : BBaseCommand
{
	int reviveHP;

	public BAutoReviveOnceCommand ()
	{
	}

	public void Init(int reviveHP)
	{
		this.reviveHP = reviveHP;
	}

	public override void Apply(BUnitModel target)
	{
		target.stats.autoReviveOnKilled = true;
		target.stats.autoReviveOnKilledHP = this.reviveHP;
		target.TriggerProcessCommand(this);
		target.CombatModel.DebugCmdMessage(this, target, "AutoRevive(" +this.reviveHP+")", true);
	}

	public override BBaseCommand Clone(BCombatModel cloneCombat)
	{
		BAutoReviveOnceCommand cmd = new BAutoReviveOnceCommand();
		cmd.reviveHP = this.reviveHP;
		return cmd;
	}
}
