/// <summary>
/// Plain record of a reflected damage amount and its damage type, with a Clone that copies both
/// fields.
/// </summary>
public class BDealDamageReflect
{
	public int damageAmount;
	public DamageType damageType;

	public BDealDamageReflect ()
	{
	}

	public BDealDamageReflect Clone()
	{
		BDealDamageReflect clone = new BDealDamageReflect();
		clone.damageAmount = this.damageAmount;
		clone.damageType = this.damageType;
		return clone;
	}
}
