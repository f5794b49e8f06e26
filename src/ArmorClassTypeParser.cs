/*
 * Converts armor class names from data into ArmorClassType values, ignoring case. It also turns a
 * value back into display text through an "Enum.ArmorClassType." localization key.
 */
using System;
using System.Xml.XPath;
using System.Diagnostics;
using UnityEngine;

public class ArmorClassTypeParser
{
	public static ArmorClassType Parse(string type)
	{
		string key = type.ToLower();
		if (key == "cloth")
		{
			return ArmorClassType.Cloth;
		}
		if (key == "leather")
		{
			return ArmorClassType.Leather;
		}
		if (key == "chain")
		{
			return ArmorClassType.Chain;
		}
		if (key == "plate")
		{
			return ArmorClassType.Plate;
		}
		if (key == "mail")
		{
			return ArmorClassType.Mail;
		}
		// An unrecognized name is logged and falls back to Cloth, so loading can go on. A null
		// input throws at ToLower before it gets here.
		UnityEngine.Debug.LogError("Invalid armor class type: " + key);
		return ArmorClassType.Cloth;
	}

	public static string ToString(ArmorClassType act)
	{
		return Localization.Instance.GetText("Enum.ArmorClassType." + act.ToString(), null);
	}
}
