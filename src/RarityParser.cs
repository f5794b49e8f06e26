/*
 * Converts rarity names from data into Rarity values, and Rarity values back into localized text.
 */
using System;
using UnityEngine;

public class RarityParser
{
	public static Rarity Parse(string type, bool logError = true)
	{
		// Matching ignores case under the current culture, so "rare" and "RARE" both match.
		if (type.Equals("Common", StringComparison.CurrentCultureIgnoreCase))
		{
			return Rarity.Common;
		}

		if (type.Equals("Uncommon", StringComparison.CurrentCultureIgnoreCase))
		{
			return Rarity.Uncommon;
		}

		if (type.Equals("Rare", StringComparison.CurrentCultureIgnoreCase))
		{
			return Rarity.Rare;
		}

		if (type.Equals("Super Rare", StringComparison.CurrentCultureIgnoreCase))
		{
			return Rarity.SuperRare;
		}

		//Keep this for import durability
		if (type.Equals("SuperRare", StringComparison.CurrentCultureIgnoreCase))
		{
			return Rarity.SuperRare;
		}

		if (type.Equals("Epic", StringComparison.CurrentCultureIgnoreCase))
		{
			return Rarity.Epic;
		}

		// Unknown names default to Common; passing false for logError suppresses the log.
		if (logError)
			Debug.LogError("Unknown rarity " + type);
		return Rarity.Common;
	}

	public static String ToString(Rarity type)
	{
		return Localization.Instance.GetText("Enum.Rarity." + type.ToString());
	}
}
