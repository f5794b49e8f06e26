/*
 * Returns the localized text for the key "Enum.CraftingType." followed by the enum name.
 */
using UnityEngine;

public class CraftingTypeParser 
{
	public static string ToString(CraftingType craftingType)
	{
		return Localization.Instance.GetText("Enum.CraftingType." + craftingType.ToString());
	}
}
