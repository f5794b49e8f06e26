/// <summary>
/// Applies a command to its owner while HP is below a threshold, and undoes it when HP recovers or
/// reaches zero. The isOn flag makes each transition fire only once.
/// </summary>
public class BPassiveSkillHPTrigger
{
	public BUnitModel owner;
	public BBaseCommand cmd;
	public float triggerOnHpLessThanPercent;
	public bool isOn;

	public void Init(BUnitModel owner, BBaseCommand cmd, float triggerOnHpLessThanPercent)
	{
		this.owner = owner;
		this.cmd = cmd;
		this.triggerOnHpLessThanPercent = triggerOnHpLessThanPercent;
	}
	
	public void UnitHPChanged(float hpPercent)
	{
		// With a threshold of 0.3: HP 0.25 applies the command, 0.2 does nothing more, and 0.35 or
		// 0 undoes it. HP 0 never applies it.
		if (!this.isOn && hpPercent < triggerOnHpLessThanPercent && hpPercent > 0)
		{
			isOn = true;
			cmd.Apply(owner);
		}
		else if (this.isOn)
		{
			if (hpPercent >= triggerOnHpLessThanPercent || hpPercent <= 0)
			{
				isOn = false;
				cmd.Undo(owner);
			}
		}
	}
	
	public BPassiveSkillHPTrigger Clone(BCombatModel cloneCombat)
	{
		BPassiveSkillHPTrigger model = new BPassiveSkillHPTrigger();
		model.owner = cloneCombat.GetConvertUnit(this.owner);
		model.cmd = cmd.Clone(cloneCombat);
		model.triggerOnHpLessThanPercent = triggerOnHpLessThanPercent;
		// isOn is copied so that the clone does not re-apply a command that is already in effect.
		model.isOn = isOn;
		return model;
	}
}
