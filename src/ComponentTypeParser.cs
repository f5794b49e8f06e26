/*
 * Converts component names to ComponentType and back into localized singular or plural text. It
 * also maps each type to a shop item ID.
 */
using System;
using System.Xml.XPath;
using UnityEngine;

public class ComponentTypeParser
{
	public static ComponentType Parse(string data)
	{
		data = data.Trim();
		// Removing spaces lets "Steel Bar" match SteelBar. Parsing is case-sensitive and throws on
		// an unknown name.
		data = data.Replace(" ", string.Empty);
		return (ComponentType)Enum.Parse(typeof(ComponentType), data);
	}

	public static string Format(ComponentType type)
	{
		return Localization.Instance.GetText("Enum.ComponentType." + type, null);
	}

	public static string FormatPlural(ComponentType type)
	{
		return Localization.Instance.GetText("Enum.ComponentTypePlural." + type, null);
	}

	public static string Format(ComponentType type, int qty)
	{
		// A quantity of exactly 1 uses the singular text with no number. Any other quantity, such
		// as 1500, gives "1,500 " plus the plural text, with the digit grouping set by the current
		// culture.
		if (qty == 1)
		{
			return ComponentTypeParser.Format(type);
		}
		return qty.ToString("N0") + " " + ComponentTypeParser.FormatPlural(type);
	}

	public static int ToShopItemID(ComponentType type)
	{
		switch (type)
		{
		case ComponentType.Hardwood:
			return 87;
		case ComponentType.SteelBar:
			return 88;
		case ComponentType.MysticalEssence:
			return 89;
		case ComponentType.AdamantineBar:
			return 90;
		case ComponentType.ArcaneShard:
			return 91;
		case ComponentType.CelestialOrb:
			return 92;
		case ComponentType.VoidCore:
			return 93;
		// Types without a shop item return -1.
		default:
			return -1;
		}
	}
}
