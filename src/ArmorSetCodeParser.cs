/*
 * Parses an armor set code name into ArmorSetCode, ignoring case. Any parse failure returns None
 * and is logged unless logError is false.
 */
using System;
using System.Xml.XPath;
using System.Diagnostics;
using UnityEngine;

public class ArmorSetCodeParser
{
	public static ArmorSetCode Parse(string strValue, bool logError = true)
	{
		try
		{
			return (ArmorSetCode)Enum.Parse(typeof(ArmorSetCode), strValue, true);
		}
		catch
		{
			if (logError)
			{
				UnityEngine.Debug.LogError("ArmorSet not found: " + strValue);
			}
			return ArmorSetCode.None;
		}
	}
}
