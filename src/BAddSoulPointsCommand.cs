/// <summary>
/// Grants a fixed number of soul skill points to the target's team gauge when applied. Undo
/// deliberately leaves the points in place, and Clone copies only the stored amount.
/// </summary>
public class BAddSoulPointsCommand : BBaseCommand
{
	int soulPoints;

	public void Init(int soulPoints)
	{
		this.soulPoints = soulPoints;
	}

	public override void Apply(BUnitModel target)
	{
		target.team.soulSkillCharge.AddSoulSkillPoints(soulPoints, true);
	}
	
	public override void Undo(BUnitModel target)
	{
		//Gauge has no undo. once you get mana its yours
	}
	
	public override void UpdateDebugInfo()
	{
		base.debugInfo = "AddSoulPoints";
	}
	
	public override BBaseCommand Clone(BCombatModel cloneCombat)
	{
		BAddSoulPointsCommand clone = new BAddSoulPointsCommand();
		clone.soulPoints = this.soulPoints;
		return clone;
	}
}
