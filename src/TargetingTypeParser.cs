/*
 * Matches targeting text exactly and case-sensitively. Both "Party" and "Allies" map to Party, and
 * any unmatched text, null included, gives None.
 */
using UnityEngine;

public class TargetingTypeParser
{
	public static TargetingType Parse(string type) {
		if(type == "None") return TargetingType.None;
		if(type == "Single") return TargetingType.Single;
		if(type == "Enemies") return TargetingType.Enemies;
		if(type == "Row") return TargetingType.Row;
		if(type == "Self") return TargetingType.Self;
		if(type == "Column") return TargetingType.Column;
		if(type == "Party" || type == "Allies") return TargetingType.Party;
		if(type == "Double") return TargetingType.Double;
		if(type == "All") return TargetingType.All;
		return TargetingType.None;
	}
}
