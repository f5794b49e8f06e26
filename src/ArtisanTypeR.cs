/*
 * Turns an ArtisanType into its localized display name by looking up a fixed key per type in
 * Localization. The enchanter type reads the Enchantress key, and any unlisted value returns the
 * literal "NOT FOUND".
 */
using UnityEngine;
using System;

public class ArtisanTypeR
{
	public static string GetString(ArtisanType artType) {
		switch(artType) {
		case ArtisanType.alchemist:
			return Localization.Instance.GetText("Enum.ArtisanType.Alchemist");
		case ArtisanType.blacksmith:
			return Localization.Instance.GetText("Enum.ArtisanType.Blacksmith");
		case ArtisanType.engineer:
			return Localization.Instance.GetText("Enum.ArtisanType.Engineer");
        case ArtisanType.cook:
            return Localization.Instance.GetText("Enum.ArtisanType.Cook");
        case ArtisanType.enchanter:
            return Localization.Instance.GetText("Enum.ArtisanType.Enchantress");
		}
		
		return "NOT FOUND";
	}
}
