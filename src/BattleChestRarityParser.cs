/*
 * Builds a localization key from the rarity's enum name and returns its text.
 */
using System;
using UnityEngine;

public class BattleChestRarityParser
{
	public static string ToString(BattleChestRarity rarity)
	{
		return Localization.Instance.GetText("Enum.BattleChestRarity." + rarity.ToString());
	}
}
