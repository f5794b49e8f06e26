/// <summary>
/// Follows the same lifecycle as the plain bonus damage command but registers the entry in the
/// stats' attack-type bonus list. Apply stores the entry it gets back, Undo removes it, and the
/// command counts as an attack buff.
/// </summary>
public class BBonusDamageForAttackTypeCommand : BBaseCommand
{
	public BUnitModelStatsBonusDamage bonusDamage;
	public float amount;
	public bool isPercent;
	public DamageType damageType;
	
	public BBonusDamageForAttackTypeCommand ()
	{
	}
	
	public void Init(float amount, DamageType damageType, bool isPercent)
	{
		this.amount = amount;
		this.isPercent = isPercent;
		this.damageType = damageType;
	}
	
	public override void Apply (BUnitModel target)
	{
		// Keeping the returned entry lets Undo remove only this command's bonus. Clone copies that
		// entry, so Apply must have run before cloning.
		bonusDamage = target.stats.AddbBonusDamageForAttackType(isPercent, damageType, amount);
		target.TriggerProcessCommand(this);
		target.CombatModel.DebugCmdMessage(this, target, "Start bonus damage for attack type", true);
	}
	
	public override void Undo (BUnitModel target)
	{
		target.stats.RemoveBonusDamageForAttackType(bonusDamage);
		target.TriggerUndoCommand(this);
		target.CombatModel.DebugCmdMessage(this, target, "End bonus damage for attack type", true);
	}
	
	public override bool IsBuff 
	{
		get{return true;}
	}
	
	public override CommandBuffType BuffType
	{
		get{return CommandBuffType.Attack;}
	}
	
	public override void UpdateDebugInfo()
	{
		// A percent amount of 0.1 shows as 10%, and a flat 4.4 shows as 4.
		this.debugInfo = "Bonus damage for attack type "+ (isPercent?amount.ToString("0%"):amount.ToString("0"));
	}
	
	public override BBaseCommand Clone (BCombatModel cloneCombat)
	{
		BBonusDamageForAttackTypeCommand cmd = new BBonusDamageForAttackTypeCommand();
		cmd.amount = this.amount;
		cmd.isPercent = this.isPercent;
		cmd.damageType = this.damageType;
		cmd.bonusDamage = this.bonusDamage.Clone();
		return cmd;
	}
}
