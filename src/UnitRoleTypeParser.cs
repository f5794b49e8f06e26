/*
 * Maps role text to UnitRoleType after lowercasing, trimming and removing spaces, and returns None
 * for anything unmatched. ToString fetches localised text keyed by the enum member's name.
 */
using UnityEngine;

public class UnitRoleTypeParser
{
	public UnitRoleTypeParser ()
	{
	}
	
	public static UnitRoleType Parse(string value)
	{
		// E.g. " Damage Dealer" becomes "damagedealer" and yields DamageDealer.
		value = value.ToLower().Trim().Replace(" ", string.Empty);
		
		if(value == "tank")
			return UnitRoleType.Tank;
		if(value == "damagedealer")
			return UnitRoleType.DamageDealer;
		if(value == "support")
			return UnitRoleType.Support;
		if(value == "healer")
			return UnitRoleType.Healer;
		if(value == "warrior")
			return UnitRoleType.Warrior;
		
		return UnitRoleType.None;
	}

	public static string ToString(UnitRoleType type)
	{
		return Localization.Instance.GetText("Enum.UnitRole."+type.ToString(), null);
	}
}
