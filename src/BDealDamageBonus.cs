/// <summary>
/// Plain record of a bonus damage amount and its damage type, with a Clone that copies both fields.
/// </summary>
public class BDealDamageBonus
{
	public int damageAmount;
	public DamageType damageType;

	public BDealDamageBonus ()
	{
	}

	public BDealDamageBonus Clone()
	{
		BDealDamageBonus clone = new BDealDamageBonus();
		clone.damageAmount = this.damageAmount;
		clone.damageType = this.damageType;
		return clone;
	}
}
