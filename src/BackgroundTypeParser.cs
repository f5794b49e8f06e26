/*
 * Maps background names from data text to BackgroundType by exact, case-sensitive comparison after
 * trimming surrounding whitespace.
 */
using UnityEngine;

public class BackgroundTypeParser
{
	// ==================================================================
	static public BackgroundType Parse(string type)
	{
		// Trimming comes first, so " Hills " matches but "hills" does not. Names such as "Firey
		// Pit" must keep their inner space, and a null string throws here.
		type = type.Trim();
		// Some spellings share a value: "Swamp" and "Swap" both give Swamp, and "Shattered" and
		// "ShatteredChamber" both give Shattered.
		if (type == "Forest")
			return BackgroundType.Forest;
		else if (type == "Hills")
			return BackgroundType.Hills;
		else if (type == "Cavern")
			return BackgroundType.Cavern;
		else if (type == "Cemetery")
			return BackgroundType.Cemetery;
		else if (type == "Castle")
			return BackgroundType.Castle;
		else if (type == "Valley")
			return BackgroundType.Valley;
		else if (type == "Indoors")
			return BackgroundType.Indoors;
		else if (type == "Firey Pit")
			return BackgroundType.FireyPit;
		else if (type == "Ice Plain")
			return BackgroundType.IcePlain;
		else if (type == "Swamp" || type == "Swap")
			return BackgroundType.Swamp;
		else if (type == "Shadow Realm")
			return BackgroundType.ShadowRealm;
		else if (type == "Hills Well")
			return BackgroundType.HillsWell;
		else if (type == "Shattered")
			return BackgroundType.Shattered;
		else if (type == "ShatteredChamber")
			return BackgroundType.Shattered;
		else if (type == "Mutated")
			return BackgroundType.Mutated;
		else if (type == "MutatedDemon")
			return BackgroundType.MutatedDemon;
		else if (type == "TheMaw")
			return BackgroundType.TheMaw;
	    else if (type == "TheMawEnd")
	        return BackgroundType.TheMawEnd;
	    else if (type == "DarkWoods")
	        return BackgroundType.DarkWoods;
	    else if (type == "NightHills")
	        return BackgroundType.NightHills;
		else
		{
			// Unmatched text is logged as an error and falls back to Forest instead of throwing.
			Debug.LogError("Unknown BackgroundType " + type);
			return BackgroundType.Forest;
		}
	}
}
