/*
 * Builds localization keys from the enum name, such as "Enum.Difficulty.Hard", and returns the
 * translated text.
 */
using UnityEngine;

public class DifficultyUtil
{
	// ==================================================================
	static public string GetString(Difficulty diff)
	{
		return Localization.Instance.GetText("Enum.Difficulty." + diff.ToString());
	}

	static public string DifficultyToChestTypeName(Difficulty diff)
	{
		return Localization.Instance.GetText("Enum.DifficultyChest." + diff.ToString());
	}
}
